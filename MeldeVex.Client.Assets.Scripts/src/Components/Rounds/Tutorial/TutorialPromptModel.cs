/*
 * TutorialPromptModel represents an ideal tutorial. It's only utility is to
 * describe an ideal tutorial and therefore it has no runtime behavior. All
 * public properties contain defaults that match what the designer wants, so
 * that any field left blank will work.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Pat;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial
{
    /// <summary>
    /// Serialized description of one tutorial prompt, read by TutorialPromptView.Init and
    /// TutorialPromptViewController.Init. Each Obsolete field is only a fallback, read when its
    /// newer reference is left unassigned.
    /// </summary>
    public class TutorialPromptModel : MonoBehaviour
    {
        /* The dialog node provides a frame of reference for the prompt. */
        [SerializeField]
        private Transform _dialogNode;

        [SerializeField]
        private UISprite _iconSprite;
        public UISprite IconSprite { get { return _iconSprite; } }

        [SerializeField]
        private UILabel _titleLabel;
        public UILabel TitleLabel { get { return _titleLabel; } }

        [SerializeField]
        [Header("DEPRECATED")]
        [Obsolete("Use Prompt Label instead")]
        [Tooltip("Use Prompt Label instead")]
        [Multiline]
        private string _prompt;

        [SerializeField]
        private UILabel _promptLabel;

        [SerializeField]
        [Obsolete("Use Prompt Label instead")]
        [Tooltip("Use Prompt Label instead")]
        private UIWidget _promptBoxOverride;

        /// <summary>
        /// The prompt label's text wins whenever a label is assigned. For example, with no label
        /// and _prompt set to "Tap to spin", this returns "Tap to spin".
        /// </summary>
        public string PromptText
        {
            get
            {
                if (_promptLabel != null)
                {
                    return _promptLabel.text;
                }

                return _prompt;
            }
        }

        public UIWidget PromptPosition
        {
            // The label is returned when assigned, otherwise the deprecated override widget. The
            // `??` operator tests the plain C# reference rather than Unity's overloaded null
            // comparison used by the other getters.
            get { return _promptLabel ?? _promptBoxOverride; }
        }

        [Tooltip("Use Pat Sprite instead")]
        [SerializeField]
        [Obsolete("Use Pat Sprite insteade")]
        private UIWidget _patNode;

        [SerializeField]
        [Tooltip("Use Pat Sprite instead")]
        [Obsolete("Use Pat Sprite instead")]
        private string _patName;

        [SerializeField]
        [Tooltip("Use Pat UI2DSprite properties instead")]
        [Obsolete("Use Pat UI2DSprite properties instead")]
        private bool _patFlipped;

        [SerializeField]
        private PatUISprite _patSprite;
        /// <summary>
        /// Returns the name held by the pat sprite component when one is assigned, otherwise the
        /// deprecated _patName string.
        /// </summary>
        public string PatName
        {
            get
            {
                if (_patSprite != null)
                {
                    return _patSprite.PatName;
                }
                
                return _patName;
            }
        }

        /// <summary>
        /// Cache for the UI2DSprite on _patSprite. It is filled on first read and stays null while
        /// no pat sprite is assigned.
        /// </summary>
        private UI2DSprite _patUISprite;
        /// <summary>
        /// The lookup is retried on each read until the component is found, so a missing UI2DSprite
        /// costs a GetComponent call every time.
        /// </summary>
        private UI2DSprite PatUISprite
        {
            get
            {
                if (_patSprite != null && _patUISprite == null)
                {
                    _patUISprite = _patSprite.GetComponent<UI2DSprite>();
                }

                return _patUISprite;
            }
        }

        /// <summary>
        /// The controller places the pat only when this is non-null. With a pat sprite it yields
        /// that sprite's UI2DSprite (null if the component is missing), otherwise the legacy
        /// _patNode.
        /// </summary>
        public UIWidget PatPosition
        {
            get
            {
                if (_patSprite != null)
                {
                    return PatUISprite;
                }

                return _patNode;
            }
        }

        /// <summary>
        /// Only a Horizontally flip counts as flipped. Vertically or Both read as false. The legacy
        /// bool is used only when there is no UI2DSprite.
        /// </summary>
        public bool PatFlipped
        {
            get
            {
                if (PatUISprite != null)
                {
                    return PatUISprite.flip == UIBasicSprite.Flip.Horizontally;
                }

                return _patFlipped;
            }
        }

        /// <summary>
        /// Defaults to true. The controller passes it as the background visibility when the input
        /// mode is FullScreen.
        /// </summary>
        public bool TapToContinueBGVisible
        {
            get { return _tapToContinueBG; }
            set { _tapToContinueBG = value; }
        }
        [SerializeField]
        private bool _tapToContinueBG = true;

        /// <summary>
        /// Defaults to true. The controller copies it to the view, whose back-button response then
        /// becomes Absorb.
        /// </summary>
        public bool AbsorbsHardwareBack
        {
            get { return _absorbsHardwareBack; }
            set { _absorbsHardwareBack = value; }
        }
        [SerializeField]
        private bool _absorbsHardwareBack = true;

        public Transform DialogNode
        {
            get { return _dialogNode; }
        }

        /// <summary>
        /// When set, the controller creates a TutorialMaskViewController as a child and enables it
        /// on this widget.
        /// </summary>
        public UIWidget MaskNode
        {
            get { return _maskNode; }
        }

        [SerializeField]
        private UIWidget _maskNode;

        public UISprite ArrowSprite
        {
            get
            {
                return _arrowSprite;
            }
        }

        [SerializeField]
        private UISprite _arrowSprite;

        [Obsolete("Use ArrowSprite instead")]
        public Transform ArrowNode
        {
            get
            {
                return _arrowNode;
            }
        }

        [Tooltip("Use Arrow Sprite instead")]
        [SerializeField]
        [Obsolete("Use Arrow Sprite instead")]
        private Transform _arrowNode;

        /// <summary>
        /// True if either the new sprite or the legacy node is assigned.
        /// </summary>
        public bool UseArrow
        {
            get
            {
                return ArrowNode != null || ArrowSprite != null;
            }
        }
        
        /// <summary>
        /// The sprite's transform wins over the legacy node. With neither assigned, the result is
        /// Vector3.zero.
        /// </summary>
        public Vector3 ArrowLocalPosition
        {
            get
            {
                if (ArrowSprite != null)
                {
                    return ArrowSprite.transform.localPosition;
                }
                
                if (ArrowNode != null)
                {
                    return ArrowNode.localPosition;
                }

                return Vector3.zero;
            }
        }

        /// <summary>
        /// The view reads this only when ArrowSprite is null. The default Vertical maps to a
        /// rotation of zero.
        /// </summary>
        [Obsolete("Use ArrowSprite transform and Flip to define rotation")]
        public TutorialArrowMode ArrowMode
        {
            get
            {
                return _arrowMode;
            }
            set
            {
                _arrowMode = value;
            }
        }

        [Tooltip("Use Arrow Sprite transform and Flip to define rotation")]
        [SerializeField]
        [Obsolete("Use Arrow Sprite transform and Flip to define rotation")]
        private TutorialArrowMode _arrowMode = TutorialArrowMode.Vertical;

        /// <summary>
        /// NextButton shows the view's next button and FullScreen enables tap-anywhere. Any other
        /// value leaves both off.
        /// </summary>
        public TutorialUserInputMode UserInputMode
        {
            get { return _userInputMode; }
            set { _userInputMode = value; }
        }

        [SerializeField]
        private TutorialUserInputMode _userInputMode;

        public bool BackgroundColliderEnabled
        {
            get { return _backgroundColliderEnabled; }
            set { _backgroundColliderEnabled = value; }
        }

        /// <summary>
        /// Toggles the Collider on the view's background texture object.
        /// </summary>
        [Header("Target Supported")]
        [SerializeField]
        private bool _backgroundColliderEnabled;

        /// <summary>
        /// Activates or deactivates the view's background texture.
        /// </summary>
        public bool BackgroundVignetteEnabled
        {
            get { return _backgroundVignetteEnabled; }
            set { _backgroundVignetteEnabled = value; }
        }

        [SerializeField]
        private bool _backgroundVignetteEnabled;


        /// <summary>
        /// Only its normal, pressed and disabled sprite names are copied onto the view's own next
        /// button. The button object itself is not shown.
        /// </summary>
        public UIButton CustomNextButton
        {
            get { return _customNextButton; }
            set { _customNextButton = value; }
        }

        [SerializeField]
        private UIButton _customNextButton;

        /// <summary>
        /// Applied to the next button label only when CustomNextButton is assigned.
        /// </summary>
        public string CustomNextButtonText
        {
            get { return _customNextButtonText; }
            set { _customNextButtonText = value; }
        }

        [SerializeField]
        private string _customNextButtonText;

        /// <summary>
        /// Defaults to true. When false, the view hides the button's arrow and moves the label to
        /// local zero.
        /// </summary>
        public bool CustomNextButtonArrowEnabled
        {
            get { return _customNextButtonArrowEnabled; }
            set { _customNextButtonArrowEnabled = value; }
        }

        [SerializeField]
        private bool _customNextButtonArrowEnabled = true;

        /// <summary>
        /// Its local position and dimensions are copied onto the view's next button widget.
        /// </summary>
        [SerializeField]
        [Header("Custom NextButton")]
        private UIWidget _customNextButtonNode;
        public UIWidget CustomNextButtonNode { get { return _customNextButtonNode; } }
    }
}
