/*
 * A keyboard key built on a labeled button whose value is a character. Setting Value chooses the
 * label text and the vowel, consonant or special styling. A second "pressed" sprite and label
 * serve as a magnified pop-up above the key. While a finger drags, the static CurrentButton tracks
 * the key under it, and the pop-up shows while the key is pressed or dragged over. MagnifyChanged
 * fires only when the pop-up's visibility flips. On release the click goes to the hovered object,
 * and a short-lived flag stops this key from acting on a second click right after.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Keyboard
{
    /// <summary>
    /// Sent with MagnifyChanged and carries the key's character and whether its pop-up is now
    /// shown.
    /// </summary>
    public class KeyboardButtonMagnifyEventArgs : EventArgs
    {
        public KeyboardButtonMagnifyEventArgs(char letter, bool magnified)
        {
            Letter = letter;
            Magnified = magnified;
        }

        public char Letter { get; private set; }
        public bool Magnified { get; private set; }
    }

    [RequireComponent(typeof(UIEventTrigger), typeof(Collider))]
    public class KeyboardLabelButton : GenericLabeledButton<char>
    {
        #region Static
        /// <summary>
        /// Set when an enabled key is dragged over. Cleared when that key clicks, or when a release
        /// lands on no hovered object. KeyboardForgivingZone replays clicks on it.
        /// </summary>
        public static KeyboardLabelButton CurrentButton { get; set; }

        /// <summary>
        /// These sprite names are public and mutable static fields, so changing one affects every
        /// key styled after the change.
        /// </summary>
        public static string StandardButtonSpriteName = "btn_key";
        public static string StandardButtonDisabledSpriteName = "btn_key_disabled";
        public static string StandardButtonDownSpriteName = "btn_key_pressed";

        public static string VowelButtonSpriteName = "btn_vowel";
        public static string VowelButtonDisabledSpriteName = "btn_key_disabled";
        public static string VowelButtonDownSpriteName = "btn_vowel_pressed";

        public static string SolvingButtonSpriteName = "btn_vowel";
        public static string SolvingButtonDisabledSpriteName = "btn_key_disabled";
        public static string SolvingButtonDownSpriteName = "btn_vowel_pressed";
        #endregion

        /// <summary>
        /// Raised from ShowMagnify, and only when the visible state differs from WasMagnified.
        /// </summary>
        internal event EventHandler<KeyboardButtonMagnifyEventArgs> MagnifyChanged;

        [SerializeField]
        private UISprite _pressedSpriteBackground;

        [SerializeField]
        private UILabel _pressedSpriteLabel;

        /// <summary>
        /// Fraction of the key's width and height given to the pop-up label in Resize.
        /// </summary>
        [SerializeField]
        private float _pressedSpriteLabelSizeRelativeToBackground = .7f;

        /// <summary>
        /// Multiplied by the key height to give the pop-up's vertical offset in Resize.
        /// </summary>
        [SerializeField]
        private float _pressedSpriteHeightOffset = .7f;

        private UIEventTrigger EventTrigger { get; set; }

        /// <summary>
        /// True from a release that dispatched a click until the next fixed update. While it is
        /// set, OnClick does nothing.
        /// </summary>
        private bool _justClicked;
        
        /// <summary>
        /// Mirrors the last SetEnabled value. The drag and click handlers check it, so a disabled
        /// key ignores them.
        /// </summary>
        private bool IsEnabled { get; set; }        
        private bool WasMagnified { get; set; }      

        protected override void Awake()
        {
            base.Awake();
            EventTrigger = GetComponent<UIEventTrigger>();
            // The callback is bound by name, so OnRelease must keep that name.
            EventTrigger.onRelease.Add(new EventDelegate(this, "OnRelease"));
            // Hides the pop-up at start. WasMagnified starts false, so no MagnifyChanged event
            // fires here.
            InitPressedSprite();
        }

        public override char Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;
                // Letters get the vowel or consonant sprites, which also overwrite any sprites set
                // through IsSolving. Whichever of Value and IsSolving is set last decides the
                // look.
                if (char.IsLetter(base.Value))
                {
                    if (KeyboardModel.VOWELS.Contains(Value)) { SetVowel(); }
                    else { SetConsonant(); }
                }
                else
                {
                    // Only '/', '*' and ' ' get labels (DELETE, SOLVE, SPACE). Any other
                    // non-letter keeps its previous text and sprites.
                    SetOther(Value);
                }
            }
        }

        /// <summary>
        /// Write-only. It swaps all three button states plus both backgrounds between the solving
        /// and standard sprite names.
        /// </summary>
        public bool IsSolving
        {
            set
            {
                _button.normalSprite = value ? SolvingButtonSpriteName : StandardButtonSpriteName;
                _button.disabledSprite = value ? SolvingButtonDisabledSpriteName : StandardButtonDisabledSpriteName;
                _button.pressedSprite = value ? SolvingButtonDownSpriteName : StandardButtonDownSpriteName;
                _pressedSpriteBackground.spriteName = value ? SolvingButtonSpriteName : StandardButtonSpriteName;
                _background.spriteName = value ? SolvingButtonSpriteName : StandardButtonSpriteName;
            }
        }

        public override void SetEnabled(bool isEnabled)
        {
            // Stored before the pop-up is hidden, so a disabled key never keeps a magnified
            // pop-up.
            IsEnabled = isEnabled;
            ShowMagnify(false);
            base.SetEnabled(IsEnabled);
        }

        private void SetVowel()
        {
            // Example: Value 'e' shows "E". It gets the vowel sprites only if KeyboardModel.VOWELS
            // contains it.
            SetText(Value.ToString().ToUpper(), Vector3.one);

            _button.normalSprite = VowelButtonSpriteName;
            _button.disabledSprite = VowelButtonDisabledSpriteName;
            _button.pressedSprite = VowelButtonDownSpriteName;

            _pressedSpriteBackground.spriteName = VowelButtonSpriteName;
            _background.spriteName = VowelButtonSpriteName;
        }

        private void SetConsonant()
        {
            SetText(Value.ToString().ToUpper(), Vector3.one);

            _button.normalSprite = StandardButtonSpriteName;
            _button.disabledSprite = StandardButtonDisabledSpriteName;
            _button.pressedSprite = StandardButtonDownSpriteName;

            _pressedSpriteBackground.spriteName = StandardButtonSpriteName;
            _background.spriteName = StandardButtonSpriteName;
        }

        private void SetOther(char other)
        {
            if (other.Equals('/')) { SetText("DELETE", Vector3.one); }
            else if (other.Equals('*')) { SetText("SOLVE", Vector3.one); }
            else if (other.Equals(' ')) { SetText("SPACE", Vector3.one); }
        }

        public override void SetText(string text, Vector3 scale)
        {
            var localScale = scale;
            // A single-character label whose Letter reports IsWide always gets scale (1,1,1),
            // whatever scale was passed in. The pop-up label receives the same text and scale.
            if (text.Length == 1 && ((Letter)text[0]).IsWide()) { localScale = new Vector3(1, 1, 1); }
            base.SetText(text, localScale);
            _pressedSpriteLabel.text = text;
            _pressedSpriteLabel.transform.localScale = localScale;
        }

        public override void Resize(int w, int h)
        {
            base.Resize(w, h);
            _pressedSpriteBackground.SetDimensions(w, h);
            // Raises the pop-up by offset times height. Example: h = 100 with offset 0.7 puts it
            // at y = 70.
            _pressedSpriteBackground.transform.localPosition = Vector3.up * _pressedSpriteHeightOffset * h;
            // Example: w = 80, h = 100 and ratio 0.7 give a 56 by 70 label. The label is lifted to
            // the same y as the background, and its x and z stay unchanged.
            _pressedSpriteLabel.SetDimensions(Mathf.RoundToInt(w * _pressedSpriteLabelSizeRelativeToBackground), Mathf.RoundToInt(h * _pressedSpriteLabelSizeRelativeToBackground));
            _pressedSpriteLabel.transform.localPosition = new Vector3(_pressedSpriteLabel.transform.localPosition.x, h * _pressedSpriteHeightOffset, _pressedSpriteLabel.transform.localPosition.z);
        }

        private void InitPressedSprite()
        {
            ShowMagnify(false);
        }

        public void ShowMagnify(bool visible)
        {
            // Only a change of state raises the event, so repeated hide calls (as in SetEnabled
            // and OnDragOut) stay silent.
            if (visible != WasMagnified)
            {
                WasMagnified = visible;

                MagnifyChanged.InvokeIfNotNull(this, new KeyboardButtonMagnifyEventArgs(Value, visible));
            }
            // The sprite and label are toggled on every call, even when the state did not change.
            _pressedSpriteBackground.enabled = visible;
            _pressedSpriteLabel.enabled = visible;
        }

        protected override void OnPress(bool magnify)
        {
            // The pop-up follows the press state: shown while held, hidden on lift.
            ShowMagnify(magnify);
            base.OnPress(magnify);
        }

        protected override void OnDragOver()
        {
            if (IsEnabled)
            {
                // Records this key as the drag target, so a release over the forgiving zone can
                // still click it.
                CurrentButton = this;

                _button.SetState(UIButtonColor.State.Pressed, true);
                ShowMagnify(true);

                base.OnDragOver();
            }
        }

        protected override void OnDragOut()
        {
            if (IsEnabled)
            {
                _button.SetState(UIButtonColor.State.Normal, true);
                ShowMagnify(false);
                base.OnDragOut();
            }
        }

        internal void ForceDragOut()
        {
            // Runs the same enabled-only path as a real drag-out: normal state, pop-up hidden.
            OnDragOut();
        }

        protected override void OnRelease()
        {
            // The base release runs first, then the click is dispatched.
            base.OnRelease();
            
            if (UICamera.hoveredObject != null)
            {
                // The click goes to whatever UICamera reports as hovered, which may be a different
                // key or a forgiving zone.
                UICamera.hoveredObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                // Set after the synchronous SendMessage. A click reaching this key through
                // SendMessage still acts, but any further OnClick before the reset is ignored.
                _justClicked = true;
                // A coroutine cannot start on an inactive object, so the flag is cleared at once
                // rather than left set.
                if (isActiveAndEnabled) { StartCoroutine(Co_WaitAFrame()); }
                else { _justClicked = false; }
            }
            else
            {
                // Releasing over nothing drops the drag target, so a later forgiving-zone click
                // has no key to replay.
                CurrentButton = null;
            }
        }

        IEnumerator Co_WaitAFrame()
        {
            // Waits until the next fixed update instead of a rendered frame, then reopens the key
            // to clicks.
            yield return new WaitForFixedUpdate();
            _justClicked = false;
        }

        public override void OnClick()
        {
            if (_justClicked)
                return;

            if (IsEnabled)
            {
                _button.SetState(UIButtonColor.State.Normal, true);
                // Clears the drag target before the base click runs, so the same click cannot be
                // replayed through a forgiving zone.
                CurrentButton = null;
                base.OnClick();
            }
        }
    }
}
