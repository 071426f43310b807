/*
 * Drives one board tile's visuals and touch input: the letter shown and its text scaling, the
 * green, white or blue backing, the hover highlight, the easy-letter badge and the touchable or
 * blocked fades. The letter, visibility and colour setters feed into each other, so a visible
 * letter hides the blue layer and clearing the letter hides the text. Awake resets the letter,
 * colour, hover and blue layer to an empty green tile and records the text scale used later for
 * wide letters. Drag and press callbacks only reach OnDragging and OnPressed while CanTouch holds.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Fader;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Board
{
    public class BoardTile : MonoBehaviour, IComparable
    {
        [SerializeField]
        GameObject _greenTile;

        [SerializeField]
        GameObject _whiteTile;

        [SerializeField]
        TextMesh _text;

        [SerializeField]
        SingleAnimation _revealLetterAnimation;

        [SerializeField]
        GameObject _blueTile;

        [SerializeField]
        GameObject _hoverRoot;

        [SerializeField]
        FaderBase _touchableFader;

        [SerializeField]
        FaderBase _blockedFader;

        [SerializeField]
        GameObject _easyLetterBadge;

        [SerializeField]
        UnityEvent _onSelected;

        Letter _letter;

        bool _hovered = false;
        InteractionState _touchInteractionState = InteractionState.None;

        bool _isLetterVisible;

        /// <summary>
        /// Invoked with true or false as a drag enters or leaves the tile, and only while CanTouch
        /// is true.
        /// </summary>
        internal Action<bool> OnDragging { get; set; }
        /// <summary>
        /// Invoked with the press state from OnPress, and only while CanTouch is true.
        /// </summary>
        internal Action<bool> OnPressed { get; set; }

        // save the scale of the text mesh to prevent the awake from messing up the scale at runtime and thus causing all letters to be rendered too narrow
        Vector3 TextScale { get; set; }

        public string Text
        {
            get
            {
                return _text.text;
            }
        }

        public Letter Letter
        {
            get
            {
                return _letter;
            }
            set
            {
                _letter = value;
                // Letter.None takes the else branch, which blanks and hides the text and leaves
                // the text scale untouched.
                if (_letter != Letter.None)
                {
                    _text.text = _letter.ToChar().ToString().ToUpper();
                    // for "wide" letters, the TextMesh doesn't appropriately size itself, so we have to manually make the whole text mesh element smaller
                    if (_letter.IsWide())
                    {
                        // Only the x axis shrinks, by UISettings.WideLetterScale applied to the
                        // scale saved in Init, while height and depth keep TextScale.
                        _text.gameObject.transform.localScale = new Vector3(TextScale.x * UISettings.WideLetterScale, TextScale.y, TextScale.z);
                    }
                    else
                    {
                        // Resetting to TextScale undoes any earlier wide-letter shrink when the
                        // tile is reused for a narrow letter.
                        _text.gameObject.transform.localScale = TextScale;
                    }
                }
                else
                {
                    _text.text = string.Empty;
                    this.IsLetterVisible = false;
                }
            }
        }

        public bool IsHovered
        {
            get
            {
                return _hovered;
            }
            set
            {
                _hovered = value;
                _hoverRoot.SafeSetActive(value);
            }
        }

        public enum InteractionState
        {
            None,
            Touchable,
            Blocked,
        }

        public InteractionState TouchInteractionState
        {
            get
            {
                return _touchInteractionState;
            }

            set
            {
                _touchInteractionState = value;
                // A tile that stops being touchable drops its hover highlight so it does not stay
                // lit.
                if (!CanTouch && IsHovered)
                {
                    IsHovered = false;
                }
                // At most one fader targets on: Touchable lights the touchable fader, Blocked
                // lights the blocked one, and None turns both off.
                _touchableFader.TargetBool = _touchInteractionState == InteractionState.Touchable;
                _blockedFader.TargetBool = _touchInteractionState == InteractionState.Blocked;
            }
        }

        public bool CanTouch
        {
            get
            {
                // A tile whose letter is already shown cannot be touched, even in the Touchable
                // state.
                return TouchInteractionState == InteractionState.Touchable && !IsLetterVisible;
            }
            set 
            {
                if (!CanTouch && IsHovered)
                {
                    IsHovered = false;
                }
            }
        }

        public bool IsLetterVisible
        {
            get
            {
                return _isLetterVisible;
            }
            set
            {
                _isLetterVisible = value;
                // Visibility toggles only the text renderer, so the text string itself is kept.
                _text.GetComponent<Renderer>().enabled = _isLetterVisible;
                if (value)
                {
                    // A revealed letter removes the blue layer, and IsBlue also refuses to show
                    // while the letter is visible.
                    this.IsBlue = false;
                }
            }
        }

        public bool IsTileWhite
        {
            set
            {
                _whiteTile.SetActive(value);
                _greenTile.SetActive(!value);
            }
        }

        public bool IsBlue
        {
            set
            {
                // Setting true on a tile with a revealed letter still keeps the blue tile off.
                _blueTile.SafeSetActive(value && !IsLetterVisible);
            }
        }

        public bool IsEasyLetter
        {
            set
            {
                _easyLetterBadge.SafeSetActive(value);
            }
        }

        public int CompareTo(object tileObject)
        {
            // A null or non-tile argument returns 1, ranking this tile after it.
            if (tileObject == null || tileObject as BoardTile == null)
            {
                return 1;
            }
            BoardTile tile = tileObject as BoardTile;
            Vector3 thisPos = this.transform.position;
            Vector3 tilePos = tile.transform.position;
            // The comparison runs from the argument to this tile, so sorting gives descending x,
            // then descending y for tiles in the same column. Example: this tile at x 1 and the
            // other at x 2 returns 1, so the x 2 tile comes first.
            if (Mathf.Approximately(tilePos.x, thisPos.x))
            {
                return tilePos.y.CompareTo(thisPos.y);
            }
            return tilePos.x.CompareTo(thisPos.x);
        }

        public void SetBoardTileText(string text)
        {
            _text.text = text;
        }

        /**
         * Plays the reveal animation of the tile, calling onComplete when it finishes.
         */
        public void PlayRevealLetterAnim(Action onComplete = null)
        {
            _revealLetterAnimation.Play(onComplete);
        }

        public void PlaySelectedEffect()
        {
            _onSelected.Invoke();
        }

        public void SetTileWhite(char c)
        {
            // Letters are cast straight to the Letter enum by their char value, while any other
            // character, such as a digit, is shown as raw text instead.
            if (Char.IsLetter(c))
            {
                Letter = (Letter)c;
            } else {
                Letter = Letter.None;
                // This must follow Letter = None, because clearing the letter also empties the
                // text.
                SetBoardTileText(c.ToString());
            }

            // This comes after the text is set, so the non-letter branch, which hid the text, is
            // made visible again.
            this.IsLetterVisible = true;
            this.IsTileWhite = true;
        }

        public void SetTileGreen()
        {
            Letter = Letter.None;
            this.IsLetterVisible = false;
            this.IsTileWhite = false;
        }

        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            // Letter.None leaves the text scale alone, so reading TextScale last still records the
            // unmodified scale.
            Letter = Letter.None;
            IsTileWhite = false;
            IsLetterVisible = false;
            IsHovered = false;
            IsBlue = false;
            TextScale = _text.transform.localScale;
        }

        private void NotifyDragging(bool dragging)
        {
            // Dragging over a tile that cannot be touched neither notifies listeners nor changes
            // its hover.
            if (CanTouch)
            {
                OnDragging.SafeCall(dragging);
                // Hover follows the drag: true on start or over, false on out or end.
                IsHovered = dragging;
            }
        }

        private void OnPress(bool pressed)
        {
            if (CanTouch)
            {
                OnPressed.SafeCall(pressed);
            }
        }

        private void OnDragStart()
        {
            this.NotifyDragging(true);
        }

        private void OnDragOver()
        {
            this.NotifyDragging(true);
        }

        private void OnDragOut()
        {
            this.NotifyDragging(false);
        }

        private void OnDragEnd()
        {
            this.NotifyDragging(false);
        }
    }
}
