/*
 * Plays a one-time transition. PlayTransition stores a callback, starts the intro of the
 * UIAnimation and destroys this object when the intro ends. At end of frame it moves the landmark
 * overlay to the given screen point. OnDoTransition runs the callback at most once per
 * PlayTransition, and pausing or resuming sets the intro clip's speed.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;
using TorneVik;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    [RequireComponent(typeof(UIAnimation))]
    class WorldTourMapTransitionEffect : MonoBehaviour
    {
        #region Data Fields

        [SerializeField]
        private Transform _landmarkOverlayElement;

        #endregion Data Fields

        #region Properties

        public Transform LandmarkOverlayElement {
            get {
                return _landmarkOverlayElement;
            }
        }

        private System.Action TransitionCallback { get; set; }

        /// <summary>
        /// Reset by each PlayTransition, so the callback can run once per play.
        /// </summary>
        private bool TransitionCallbackCalled { get; set; }

        #endregion Properties

        #region Public Methods

        public void PlayTransition(Vector3? landmarkOverlayScreenPosition, System.Action transitionCallback)
        {
            TransitionCallback = transitionCallback;
            TransitionCallbackCalled = false;

            GetComponent<UIAnimation>().PlayIntro(() => {
                Destroy(gameObject);
            });

            GameManager.Instance.DeferToEndOfFrame(() => {
                // move landmark overlay into place
                if (landmarkOverlayScreenPosition != null) {
                    var screenPos = UIService.Instance.UiCamera.ScreenToWorldPoint(landmarkOverlayScreenPosition.Value);
                    // ScreenToWorldPoint uses the input's z as camera distance; z is then zeroed
                    // to put the overlay on the UI plane.
                    screenPos.z = 0f;
                    _landmarkOverlayElement.position = screenPos;
                }
            });
        }

        public void PauseTransition()
        {
            WoFDebug.Log("WTMTE: pausing transition");
            // Speed 0 freezes the intro clip's state in place, and ResumeTransition sets speed 1
            // to continue it.
            GetComponent<Animation>()[GetComponent<UIAnimation>().Intro.name].speed = 0f;
        }

        public void ResumeTransition()
        {
            WoFDebug.Log("WTMTE: resuming transition");
            GetComponent<Animation>()[GetComponent<UIAnimation>().Intro.name].speed = 1f;
        }

        public void OnDoTransition()
        {
            if (TransitionCallbackCalled == false) {
                WoFDebug.Log("WTMTE: calling transition callback");
                // Set before invoking the callback, so a call made from within the callback won't
                // run it twice.
                TransitionCallbackCalled = true;
                TransitionCallback();
            }
        }

        #endregion Public Methods
    }
}
