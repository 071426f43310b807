/*
 * Holds a single UnityEvent, serialized so it can be set in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
	public class UnityEventInvoker : MonoBehaviour
	{
		[SerializeField]
		private UnityEvent _unityEvent;
	}
}
