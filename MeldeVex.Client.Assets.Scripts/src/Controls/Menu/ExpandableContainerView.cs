/*
 * Presents a collapsible container with a header label, an optional header button and a toggle
 * button, driven through write-only setters. Each setter switches GameObjects on or off through
 * the Safe helper extensions. Button clicks are forwarded as events wired on Awake. Layout changes
 * mark the NGUI table for repositioning and let the envelope refit at the end of the frame. Intro
 * and outro animations fall back to calling the callback directly when no animation collection is
 * assigned.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Extensions;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Controls.Menu
{
    public class ExpandableContainerView : View
    {
        [SerializeField]
        private UILabel _headerLabel;
        [SerializeField]
        private UILabel _headerCenteredLabel;
        [SerializeField]
        private GameObject _headerButtonRoot;
        [SerializeField]
        private UIButton _headerButton;
        [SerializeField]
        private UILabel _headerButtonLabel;
        [SerializeField]
        private Transform _containerTopPointTransform;
        [SerializeField]
        private UITable _layoutTable;
        [SerializeField]
        private Transform _contentRoot;
        
        [SerializeField]
        private GameObject _toggleButtonOffRoot;
        [SerializeField]
        private GameObject _toggleButtonRoot;
        [SerializeField]
        private UIButton _toggleButton;
        [SerializeField]
        private GameObject _expandedRoot;
        [SerializeField]
        private GameObject _collapsedRoot;
        [SerializeField]
        private UILabel _toggleButtonCollapsedLabel;
        [SerializeField]
        private UILabel _toggleButtonExpandedLabel;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        [SerializeField]
        private EnvelopContent _envelopContent;

        /// <summary>
        /// Hidden removes the button, Disabled keeps it visible but not clickable, and Available
        /// shows it enabled.
        /// </summary>
        public enum ButtonState
        {
            Hidden,
            Disabled,
            Available
        }

        #region View Overrides
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get 
            { 
                return HardwareBackButtonSupport.Ignore; 
            }
        }
        #endregion

        #region API Properties
        internal Transform ContainterTopPointTransform
        {
            get { return this._containerTopPointTransform; }
        }

        /// <summary>
        /// Writes the text to both labels, and HeaderTextPositionCentered decides which of them is
        /// shown.
        /// </summary>
        internal string HeaderText
        {
            set 
            {
                this._headerLabel.SafeSetTextOrDeactivate(value);
                this._headerCenteredLabel.SafeSetTextOrDeactivate(value);
            }
        }

        /// <summary>
        /// Only one of the two header labels stays active: the centred one when true, the left one
        /// when false.
        /// </summary>
        internal bool HeaderTextPositionCentered
        {
            set
            {
                this._headerLabel.SafeSetActive(!value);
                this._headerCenteredLabel.SafeSetActive(value);
            }
        }

        internal ButtonState HeaderButtonState
        {
            set
            {
                // The root stays active for Disabled, so a disabled button is still shown.
                this._headerButtonRoot.SafeSetActive(value.EqualsAny(ButtonState.Available, ButtonState.Disabled));
                this._headerButton.SafeIsEnabled(value != ButtonState.Disabled);
            }
        }

        internal void SetToggleButtonText(string collapsedText, string expandedText)
        {
            this._toggleButtonCollapsedLabel.SafeSetText(collapsedText);
            this._toggleButtonExpandedLabel.SafeSetText(expandedText);
        }

        internal string HeaderButtonText
        {
            set 
            { 
                this._headerButtonLabel.SafeSetTextOrDeactivate(value); 
            }
        }

        internal ButtonState ToggleButtonState
        {
            set
            {
                bool available = value.EqualsAny(ButtonState.Available, ButtonState.Disabled);

                // Compared before the roots change, so a resize happens only when the toggle root
                // actually switches visibility. Going from Available to Disabled keeps it active
                // and skips the resize, while Hidden switches it off and triggers one.
                bool resize = this._toggleButtonRoot != null && this._toggleButtonRoot.activeSelf != available;

                this._toggleButtonRoot.SafeSetActive(available);
                // The off root is shown exactly when the toggle root is hidden.
                this._toggleButtonOffRoot.SafeSetActive(!available);
                this._toggleButton.SafeIsEnabled(value != ButtonState.Disabled);

                if(resize)
                {
                    this.ResizeContainers();
                }
            }
        }

        /// <summary>
        /// Swaps the expanded and collapsed roots but doesn't relayout the table itself.
        /// </summary>
        internal bool Expanded
        {
            set
            {
                this._expandedRoot.SafeSetActive(value);
                this._collapsedRoot.SafeSetActive(!value);
                
            }
        }

        internal Transform ContentRoot
        {
            get { return this._contentRoot; }
        }

        #endregion

        #region Event Handlers

        internal event EventHandler HeaderButtonPressed;
        internal event EventHandler ToggleButtonPressed;

        #endregion

        #region MonoBehaviour Overrides
        /// <summary>
        /// Clicks are wired once here and forwarded through the events, so listeners can come and
        /// go without touching the buttons.
        /// </summary>
        protected override void OnAwake()
        {
            this._toggleButton.RegisterOnClickDelegateIfButtonNotNull(this.OnToggleButtonPressed);
            this._headerButton.RegisterOnClickDelegateIfButtonNotNull(this.OnHeaderButtonPressed);
        }

        #endregion

        /// <summary>
        /// Flags the table to relayout and, when an envelope is assigned, has it refit at the end
        /// of the frame.
        /// </summary>
        internal void ResizeContainers()
        {
            this._layoutTable.repositionNow = true;
            if (this._envelopContent != null)
            {
                this._envelopContent.ExecuteAtEndOfFrame();
            }
        }

        private void OnToggleButtonPressed()
        {
            this.ToggleButtonPressed.InvokeIfNotNull(this);
        }

        private void OnHeaderButtonPressed()
        {
            this.HeaderButtonPressed.InvokeIfNotNull(this);
        }

        #region Animations

        /// <summary>
        /// Without an animation collection the callback is invoked at once, so callers waiting on
        /// it still continue.
        /// </summary>
        public override void PlayIntroAnimations(Action onComplete)
        {
            if(_animaticCollection != null)
            {
                _animaticCollection.PlayIntros(onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        /// <summary>
        /// Same immediate fallback as the intro.
        /// </summary>
        public override void PlayOutroAnimations(Action onComplete)
        {
            if(_animaticCollection != null)
            {
                _animaticCollection.PlayOutros(onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        #endregion
    }
}
