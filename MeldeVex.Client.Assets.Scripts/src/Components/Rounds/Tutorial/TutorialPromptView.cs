/*
 * Renders one tutorial prompt. Init copies a TutorialPromptModel's content and layout onto this
 * view's own widgets, and the controller then drives the arrow, the pat and the input pieces.
 * Placement works by copying local position and size from the model's reference widgets, after
 * detaching the anchors of the widget being placed. Next-button clicks and taps on the full-screen
 * input catcher are re-raised as NextButtonClicked and ScreenTapped for the controller to handle.
 * The parameterless Init sets the tutorial base depth and hides the arrow, the next button and the
 * input catcher.
 */
using System;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial
{
    internal class TutorialPromptView : View
    {
        [Header("Main Prompt")]
        [SerializeField]
        private UISprite _iconSprite;
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private UILabel _prompt;
        [SerializeField]
        private UISprite _arrow;
        [SerializeField]
        private Transform _arrowParent;
        [SerializeField]
        private UISprite _dialog;
        [SerializeField]
        private UIRect _inputCapture;
        [SerializeField]
        private UIRect _inputCaptureBackground;
        [SerializeField]
        private UITexture _background;

        [Header("Next Button")]
        [SerializeField]
        private UIButton _nextButton;
        [SerializeField]
        private UILabel _nextButtonLabel;
        [SerializeField]
        private UISprite _nextButtonArrow;

        [Header("Pat")]
        [SerializeField]
        private PatUISprite _patSprite;

        /// <summary>
        /// Raised by OnInputCaptureTapped. The controller subscribes once its view has appeared and
        /// unsubscribes in ViewWillDisappear.
        /// </summary>
        internal event EventHandler ScreenTapped;
        internal event EventHandler NextButtonClicked;

        /// <summary>
        /// A null value hides the icon. Otherwise the atlas and sprite name are copied first, then
        /// position, size and aspect ratio.
        /// </summary>
        internal UISprite IconSprite
        {
            set
            {
                if (value == null)
                {
                    _iconSprite.SafeDeactivate();
                }
                else
                {
                    _iconSprite.SafeSetSpriteOrDeactivate(value.atlas, value.spriteName);

                    CopyWidgetDimensions(value, _iconSprite);
                    _iconSprite.aspectRatio = value.aspectRatio;
                }
            }
        }

        internal UILabel Title
        {
            set
            {
                if (value == null)
                {
                    _title.SafeDeactivate();
                }
                else
                {
                    _title.SafeSetTextOrDeactivate(value.text);
                    CopyWidgetDimensions(value, _title);
                }
            }
        }

        /// <summary>
        /// Setter only. Init assigns it only when the model's text is non-empty.
        /// </summary>
        internal string PromptText
        {
            set
            {
                _prompt.SafeSetText(value);
            }
        }

        /// <summary>
        /// A null widget leaves the prompt where it is, because CopyWidgetDimensions returns early
        /// on null.
        /// </summary>
        internal UIWidget PromptPosition
        {
            set
            {
                CopyWidgetDimensions(value, _prompt);
            }
        }

        /// <summary>
        /// Combined with IsTapToClose in HardwareBackButtonResponse.
        /// </summary>
        internal bool AbsorbHardwareBackButton { get; set; }

        /// <summary>
        /// Maps the legacy mode to a z rotation of the arrow parent: Vertical 0, VerticalFlipped
        /// 180, Horizontal 90 and HorizontalFlipped -90 degrees. Any other value leaves the
        /// rotation unchanged.
        /// </summary>
        [Obsolete("Use ArrowSprite")]
        private TutorialArrowMode ArrowMode
        {
            set
            {
                switch (value)
                {
                    case TutorialArrowMode.Vertical:
                        ArrowRotationZ = 0.0f;
                        break;
                    case TutorialArrowMode.VerticalFlipped:
                        ArrowRotationZ = 180.0f;
                        break;
                    case TutorialArrowMode.Horizontal:
                        ArrowRotationZ = 90.0f;
                        break;
                    case TutorialArrowMode.HorizontalFlipped:
                        ArrowRotationZ = -90.0f;
                        break;
                }
            }
        }

        private float ArrowRotationZ
        {
            set
            {
                ArrowRotation = Quaternion.Euler(0.0f, 0.0f, value);
            }
        }

        /// <summary>
        /// Sets the world rotation of the arrow parent, so the model sprite's world rotation
        /// carries over directly.
        /// </summary>
        private Quaternion ArrowRotation
        {
            set
            {
                _arrowParent.rotation = value;
            }
        }

        /// <summary>
        /// Copies only rotation and flip. The arrow's position comes later, from SetArrowLocation.
        /// </summary>
        private UISprite ArrowSprite
        {
            set
            {
                ArrowRotation = value.transform.rotation;
                _arrow.flip = value.flip;
            }
        }

        /// <summary>
        /// The click delegate is registered whether the value is true or false.
        /// </summary>
        internal bool NextButtonEnabled
        {
            set
            {
                _nextButton.SafeSetActive(value);

                UIButton _nextButtonAsUIButton = _nextButton;

                _nextButtonAsUIButton.RegisterOnClickDelegateIfButtonNotNull(OnNextButtonClicked);
            }
        }

        private bool BackgroundColliderEnabled
        {
            set
            {
                // Requires a Collider on the background texture's object.
                _background.GetComponent<Collider>().enabled = value;
            }
        }

        private bool BackgroundVignetteEnabled
        {
            set
            {
                _background.SafeSetActive(value);
            }
        }

        /// <summary>
        /// Set by EnableTapToClose and never cleared here, so once set it keeps the back-button
        /// response at Absorb.
        /// </summary>
        private bool IsTapToClose { get; set; }

        public void Init(TutorialPromptModel promptSpec, params string[] customTextArgs)
        {
            // Moves this view's root to the dialog node's local position and sizes it to that
            // node's UIWidget.
            if (promptSpec.DialogNode != null)
            {
                AlignWithNode(promptSpec.DialogNode);

                ResizeToWidget(promptSpec.DialogNode.GetComponent<UIWidget>());
            }

            IconSprite = promptSpec.IconSprite;
            Title = promptSpec.TitleLabel;
            PromptPosition = promptSpec.PromptPosition;

            // Format arguments are applied only when some are given. For example, "Spin {0} times"
            // with "3" becomes "Spin 3 times". With no arguments, braces stay literal. Empty text
            // leaves the label untouched and hides the dialog.
            if (!string.IsNullOrEmpty(promptSpec.PromptText))
            {
                PromptText = customTextArgs.Any() ? string.Format(promptSpec.PromptText, customTextArgs) : promptSpec.PromptText;
            }

            // The new arrow sprite takes precedence over the legacy ArrowMode.
            if (promptSpec.ArrowSprite != null)
            {
                ArrowSprite = promptSpec.ArrowSprite;
            }
            else
            {
                ArrowMode = promptSpec.ArrowMode;
            }

            // The controller's SetInputMode may enable the button again for the NextButton mode.
            NextButtonEnabled = promptSpec.UserInputMode == TutorialUserInputMode.NextButton;
            BackgroundColliderEnabled = promptSpec.BackgroundColliderEnabled;
            BackgroundVignetteEnabled = promptSpec.BackgroundVignetteEnabled;

            if (promptSpec.CustomNextButton != null)
            {
                _nextButton.normalSprite = promptSpec.CustomNextButton.normalSprite;
                _nextButton.pressedSprite = promptSpec.CustomNextButton.pressedSprite;
                _nextButton.disabledSprite = promptSpec.CustomNextButton.disabledSprite;
                _nextButtonLabel.text = promptSpec.CustomNextButtonText;

                bool arrowEnabled = promptSpec.CustomNextButtonArrowEnabled;
                _nextButtonArrow.gameObject.SetActive(arrowEnabled);
                // Without the arrow, the label is moved to local zero.
                if (!arrowEnabled)
                {
                    _nextButtonLabel.transform.localPosition = Vector3.zero;
                }
            }

            if (promptSpec.CustomNextButtonNode != null)
            {
                CopyWidgetDimensions(promptSpec.CustomNextButtonNode, _nextButton.transform.GetComponent<UIWidget>());
            }

            SetDialogVisible(!string.IsNullOrEmpty(promptSpec.PromptText));
        }

        /// <summary>
        /// All four anchor targets are cleared first so NGUI anchoring does not reposition the
        /// widget over the copied values. A null source or target leaves everything unchanged.
        /// </summary>
        private void CopyWidgetDimensions(UIWidget source, UIWidget target)
        {
            if (source == null || target == null)
            {
                return;
            }

            target.topAnchor.target = null;
            target.bottomAnchor.target = null;
            target.leftAnchor.target = null;
            target.rightAnchor.target = null;
            target.transform.localPosition = source.transform.localPosition;
            target.SetDimensionsToWidget(source);
        }

        /// <summary>
        /// Copies local position only, so the result assumes both transforms sit under comparably
        /// placed parents.
        /// </summary>
        public void AlignWithNode(Transform node)
        {
            transform.localPosition = node.localPosition;
        }

        internal void SetDialogVisible(bool visible)
        {
            _dialog.SafeSetActive(visible);
        }

        /// <summary>
        /// Marks the view tap-to-close, which also shows the next button. It then activates the
        /// input catcher and hooks its UIEventListener click, if there is one.
        /// </summary>
        internal void EnableTapToClose(bool backgroundVisible = true)
        {
            IsTapToClose = true;
            NextButtonEnabled = true;
            _inputCaptureBackground.SafeSetActive(backgroundVisible);

            if (_inputCapture != null)
            {
                _inputCapture.SafeActivate();

                var listener = _inputCapture.GetComponent<UIEventListener>();

                if (listener != null)
                {
                    listener.onClick += OnInputCaptureTapped;
                }
            }
        }

        /// <summary>
        /// Places the arrow parent in world space, then plays the arrow intro.
        /// </summary>
        internal void SetArrowLocation(Vector3 nodePosition, Action onComplete = null)
        {
            _arrowParent.position = nodePosition;
            PlayArrowIntro(onComplete);
        }

        /// <summary>
        /// With no arrow, onComplete runs at once. Otherwise the arrow is activated, its intro
        /// plays, and it then loops idle, with onComplete handed to the animation.
        /// </summary>
        internal void PlayArrowIntro(Action onComplete = null)
        {
            if (_arrow == null)
            {
                onComplete.SafeCall();

                return;
            }

            _arrow.SafeActivate();
            _arrow.GetComponent<UIAnimation>().PlayIntroAndLoopIdle(onComplete);
        }

        /// <summary>
        /// This overload sets a sprite asset directly; the one below sets the pat by name.
        /// </summary>
        internal void SetPat(Sprite patSprite, UIWidget area, bool isFlipped)
        {
            InitPatFromWidget(area, isFlipped);

            _patSprite.SetPat(patSprite);
        }

        internal void SetPat(string patName, UIWidget area, bool isFlipped)
        {
            InitPatFromWidget(area, isFlipped);

            _patSprite.PatName = patName;
        }

        /// <summary>
        /// Activates the pat and copies size, position and aspect setting from the area widget. A
        /// true isFlipped becomes a horizontal flip; false clears any flip.
        /// </summary>
        internal void InitPatFromWidget(UIWidget area, bool isFlipped)
        {
            _patSprite.gameObject.SafeActivate();

            _patSprite.Sprite.SetDimensionsToWidget(area);
            _patSprite.transform.localPosition = area.transform.localPosition;
            _patSprite.Sprite.keepAspectRatio = area.keepAspectRatio;
            _patSprite.transform.localPosition = area.transform.localPosition;

            _patSprite.Sprite.flip = (isFlipped ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing);
        }

        /// <summary>
        /// Absorbs the back button when the model asked for it or tap-to-close is on; otherwise
        /// Ignore.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return (AbsorbHardwareBackButton || IsTapToClose) ? HardwareBackButtonSupport.Absorb : HardwareBackButtonSupport.Ignore; }
        }

        internal void Init()
        {
            BaseDepth = UISettings.BaseDepths.TutorialBaseDepth;
            _arrow.SafeDeactivate();
            _nextButton.SafeDeactivate();
            _inputCapture.SafeDeactivate();
        }

        /// <summary>
        /// The UIAnimation on this object, or null if it has none.
        /// </summary>
        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                return GetComponent<UIAnimation>(); ;
            }
        }

        private void OnInputCaptureTapped(GameObject go)
        {
            ScreenTapped.InvokeIfNotNull(this);
        }

        private void OnNextButtonClicked()
        {
            NextButtonClicked.InvokeIfNotNull(this);
        }
    }
}
