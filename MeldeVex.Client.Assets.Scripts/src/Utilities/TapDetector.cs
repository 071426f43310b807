/*
 * Detects single-finger taps that begin and stay over colliders in _collisionMask, and queues the
 * latest one for a caller to poll. Init must supply the camera before input is enabled, because
 * Update raycasts through it on every frame a finger is down. Update tracks the press duration and
 * frame count. When the finger lifts, TapFinished queues a TapInfo in viewport coordinates if the
 * press was short enough. GetQueuedValidTap hands out a queued tap once, and disabling input or
 * calling ClearQueuedTap drops it.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    /// <summary>
    /// Utility script for universally detecting taps. 
    /// </summary>
    public class TapDetector : MonoBehaviour
    {
        #region - Inspector References -

        [SerializeField] private LayerMask _collisionMask;
        /// <summary>
        /// Longest press, in seconds, that still counts as a tap.
        /// </summary>
        [SerializeField] private float _maxTapTime = 0.1f;
        private Camera _camera;

        #endregion

        #region - Private fields -

        private bool _inputEnabled;

        #endregion

        #region - Public Properties -

        public bool InputEnabled
        {
            get { return _inputEnabled; }
            set
            {
                // Turning input off discards any tap in progress or waiting, so nothing stale is
                // returned after input is turned back on.
                _inputEnabled = value;
                if (!_inputEnabled)
                {
                    ValidTapStarted = false;
                    QueuedTapInfo = null;
                }
            }
        }

        private bool TapStarted { get; set; }

        private bool ValidTapStarted { get; set; }

        private Vector2 TapStartPos { get; set; }

        private Vector2 TapEndPos { get; set; }

        private float CurrentTapLength { get; set; }
        private int CurrentTapFrames { get; set; }

        /// <summary>
        /// Holds a single tap; a newer tap overwrites one that was never collected.
        /// </summary>
        private TapInfo QueuedTapInfo { get; set; }

        #endregion

        #region - Unity Lifecycle -

        /// <summary>
        /// Returns null when nothing is queued. The tap is consumed, so a second call returns null.
        /// </summary>
        public TapInfo GetQueuedValidTap()
        {
            TapInfo queuedTap = QueuedTapInfo;
            QueuedTapInfo = null;
            return queuedTap;
        }

        public void ClearQueuedTap()
        {
            QueuedTapInfo = null;
        }

        public void Init(Camera cam)
        {
            _camera = cam;
        }

        private void Update()
        {
            if (!InputEnabled)
            {
                return;
            }

            Vector3? potentialInput;
            potentialInput = GetInputPosition();

            // Zero touches or more than one touch both end the press here.
            if (null == potentialInput)
            {
                // Queues a tap only if the ray hit the mask on every frame of the press.
                if (TapStarted && ValidTapStarted)
                {
                    TapFinished();
                }
                TapStarted = false;
                ValidTapStarted = false;
                CurrentTapLength = 0f;
                CurrentTapFrames = 0;
            }
            else
            {
                Vector3 currInputPos = potentialInput.Value;

                Ray ray = _camera.ScreenPointToRay(currInputPos);
                bool raycastHit = Physics.Raycast(ray, float.PositiveInfinity, _collisionMask.value);

                if (!TapStarted)
                {
                    TapStarted = true;
                    TapStartPos = currInputPos;
                    ValidTapStarted = raycastHit;
                    // The first frame counts as half a frame. For example, at 60 fps the press
                    // starts at about 0.008 s, and six more frames bring it to about 0.108 s,
                    // which is past 0.1 and no longer a tap.
                    CurrentTapLength = Time.deltaTime * 0.5f;
                    CurrentTapFrames = 1;
                }
                else
                {
                    ValidTapStarted = ValidTapStarted && raycastHit;
                    CurrentTapLength += Time.deltaTime;
                    CurrentTapFrames++;
                }

                TapEndPos = currInputPos;
            }
        }
        #endregion

        #region - Tap Logic -

        private void TapFinished()
        {
            // A press lasting a single frame is always accepted, whatever its measured length.
            if (CurrentTapLength <= _maxTapTime || CurrentTapFrames == 1)
            {
                QueuedTapInfo = new TapInfo
                {
                    ViewPortStartPos = _camera.ScreenToViewportPoint(TapStartPos),
                    ViewPortEndPos = _camera.ScreenToViewportPoint(TapEndPos)
                };
            }
        }

        private Vector3? GetInputPosition()
        {
            // Only touch input feeds the detector.
            return GetTouchInputPosition();
        }

        private Vector3? GetMouseInputPosition()
        {
            if (!Input.GetMouseButton(0))
            {
                return null;
            }

            Vector3 inputPosition = Input.mousePosition;

            // Checks if the mouse is within the camera. 
            // This will also generate false if the mouse is out of the window
            Rect screenRect = new Rect(0.0f, 0.0f, 1f, 1f);
            if (screenRect.Contains(_camera.ScreenToViewportPoint(inputPosition)))
            {
                return inputPosition;
            }
            else
            {
                return null;
            }
        }

        private Vector3? GetTouchInputPosition()
        {
            // A second finger cancels the tap.
            if (Input.touchCount != 1)
            {
                return null;
            }

            return Input.GetTouch(0).position;
        }
        #endregion

        /// <summary>
        /// Start and end points of a tap in viewport space, which ranges from 0 to 1 across the
        /// camera.
        /// </summary>
        public class TapInfo
        {
            public Vector2 ViewPortStartPos { get; set; }

            public Vector2 ViewPortEndPos { get; set; }

            public Vector2 TapVector
            {
                // For example, a start of (0.2, 0.5) and an end of (0.3, 0.5) give (0.1, 0), a
                // short rightward slide.
                get { return ViewPortEndPos - ViewPortStartPos; }
            }
        }
    }
}
