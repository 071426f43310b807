/*
 * Builds an on-screen keyboard that sizes its keys to the screen, shows and hides itself with
 * intro and outro animations, filters input and raises events for presses, holds, hints and
 * passing. Init wires the hint and end-show buttons and hides the view. UpdateKeyboard must run
 * before any member that reads Buttons, because it creates that dictionary; NeedsLayout reports
 * whether it still has to run. A key press goes from HandleButtonPressed through ValidateInput to
 * ButtonPressed. Passing goes through a confirmation window: the pass button opens it after a
 * short delay, Yes raises PassConfirmed after the same delay, and No or the back button closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Keyboard
{
    public class KeyboardView : View
    {
        /// <summary>
        /// Delay before the pass confirmation window opens or closes, and before PassConfirmed is
        /// raised.
        /// </summary>
        const float PassConfirmationStateChangeDelay = 0.1f;
        private const float PlayIntroDelay = 0.1f;

        /// <summary>
        /// Upper limit for key height, and the baseline for the tutorial highlighter's vertical
        /// scale in UpdateKeyboard.
        /// </summary>
        [SerializeField] private int _keyHeight = 80;
	    /// <summary>
	    /// Height budget for all key rows plus the pass button; UpdateKeyboard shrinks keys to fit
	    /// inside it.
	    /// </summary>
	    [SerializeField] private int _keyboardMaxHeight = 320;
	    [SerializeField] private int _maxKeyWidth = 86;
        /// <summary>
        /// Negative values make neighbouring keys overlap. UpdateKeyboard recomputes x from the
        /// screen width; y is used as is between rows.
        /// </summary>
        [SerializeField] private Vector2 _keySpacing = new Vector2(-3, -3);
        /// <summary>
        /// Multiplier for the height of the forgiving zone's collider relative to the rows of keys.
        /// </summary>
        [SerializeField] private float _relativeForgivingHeight = 1.2f;
        [SerializeField] private Color _disabledColor = UISettings.DefaultDisabledColor;

        [SerializeField] private UIAnimation _anim;
        [SerializeField] private Transform _animationParent;
	    [SerializeField] private Transform _buttonParent;
        [SerializeField] private Transform _forgivingZone;
        [SerializeField] private GameObject _passConfirmationWindow;
	    [SerializeField] private UILabel _passConfirmationLabel;
        [SerializeField] private UIWidget _solveButtonWidget;
        [SerializeField] private UIWidget _passButtonWidget;
        [SerializeField] private UIWidget _submitButtonWidget;
        [SerializeField] private GameObject _specialButtonRowObj;
        [SerializeField] private GameObject _numericButtonRowObj;
        [SerializeField] private UIWidget _hintContainer;
        [SerializeField] private PurchaseButton _hintButton;
	    [SerializeField] private GameObject _hintButtonAdd;
        [SerializeField] private GameObject _noHintAvailableIndicator;
        [SerializeField] private UIButton _endShowButton;
        [SerializeField] private UIButton _disabledHintButton;

        [SerializeField] private Texture2D _standardButton;
        [SerializeField] private Texture2D _standardButtonDisabled;
        [SerializeField] private Texture2D _standardButtonDown;
        [SerializeField] private Texture2D _vowelButton;
        [SerializeField] private Texture2D _vowelButtonDisabled;
        [SerializeField] private Texture2D _vowelButtonDown;
        [SerializeField] private Texture2D _solveModeButton;
        [SerializeField] private Texture2D _solveModeButtonDisabled;
        [SerializeField] private Texture2D _solveModeButtonDown;
        [SerializeField] private Texture2D _deleteButton;
        [SerializeField] private Texture2D _deleteButtonBG;
        [SerializeField] private Texture2D _deleteButtonBGDisabled;
        [SerializeField] private Texture2D _deleteButtonBGPressed;

		[SerializeField] private UIAnimation _tutorialHighlighter;
		[SerializeField] private UIWidget _tutorialHighlighterContent;

        internal event EventHandler<KeyboardButtonPressedArgs> ButtonPressed;
		internal event EventHandler<KeyboardButtonPressedArgs> ButtonHeld;
        internal event EventHandler PassConfirmed;
        internal event EventHandler<KeyboardButtonMagnifyEventArgs> ButtonMagnified;

        internal event EventHandler HintButtonPressed;
        internal event EventHandler DisabledHintButtonPressed;
		
        /// <summary>
        /// Filled by UpdateKeyboard from the layout characters; ShowSubmit adds the submit button
        /// under '@'. Null until the first layout.
        /// </summary>
        private Dictionary<char, GenericUiButton<char>> Buttons { get; set; }
		private bool IsShowing { get; set; }
        /// <summary>
        /// Seconds of input lockout left; any positive value makes ValidateInput reject presses.
        /// </summary>
        private float ButtonTimer { get; set; }
        private Vector2 LastKnownScreenSize { get; set; }
	    /// <summary>
	    /// Local y of the bottom of the screen, taken from the UI root; the extra buttons are
	    /// anchored to it.
	    /// </summary>
	    private float BottomEdge { get; set; }
	    private float RowHeight { get; set; }
        /// <summary>
        /// True only between the end of the intro and the start of the outro, so presses during
        /// animations are ignored.
        /// </summary>
        private bool IsReadyForInput { get; set; }
        
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                // The back button is answered only while the pass confirmation window is open;
                // OnBackButtonPressed then closes it.
                return PassConfirmationState ? HardwareBackButtonSupport.Respond : HardwareBackButtonSupport.Ignore;
            }
        }

        public override void PlayIntroAnimations(System.Action onComplete)
        {
            // Places the animated content half a screen height below its origin before the intro
            // plays.
            _animationParent.localPosition = Vector3.down*Screen.height*0.5f;
            // Input opens only once the intro completes. If the view is already showing, Show
            // calls back at once, so the flag is still set.
            Show(true, () => {
                IsReadyForInput = true;
                onComplete.SafeCall();
            });
        }

        public override void PlayOutroAnimations(System.Action onComplete)
        {
            // Input is blocked right away rather than after the outro finishes.
            IsReadyForInput = false;
            Show(false, onComplete);
        }
        
        /// <summary>
        /// Lockout applied after each accepted press; zero or less means no lockout.
        /// </summary>
        internal float ButtonCooldown { get; set; }
        internal bool NeedsLayout
        {
            get { return Buttons.IsNullOrEmpty(); }
        }
        
        internal bool PassConfirmationState
        {
            // The confirmation window and the key content are mutually exclusive: showing one
            // hides the other.
            get { return _passConfirmationWindow.activeSelf; }
            set
            {
                _passConfirmationWindow.SetActive(value);
                _animationParent.gameObject.SetActive(!value);
            }
        }

        internal string PassConfirmationText
        {
            set { _passConfirmationLabel.text = value; }
        }

        internal bool IsSolving
        {
            set
            {
                // Requires Buttons to exist; only label buttons change their solving look.
                foreach (var b in Buttons)
                {
                    var labelButton = b.Value as KeyboardLabelButton;
                    if (labelButton != null) 
                        labelButton.IsSolving = value;
                }
            }
        }

        internal float Alpha
        {
            set { GetComponent<UIPanel>().alpha = value; }
        }

        internal int Depth
        {
            set
            {
                // The base depth is always the fixed keyboard depth; only the panel depth comes
                // from the value.
                BaseDepth = UISettings.BaseDepths.ShowDepths.KeyboardDepth;
                BasePanelDepth = value;
            }
        }

        internal bool ShowSolve
        {
            set { _solveButtonWidget.SafeSetActive(value); }
        }

        internal bool ShowSpecialRow
        {
            set
            {
                _specialButtonRowObj.SafeSetActive(value);
                if (value)
                {
                    // Turning the row on re-enables every key, including ones disabled earlier.
                    EnableAll(true);
                }
                // With the special row visible, the extra buttons sit one row higher so they clear
                // it.
                UpdateExtraButtons(value ? BottomEdge + RowHeight : BottomEdge);
            }
        }

        internal bool ShowSubmit
        {
            set
            {
                _submitButtonWidget.SafeSetActive(value);
                // The submit button is registered once under '@', and its clicks route through
                // OnSubmitButtonPressed. UpdateKeyboard replaces the dictionary, so the entry is
                // added again on the next set after a relayout.
                if (!Buttons.ContainsKey('@'))
                {
                    var submitSpriteButton = _submitButtonWidget.GetComponent<KeyboardSpriteButton>();
                    submitSpriteButton.ButtonClickHandler = OnSubmitButtonPressed;
                    Buttons.Add('@', submitSpriteButton);
                }
            }
        }

        internal bool ShowNumeric
        {
            set
            {
                _numericButtonRowObj.SafeSetActive(value);
                if (value)
                {
                    EnableAll(true);
                }
            }
        }

        internal bool EnableDelete
        {
            // The delete key is stored under '/'; nothing happens if it has no button.
            set { EnableCharacter('/', value); }
        }

        internal bool EnableSubmit
        {
            set
            {
                // Reads the component directly, so it works even before ShowSubmit has registered
                // the button.
                var button = _submitButtonWidget.GetComponent<KeyboardSpriteButton>();
                button.SetEnabled(value);
            }
        }

        internal bool ShowPass
        {
            set { _passButtonWidget.SafeSetActive(value); }
        }

        internal bool ShowHintRow
        {
            set { _hintContainer.SafeSetActive(value); }
        }

        internal bool ShowHintButton
        {
            set
            {
                _hintButton.SafeSetActive(value);
                if (!value) _disabledHintButton.SafeSetActive(false);
            }
        }

        internal bool HintButtonAvailable
        {
            set
            {
                // When no hint is available, the real button is disabled. A separate button that
                // raises DisabledHintButtonPressed and an indicator appear in its place.
                _hintButton.Button.isEnabled = value;
                _disabledHintButton.SafeSetActive(!value);
                _noHintAvailableIndicator.SafeSetActive(!value);
            }
        }

        internal bool ShowEndShowButton
        {
            set { _endShowButton.SafeSetActive(value); }
        }

        internal int HintsAvailable
        {
            set
            {
                // The cost shown on the button is the number of hints left, under the "Hints"
                // type.
                _hintButton.Cost = new Cost("Hints", value);
            }
        }

        internal void Init()
        {
            _hintButton.Button.RegisterOnClickDelegateIfButtonNotNull(OnHintButtonPressed);
            _disabledHintButton.RegisterOnClickDelegateIfButtonNotNull(OnDisabledHintButtonPressed);
            // The end-show button reuses the pass handler, so it passes input validation and opens
            // the same confirmation.
            _endShowButton.RegisterOnClickDelegate(OnPassButtonPressed);

            IsShowing = false;
            IsReadyForInput = false;

            // The view starts hidden; PlayIntroAnimations brings it up.
            gameObject.Deactivate();

            _tutorialHighlighter.SafeDeactivate();
        }

        /// <summary>
        /// Characters with no button are skipped.
        /// </summary>
        internal void EnableLetters(List<char> letters, bool enable)
        {
            foreach (var c in letters)
            {
                EnableCharacter(c, enable);
            }
        }

        internal void EnableVowels(bool enable)
        {
            // Only vowels that have a button are changed.
            foreach (var c in KeyboardModel.VOWELS)
            {
                GenericUiButton<char> s;
                if (Buttons.TryGetValue(c, out s)) s.SetEnabled(enable);
            }
        }

        internal void EnableAll(bool enable = true)
        {
            foreach (var b in Buttons.Values)
            {
                b.SetEnabled(enable);
            }
        }

		internal void EnableTutorialHighlight(Letter letter = Letter.None)
		{
			WoFDebug.Assert (_tutorialHighlighter != null, "Tried to use tutorial highlighter, but it isn't set up");

			// Letter.None hides the highlighter. Any other value is cast to a char and looked up
			// in Buttons, which throws if that key is missing.
			if (letter == Letter.None) {
				_tutorialHighlighter.SafeDeactivate ();
			} else {
				_tutorialHighlighter.SafeActivate ();
				// Move the highlighter into position:
				Vector3 buttonPosition = Buttons[(char)letter].transform.position;
				// Remember, we have to account for local/global transforms here:
				_tutorialHighlighter.transform.localPosition = _animationParent.InverseTransformPoint (buttonPosition);
				// Position is set before the animation starts, so it plays at the target key.
				_tutorialHighlighter.PlayIntroAndLoopIdle ();
			}
		}

        /// <summary>
        /// Also shown as a button in the Unity inspector.
        /// </summary>
        [EditorButton(DisableInEditMode = false, DisplayAtTop = false, DisplayName = "Update Keyboard")]
        internal void UpdateKeyboard(KeyboardModel model)
        {
            // The view is switched on so GetComponentsInChildren finds the buttons and tables; the
            // earlier state is restored at the end.
            var oldActiveState = gameObject.activeSelf;
            gameObject.SetActive(true);

            //Set up the import button sprite names
            KeyboardLabelButton.StandardButtonSpriteName = _standardButton.name;
            KeyboardLabelButton.StandardButtonDisabledSpriteName = _standardButtonDisabled.name;
            KeyboardLabelButton.StandardButtonDownSpriteName = _standardButtonDown.name;

            KeyboardLabelButton.VowelButtonSpriteName = _vowelButton.name;
            KeyboardLabelButton.VowelButtonDisabledSpriteName = _vowelButtonDisabled.name;
            KeyboardLabelButton.VowelButtonDownSpriteName = _vowelButtonDown.name;

            KeyboardLabelButton.SolvingButtonSpriteName = _solveModeButton.name;
            KeyboardLabelButton.SolvingButtonDisabledSpriteName = _solveModeButtonDisabled.name;
            KeyboardLabelButton.SolvingButtonDownSpriteName = _solveModeButtonDown.name;

            // These names are static, so they apply to every label and sprite button, not just
            // this keyboard's.
            KeyboardSpriteButton.DeleteButtonSpriteName = _deleteButton.name;
            
            KeyboardSpriteButton.DeleteButtonBGName = _deleteButtonBG.name;
            KeyboardSpriteButton.DeleteButtonBGDisabledName = _deleteButtonBGDisabled.name;
            KeyboardSpriteButton.DeleteButtonBGPressedName = _deleteButtonBGPressed.name;

            //Calculate key size
            var uiRoot = FindObjectOfType<UIRoot>();
            // Screen width in UI units, rounded down.
            var screenWidth = Mathf.Floor(uiRoot.pixelSizeAdjustment * NGUITools.screenSize.x);
            var spacing = _keySpacing;
            var keyApothem = _keyHeight;

	        // Special keys count as wider than one column, so the widest row sets the column
	        // count.
	        var columns = NumOfKeysInLongestRowConsideringSpecialKeys();
            // Example: width 1024, 10 columns, spacing.x -3 gives (1024 + 30) / 10 = 105.4, capped
            // at 86.
            var keyWidth = Mathf.Floor(Mathf.Min((screenWidth - columns * spacing.x) / columns, _maxKeyWidth));

	        // Spreads the width that is left over between keys, keeping one key width spare. With
	        // the numbers above, (1024 - 86 - 860) / 10 = 7.8, floored to 7.
	        spacing.x = Mathf.Floor((screenWidth - keyWidth - keyWidth * columns)/columns);

			// Integer math. With 320 max height, an 80 high pass button, 4 rows and spacing.y -3:
			// 240 / 4 + 3 = 63, so keys become 63 high instead of 80.
			keyApothem = Mathf.Min(keyApothem, (_keyboardMaxHeight - _passButtonWidget.height) / model.NumOfRows - (int) spacing.y);

            // 63 + (-3) = 60 per row in the example.
            RowHeight = keyApothem + spacing.y;
            // 60 * 4 + 80 = 320 in the example.
            var totalHeight = RowHeight * model.NumOfRows + _passButtonWidget.height;

            // The UI root's origin is the screen centre, so the bottom edge is minus half the
            // height, for example -384 for a 768 unit screen.
            BottomEdge = NGUITools.screenSize.y*uiRoot.pixelSizeAdjustment/-2;
			// Centre of the top row: -384 + 320 - 31.5 = -95.5 in the example.
			var topEdge = BottomEdge + totalHeight - keyApothem/2f;

            if (!model.Spec.ShowNumeric)
            {
                // Without the numeric row, every table is placed one row height higher.
                topEdge += RowHeight;
            }

            //Collect the buttons
            var componentsInChildren = GetComponentsInChildren<GenericUiButton<char>>();
            Buttons = new Dictionary<char, GenericUiButton<char>>();

            //Update the button sizes
            var chars = KeyboardModel.QwertyLayout;

            // Width before resizing, used below to scale the tutorial highlighter.
            var originalWidth = componentsInChildren[0].Width;
            for (var i = 0; i < chars.Count(); i++)
            {
                var button = componentsInChildren[i];
                var c = chars[i];
                var width = keyWidth;

                // The space key and other special keys get their own width multipliers, and only
                // they respond to holds.
                if(KeyboardModel.SPECIAL_KEYS.Contains(c))
                {
	                if (c == ' ')
	                {
		                width *= KeyboardModel.RELATIVE_SCALE_OF_SPACE_BUTTON;
	                }
	                else
	                {
						width *= KeyboardModel.RELATIVE_SCALE_OF_SPECIAL_BUTTON;
	                }
                    
                    button.ButtonHoldHandler = HandleButtonHold;
                }
                
                button.DisabledColor = _disabledColor;
                button.Value = c;
                // Sizes are rounded up to whole units.
                button.Resize(Mathf.CeilToInt(width), Mathf.CeilToInt(keyApothem));
                button.ButtonClickHandler = HandleButtonPressed;

				var kButton = button as KeyboardLabelButton;
				if(kButton != null)
				{
                    // Removing the handler before adding it keeps repeated layouts from
                    // subscribing twice.
                    kButton.MagnifyChanged -= KeyboardButtonMagnifyHandler;
                    kButton.MagnifyChanged += KeyboardButtonMagnifyHandler;
				}
                // A repeated character in the layout would throw here.
                Buttons.Add(c, button);
            }

			// Sync up the tutorial highlighter art with the chosen keyboard dimensions:
			Vector2 scaleFactor = new Vector2 (keyWidth / originalWidth, (float)keyApothem / _keyHeight);
			_tutorialHighlighterContent.SetDimensions (
				(int)(_tutorialHighlighterContent.width * scaleFactor.x), 
				(int)(_tutorialHighlighterContent.height * scaleFactor.y));

            var boxCollider = _forgivingZone.GetComponent<BoxCollider>();
            // Example: 63 * 4 * 1.2 = 302.4 high, across the full screen width.
            var height = keyApothem * model.NumOfRows * _relativeForgivingHeight;

            boxCollider.size = new Vector3(screenWidth, height);
            // Moves the zone down by one enlarged key height, 75.6 in the example.
            boxCollider.center = new Vector3(0, -keyApothem * _relativeForgivingHeight, 0);

            //Set up the spacing
            var tables = GetComponentsInChildren<UITable>();

            // Tables are taken as rows from top to bottom; the i-th table goes i rows below
            // topEdge.
            for (var i = 0; i < tables.Length; i++)
            {
                var t = tables[i];

                //Adjust padding for the height
                t.padding = spacing / 2;

                var y = topEdge - (keyApothem + spacing.y) * i;
				t.transform.localPosition = new Vector3(-spacing.x / 2, y, t.transform.localPosition.z);
                t.Reposition();
            }

            // Extra buttons start at the bottom edge, where they sit when the special row is
            // hidden.
            UpdateExtraButtons(BottomEdge);

            gameObject.SetActive(oldActiveState);
        }

        internal void ResetButtonsMagnify()
        {
            // Safe to call before the first layout.
            if (Buttons.IsNullOrEmpty()) return;
            foreach (var b in Buttons)
            {
                var kButton = b.Value as KeyboardLabelButton;
                if (kButton != null)
                    kButton.ShowMagnify(false);
            }
        }

        internal GameObject GetButtonObject(char letter)
        {
            // Throws if the character has no button.
            return Buttons[letter].gameObject;
        }

        internal GameObject GetSolveButtonObject()
        {
            // Fetching the solve button also makes it visible.
            _solveButtonWidget.SafeActivate();
            return _solveButtonWidget.gameObject;
        }

	    private void UpdateExtraButtons(float bottomEdge)
	    {
            //Adjust the special buttons
		    _passButtonWidget.transform.SetLocalY(bottomEdge + _passButtonWidget.height/2f);
            _solveButtonWidget.transform.SetLocalY(bottomEdge + _solveButtonWidget.height/2f);
            _submitButtonWidget.transform.SetLocalY(bottomEdge + _submitButtonWidget.height / 2f);
		    _hintContainer.transform.SetLocalY(bottomEdge + _hintContainer.height/2f);
	    }

        private IEnumerator Co_SetPassConfirmationState(bool on)
        {
            // Runs on this object, so Show's StopAllCoroutines cancels a pending toggle.
            yield return new WaitForSeconds(PassConfirmationStateChangeDelay);
            PassConfirmationState = on;
        }

        private void EnableCharacter(char c, bool enable)
        {
            GenericUiButton<char> b;
            if (Buttons.TryGetValue(c, out b)) b.SetEnabled(enable);
        }

        private void Show(bool show, System.Action completionHandler = null)
        {
            // Stops pending intro and confirmation coroutines so they cannot fire after the show
            // state changes.
            StopAllCoroutines();

            // Repeated calls finish at once without replaying an animation.
            if (show == IsShowing)
            {
                completionHandler.SafeCall();
                return;
            }
            
            IsShowing = show;
            if (show)
            {
                gameObject.Activate();
                StartCoroutine(Co_PlayIntroWithDelay(completionHandler));
            }
            else if (!PassConfirmationState)
            {
                // The view is deactivated only after the outro ends, then the caller is notified.
                _anim.PlayOutro(() => { gameObject.Deactivate(); completionHandler.SafeCall(); });
            }
            else
            {
                // With the confirmation window open, the outro is skipped. The window is closed so
                // the next show starts on the keys.
                PassConfirmationState = false;
                gameObject.Deactivate();
                completionHandler.SafeCall();
            }
        }

        private IEnumerator Co_PlayIntroWithDelay(System.Action completionHandler)
        {
            yield return new WaitForSeconds(PlayIntroDelay);
            _anim.PlayIntro(() =>
                {
                    if(completionHandler != null)
                    {
                        completionHandler();
                    }
                });
        }

		private int NumOfKeysInLongestRowConsideringSpecialKeys()
		{
			int numKeys = 0;
			// Example: if special keys counted as 1.5, a row of 9 normal keys and 1 special key
			// weighs 10.5, which rounds up to 11 columns.
			numKeys = Mathf.Max(numKeys, NumOfKeysConsideringSpecialKeys(KeyboardModel.TOP_ROW));
			numKeys = Mathf.Max(numKeys, NumOfKeysConsideringSpecialKeys(KeyboardModel.MID_ROW));
			numKeys = Mathf.Max(numKeys, NumOfKeysConsideringSpecialKeys(KeyboardModel.BOT_ROW));

			return numKeys;
		}

		private int NumOfKeysConsideringSpecialKeys(IEnumerable<char> row)
		{
			var weightedKeyCount = 0f;

			foreach(var k in row)
			{
				if(KeyboardModel.SPECIAL_KEYS.Contains(k))
				{
					// Every special key, including space, is weighted with the special button
					// scale here, while the layout widens space by its own scale.
					weightedKeyCount += KeyboardModel.RELATIVE_SCALE_OF_SPECIAL_BUTTON;
				}
				else
				{
					++weightedKeyCount;
				}
			}

			return Mathf.CeilToInt(weightedKeyCount);
		}
    
        private void UnmagnifyKeyboard()
        {
            foreach (var k in Buttons.Values)
            {
                // Entries that are null are skipped.
                if (k == null) continue;

                var labelButton = k as KeyboardLabelButton;
                // Clears each label button's press and magnify state when returning from the
                // confirmation window.
                if(labelButton != null) labelButton.ForceDragOut();
            }
        }

        private void HandleButtonPressed(char letter)
        {
            if (ValidateInput())
            {
                ButtonPressed.InvokeIfNotNull(this, new KeyboardButtonPressedArgs(letter, true));
            }
        }

		private void HandleButtonHold(char letter)
		{
			// Holds only need the view to be showing; they ignore IsReadyForInput and the
			// cooldown.
			if (!IsShowing)
				return;
			
			ButtonHeld.InvokeIfNotNull(this, new KeyboardButtonPressedArgs(letter, true));
		}

        private bool ValidateInput()
        {
            // Presses are rejected while hidden, before the intro ends, or while a cooldown is
            // running.
            if (!IsShowing || !IsReadyForInput || ButtonTimer > 0)
            {
                return false;
            }
            
            if (ButtonCooldown > 0)
            {
                // The countdown runs on CoEx.Instance, so StopAllCoroutines here or deactivating
                // this view does not halt it.
                ButtonTimer = ButtonCooldown;
                CoEx.Instance.StartCoroutine(Co_DisableInput());
            }
            
            return true;
        }

        private IEnumerator Co_DisableInput()
        {
            while (ButtonTimer > 0)
            {
                // Counts down by frame time. A 0.3 second cooldown lasts about 18 frames at 60
                // frames per second.
                ButtonTimer -= Time.deltaTime;
                yield return null;
            }
        }

        public void OnSolveButtonPressed()
        {
            // '*' is the character sent for the solve button.
            HandleButtonPressed('*');
        }

        public void OnPassButtonPressed()
        {
            // The pass press goes through the same validation, so it starts a cooldown like any
            // key.
            if (ValidateInput())
                StartCoroutine(Co_SetPassConfirmationState(true));
        }

        void OnHintButtonPressed()
        {
			HintButtonPressed.InvokeIfNotNull(this);
        }

        void OnDisabledHintButtonPressed()
        {
            DisabledHintButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// The button passes its own character, which is ignored; '@' is always sent.
        /// </summary>
        public void OnSubmitButtonPressed(char letter)
        {
            HandleButtonPressed('@');
        }

        public void OnPassConfirmationNo()
        {
            StartCoroutine(Co_SetPassConfirmationState(false));
            // Clears any key left pressed or magnified from before the window opened.
            UnmagnifyKeyboard();
        }

        public void OnPassConfirmationYes()
        {
            // The window stays open; PassConfirmed handlers decide what happens next.
            this.WaitAndCallback(PassConfirmationStateChangeDelay, () => PassConfirmed.InvokeIfNotNull(this));
        }

        public override void OnBackButtonPressed()
        {
            StartCoroutine(Co_SetPassConfirmationState(false));
        }

        private void KeyboardButtonMagnifyHandler(object sender, KeyboardButtonMagnifyEventArgs args)
        {
            // Forwards each label button's magnify change with this view as the sender.
            ButtonMagnified.InvokeIfNotNull(this, args);
        } 
    }

    /// <summary>
    /// Every press and hold raised by the keyboard sets KeepLettersOnBoard to true.
    /// </summary>
    public class KeyboardButtonPressedArgs : EventArgs
    {
        public KeyboardButtonPressedArgs(char letter, bool keepLettersOnBoard = true)
        {
            Letter = letter;
            KeepLettersOnBoard = keepLettersOnBoard;
        }

        public char Letter { get; private set; }
        public bool KeepLettersOnBoard { get; private set; }
    }
}
