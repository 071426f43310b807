/*
 * Moves a scene camera between show states by playing animation clips on it, and zooms it along
 * its local z axis while a wheel spins. Init must be called first: it stores the camera and makes
 * sure the camera carries an Animation and a SingleAnimation component, and every state transition
 * plays through the SingleAnimation. Each state's clip comes from a serialized field, and the
 * summary clip is chosen by whether the player solved the current round's puzzle. Zoom-in records
 * the camera's local position and zoom-out restores it at the end, so the two calls belong
 * together.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;
using System.Collections;

namespace MeldeVex.Client.Assets.Scripts.Components.Transitions.SceneCamera
{
    public class ShowCameraTransitionAgent : MonoBehaviour
    {
        [SerializeField]
        private AnimationClip _toBoard = null;

        [SerializeField]
        private AnimationClip _toSummaryWin = null;

        [SerializeField]
        private AnimationClip _toSummaryLose = null;

        [SerializeField]
        private AnimationClip _botSolve = null;

        private Camera Camera { get; set; }

        private SingleAnimation CameraAnimation { get; set; }

        private CameraState CurrentState { get; set; }

        Vector3 OriginPosition { get; set; }


        public void Init(Camera cam)
        {
            CurrentState = CameraState.None;
            Camera = cam;

            // Adds an Animation component only if one is missing, then gets or adds the
            // SingleAnimation that later transitions use.
            NGUITools.AddMissingComponent<Animation>(cam.gameObject);
            CameraAnimation = NGUITools.AddMissingComponent<SingleAnimation>(cam.gameObject);
        }

        public void TransitionToState(CameraState state)
        {
            TransitionToStateWithCallback(state, false);
        }

        public void TransitionToStateImmediate(CameraState state)
        {
            TransitionToStateWithCallback(state, true);
        }

        public void TransitionToStateWithCallback(CameraState state, bool immediate, System.Action callback = null)
        {
            // The state is stored before the clip lookup, so it changes even when no clip exists
            // and the assert below fails.
            CurrentState = state;

            AnimationClip clip = GetClipForState(state);
            WoFDebug.Assert(clip != null, "missing clip for state " + state);

            // Immediate transitions jump the clip to its end and run the callback synchronously.
            // Otherwise the callback is handed to PlayAnimation along with the clip.
            if (immediate)
            {
                CameraAnimation.JumpToEnd(clip);
                CoEx.SafeCall(callback);
            }
            else
            {
                CameraAnimation.PlayAnimation(clip, WrapMode.Default, callback);
            }
        }

        public void ResetCamera()
        {
            Camera.transform.localPosition = Vector3.zero;
            Camera.transform.localRotation = Quaternion.identity;
            Camera.transform.localScale = Vector3.one;
        }

        public void StartWheelZoomIn(WheelSpin wheelSpin)
        {
            OriginPosition = Camera.transform.localPosition;
            // The spin length is used as the zoom duration, and z moves by WheelZoomDistance over
            // that time.
            StartCoroutine(Co_WheelZoom(wheelSpin.GetSpinLength(), WheelSettings.WheelSpin.WheelZoomDistance));
        }

        public void StartWheelZoomOut()
        {
            // Moves z back by the same distance, then sets the position saved by StartWheelZoomIn
            // exactly, overriding whatever offset the eased steps left behind.
            StartCoroutine(Co_WheelZoom(WheelSettings.WheelSpin.WheelZoomOutDuration, -WheelSettings.WheelSpin.WheelZoomDistance, () =>
            {
                Camera.transform.localPosition = OriginPosition;
            }));
        }

        /// <summary>
        /// Eases local z from its value at the start by deltaValue over endTime seconds with a sine
        /// ease-out, one step per frame, and keeps x and y as they are on each frame. For example,
        /// start 0, delta 2 and endTime 1 gives z climbing fast near 0 and flattening toward 2. The
        /// callback runs once t passes endTime.
        /// </summary>
        IEnumerator Co_WheelZoom(float endTime, float deltaValue, System.Action callback = null)
        {
            var t = .0f;
            var startValue = Camera.transform.localPosition.z;
            while (t <= endTime)
            {
                var posZ = EasingCurve.SineEaseOut(t, startValue, deltaValue, endTime);
                Camera.transform.localPosition = new Vector3(Camera.transform.localPosition.x, Camera.transform.localPosition.y, posZ);
                t += Time.deltaTime;

                yield return null;
            }

            if (callback != null)
            {
                callback();
            }
        }

        AnimationClip GetClipForState(CameraState state)
        {
            switch (state)
            {
                case CameraState.Board:
                    return _toBoard;

                case CameraState.Summary:
                    // Reads the current round from the show service, so a show with a current
                    // round must exist when this state is requested.
                    return Singleton<ShowService>.Instance.CurrentShow.CurrentRound.PlayerSolvedPuzzle ? _toSummaryWin : _toSummaryLose;

                case CameraState.BotSolve:
                    return _botSolve;

                default:
                    // Every other state, None included, has no clip, and the assert in
                    // TransitionToStateWithCallback reports it.
                    return null;
            }
        }
    }
}
