/*
 * Resizes the UIWidget on the same GameObject so it tightly covers the characters a target UILabel
 * renders, in both edit and play mode. Execute gets per-character vertices from NGUIText, bounds
 * them, and offsets them from the label's top-left. It then maps them through the label's parent
 * into world space and back into the widget's parent space, and applies them with SetRect.
 * AutoUpdateType sets when Execute runs on its own.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;

namespace MeldeVex.Client.Assets.Scripts.Utilities.NGUICustomClasses
{
    [ExecuteInEditMode, RequireComponent(typeof(UIWidget))]
    public class UIFitLabelText : MonoBehaviour
    {
        /// <summary>
        /// Chooses which Unity callback runs Execute automatically; manual Execute calls work under
        /// every setting.
        /// </summary>
        public enum AutoUpdateType
        {
            None,               // manual calls to Execute required
            OnAwake,            // just one time, and then manual calls to Execute
            OnStart,            // just one time, and then manual calls to Execute
            OnUpdate,           // obvious perhaps
            OnStringChange      // each Update, but will only execute if string change, then manual calls to Execute
        }

        [SerializeField]
        private UILabel _targetLabel;
        [SerializeField]
        private AutoUpdateType _autoUpdate = AutoUpdateType.OnStringChange;
        [SerializeField]
        private bool _useExactPosition = true;

        private UIWidget _widget;
        private UIWidget Widget
        {
            get
            {
                if (_widget == null)
                {
                    _widget = GetComponent<UIWidget>();
                }

                return _widget;
            }
        }

        private UnityEngine.Camera _uiCamera;
        private UnityEngine.Camera UICamera
        {
            get
            {
                if (_uiCamera == null)
                {
                    _uiCamera = GameObject.Find("UI Camera").GetComponent<UnityEngine.Camera>();
                }

                return _uiCamera;
            }
        }

        /// <summary>
        /// Starts as null so the first OnStringChange check differs from any non-null text and
        /// triggers a fit.
        /// </summary>
        private string _lastProcessedText = null;

        void Awake()
        {
            if (_autoUpdate == AutoUpdateType.OnAwake)
            {
                Execute();
            }
        }

        void Start()
        {
            if (_autoUpdate == AutoUpdateType.OnStart)
            {
                Execute();
            }
        }

        /// <summary>
        /// With ExecuteInEditMode this also runs in the editor, so label text edits refit the
        /// widget without entering play mode.
        /// </summary>
        void Update()
        {
            // Editor Logic
            if (ShouldUpdate())
            {
                Execute();
            }
        }

        private bool ShouldUpdate()
        {
            if (_targetLabel == null) return false;

            switch (_autoUpdate)
            {
                case AutoUpdateType.OnUpdate:
                    return true;
                case AutoUpdateType.OnStringChange:
                    return _targetLabel.processedText != _lastProcessedText;
                default:
                    return false;
            }
        }

        [ContextMenu("Execute")]
        [EditorButton(DisableInEditMode = false)]
        public void Execute()
        {
            if (_targetLabel == null)
            {
                WoFDebug.Log("target label is null");
                return;
            }

            var processedString = _targetLabel.processedText;

            // Loads this label's font and layout settings into NGUIText's shared static state,
            // which the Print calls below rely on.
            _targetLabel.UpdateNGUIText();

            // Recorded before printing, so text that yields no vertices still counts as handled
            // and is not retried every frame.
            _lastProcessedText = processedString;

            var vertices = new BetterList<Vector3>();
            var indecies = new BetterList<int>();

            if (_useExactPosition)
            {
                NGUIText.PrintExactCharacterPositions(processedString, vertices, indecies);
            }
            else
            {
                NGUIText.PrintApproximateCharacterPositions(processedString, vertices, indecies);
            }

            // With no printed characters, the widget keeps its previous rectangle.
            if (vertices.size > 0)
            {
                // The bounds start as a zero-size box at the first vertex and grow to enclose each
                // later one.
                var bounds = new Bounds { center = vertices.buffer[0] };

                for (int i = 1; i < vertices.size; ++i)
                {
                    bounds.Encapsulate(vertices.buffer[i]);
                }

                var targetLabelScreenCenter = _targetLabel.transform.localPosition;
                // Example: a label at x=100 with width 200 and a text box 30 tall gives a corner
                // at x=0 and y=label y+15.
                var targetLabelScreenTopLeft = new Vector3(targetLabelScreenCenter.x - (_targetLabel.width / 2f), targetLabelScreenCenter.y + (bounds.size.y / 2f), targetLabelScreenCenter.z);
                bounds.center += targetLabelScreenTopLeft;

                // The label's position is relative to its parent, so the parent's transform maps
                // the box to world space; with no parent, the label's own transform is used.
                var targetTransform = _targetLabel.transform.parent ?? _targetLabel.transform;
                bounds.center = targetTransform.TransformPoint(bounds.center);
                bounds.size = targetTransform.TransformVector(bounds.size);

                var widgetTransform = Widget.transform.parent ?? Widget.transform;
                bounds.center = widgetTransform.InverseTransformPoint(bounds.center);
                bounds.size = widgetTransform.InverseTransformVector(bounds.size);

                // Passes the box's lower corner and full size as the new rectangle.
                Widget.SetRect(bounds.min.x, bounds.min.y, bounds.size.x, bounds.size.y);
            }
        }
    }
}
