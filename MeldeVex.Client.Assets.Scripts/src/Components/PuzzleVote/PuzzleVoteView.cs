/*
 * Shows a thumbs-up and a thumbs-down button, tints the chosen one and raises an event on each
 * press. Init hooks the click handlers and sets the colours, so it must run before presses are
 * reported. The CurrentActiveButton setter works as a toggle. Pressing the lit button again
 * restores its default colour and clears the choice. Pressing the other button moves the tint to
 * it. PuzzleVoteViewController listens to both events and keeps its own vote toggle in step with
 * the highlight.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

using EventHandler = System.EventHandler;
using EventArgs = System.EventArgs;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleVote
{
    public class PuzzleVoteView : View
    {
        #region Event Handlers
        internal event EventHandler VoteUpButtonPressed;
        internal event EventHandler VoteDownButtonPressed;
        #endregion

        #region Editor Fields
        [SerializeField]
        private Color _defaultColor;

        [SerializeField]
        private Color _voteUpColor;

        [SerializeField]
        private Color _voteDownColor;

        [SerializeField]
        private UIButton _voteUpButton;

        [SerializeField]
        private UIButton _voteDownButton;
        #endregion

        #region Fields
        private UIButton _currentActiveButton;
        #endregion

        #region Properties
        private UIButton CurrentActiveButton
        {
            set
            {
                // Pressing the button that is already lit clears the choice, so the view ends with
                // no button lit.
                if (value == _currentActiveButton)
                {
                    _currentActiveButton.defaultColor = _defaultColor;
                    _currentActiveButton = null;
                }
                else
                {
                    // Null on the first press, when there is no earlier highlight to reset.
                    if (_currentActiveButton != null)
                    {
                        _currentActiveButton.defaultColor = _defaultColor;
                    }
                    // Any button other than the up button gets the down colour.
                    value.defaultColor = value == _voteUpButton ? _voteUpColor : _voteDownColor;
                    _currentActiveButton = value;
                }     
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                // The hardware back button does nothing while this view is shown.
                return HardwareBackButtonSupport.Ignore;
            }
        }
        #endregion

        #region Methods
        internal void Init()
        {
            _voteUpButton.RegisterOnClickDelegate(OnVoteUpButtonPressed);
            _voteDownButton.RegisterOnClickDelegate(OnVoteDownButtonPressed);
            _voteUpButton.defaultColor = _defaultColor;
            _voteDownButton.defaultColor = _defaultColor;
            // The pressed tint matches each button's vote colour, so touch feedback already shows
            // the colour the button will keep.
            _voteUpButton.pressed = _voteUpColor;
            _voteDownButton.pressed = _voteDownColor;
        }

        private void OnVoteUpButtonPressed()
        {
            CurrentActiveButton = _voteUpButton;
            // The event fires on every press, including one that clears the choice, and only after
            // the highlight has changed.
            VoteUpButtonPressed.InvokeIfNotNull(this);
        }

        private void OnVoteDownButtonPressed()
        {
            CurrentActiveButton = _voteDownButton;
            VoteDownButtonPressed.InvokeIfNotNull(this);
        }
        #endregion
    }
}
