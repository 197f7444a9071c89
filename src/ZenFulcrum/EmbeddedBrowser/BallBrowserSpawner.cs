/*
 * Makes a Browser open its new windows as physics balls. Start registers this component as the
 * NewWindowHandler, and each CreateBrowser call spawns a sphere with a Rigidbody near
 * spawnPosition, carrying a new 110×110 Browser.
 */
using System;
using UnityEngine;
using ZenFulcrum.EmbeddedBrowser;
using Random = UnityEngine.Random;

namespace ZenFulcrum.EmbeddedBrowser
{
	[RequireComponent(typeof(Browser))]
	public class BallBrowserSpawner : MonoBehaviour, INewWindowHandler
	{
		public Transform spawnPosition;
		public float size;

		public void Start()
		{
			GetComponent<Browser>().NewWindowHandler = this;
		}

		public Browser CreateBrowser(Browser parent)
		{
			GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			cube.AddComponent<Rigidbody>();
			cube.transform.localScale = new Vector3(size, size, size);
			// Adds the same random offset, between 0 and 0.01, to every axis, so consecutive
			// spawns do not start at exactly the same point.
			cube.transform.position = spawnPosition.position + Vector3.one * Random.value * 0.01f;

			Browser browser = cube.AddComponent<Browser>();
			browser.UIHandler = null;
			browser.Resize(110, 110);

			return browser;
		}
	}
}
