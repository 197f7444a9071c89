/*
 * Ends a ray effect: FinishRay raises endRay and then deactivates the object.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RayCtl : MonoBehaviour
{
	public delegate void OnEndRay();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private OnEndRay endRayHandler;

	/// <summary>
	/// Add and remove retry CompareExchange until the swap applies, so concurrent subscriptions are
	/// kept.
	/// </summary>
	public event OnEndRay endRay
	{
		add
		{
			OnEndRay onEndRay = endRayHandler;
			OnEndRay onEndRay2;
			do
			{
				onEndRay2 = onEndRay;
				onEndRay = System.Threading.Interlocked.CompareExchange(ref endRayHandler, (OnEndRay)Delegate.Combine(onEndRay2, value), onEndRay);
			}
			while ((object)onEndRay != onEndRay2);
		}
		remove
		{
			OnEndRay onEndRay = endRayHandler;
			OnEndRay onEndRay2;
			do
			{
				onEndRay2 = onEndRay;
				onEndRay = System.Threading.Interlocked.CompareExchange(ref endRayHandler, (OnEndRay)Delegate.Remove(onEndRay2, value), onEndRay);
			}
			while ((object)onEndRay != onEndRay2);
		}
	}

	/// <summary>
	/// Handlers run before deactivation, so they still see the object active.
	/// </summary>
	public void FinishRay()
	{
		if (endRayHandler != null)
		{
			endRayHandler();
		}
		base.gameObject.SetActive(false);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
