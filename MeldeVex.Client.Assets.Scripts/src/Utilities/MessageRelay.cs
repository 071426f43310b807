/*
 * Exposes one public method that fires an inspector-configured UnityEvent, letting other callers
 * forward a message through it.
 */
using UnityEngine;
using UnityEngine.Events;
using MeldeVex.Client.Assets.Scripts.Attributes;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public class MessageRelay : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent _relayEvent;

        public void TriggerMessageRelay()
        {
            _relayEvent.Invoke();
        }
    }
}
