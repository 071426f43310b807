/*
 * Serializable inspector-configured action: a UnityEvent invoked at once, or after a positive
 * delay through CoEx using the supplied MonoBehaviour.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments
{
    [Serializable]
    public class MagicMomentResponse
    {
        [SerializeField]
        private float _delay;
        [SerializeField]
        private UnityEvent _unityEvent;

        public void Invoke(MonoBehaviour monoBehaviour)
        {
            // Zero or negative delays invoke synchronously.
            if (_delay > 0)
            {
                CoEx.WaitAndCallback(monoBehaviour, _delay, _unityEvent.Invoke);
            }
            else
            {
                _unityEvent.Invoke();
            }
        }
    }
}
