using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ZenFulcrum.EmbeddedBrowser
{
	// Runs a list of timed actions, one after the other, once a PlayerInventory enters the trigger.
	public class ActionTimer : MonoBehaviour
	{
		[Serializable]
		public class TimedAction
		{
			public float delay;
			public UnityEvent action;
		}


		public TimedAction[] thingsToDo;

		private bool hasStarted;
		public void OnTriggerEnter(Collider col)
		{
			// hasStarted is never reset, so only the first PlayerInventory to enter runs the list.
			if(hasStarted) return;
			var inv = col.GetComponent<PlayerInventory>();
			if(!inv) return;

			hasStarted = true;

			StartCoroutine(runTimer());
		}


		IEnumerator runTimer()
		{
			for (int i = 0; i < thingsToDo.Length; i++)
			{
				// Delays add up, each counted after the previous action. Example: delays 1 and 2
				// fire at 1 s and 3 s.
				yield return new WaitForSeconds(thingsToDo[i].delay);
				thingsToDo[i].action.Invoke();
			}
		}
	}
}
