/*
 * Plays a UI animation's intro, idle and outro in turn, each started from the previous one's
 * callback. After the outro it calls onComplete and then destroys its own game object, so each
 * instance plays only once.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class FullScreenWedgeEffect : MonoBehaviour
    {
        [SerializeField]
        private UIAnimation _uiAnimation = null;

        public void Play(Action onComplete)
        {
            _uiAnimation.PlayIntro(() =>
            {
                _uiAnimation.PlayIdle(() =>
                {
                    _uiAnimation.PlayOutro(() =>
                    {
                        onComplete();
                        Destroy(gameObject);
                    });
                });
            });
        }
    }
}
