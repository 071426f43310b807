/*
 * A component that calls its callback on every frame in which a touch is present. OnObject adds it
 * to a game object, and with Once set it removes itself after the first call.
 */
using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
	public class WaitForClick : MonoBehaviour
	{
		public Action CallBack { get; set; }

		public bool Once { get; set; }

		public bool Triggered { get; set; }

		private void Update()
		{
			// This counts touches currently down, not taps, so a held finger fires the callback
			// every frame unless Once is set.
			if (Input.touchCount > 0)
			{
				ClickReceived();
			}
		}

		private void ClickReceived()
		{
			if (CallBack != null)
			{
				CallBack();
			} 

			if (Once)
			{
				Destroy(this);
			}
		}
		
		public static void OnObject(GameObject obj, Action callback, bool once = true)
		{
			WaitForClick w = obj.AddComponent<WaitForClick>();
			w.CallBack = callback;
			w.Once = once;
		}
	}
}
