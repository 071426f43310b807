/*
 * Shows the header for one selected vanity frame (name, description, progress bar, claim button)
 * above a scrollable table of section content, and an area where the controller places the player
 * avatar. It holds no state of its own beyond its serialized widgets; the controller pushes text
 * and progress in through setters and methods, and gets the hardware back press and claim button
 * click back as events. Init has to run before claim clicks can reach the controller, since that
 * is where the click delegate is registered.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class PlayerFramesView : View
    {
        #region Private Properties

        [SerializeField, Header("Header")]
        private UILabel _frameNameLabel = null;

        [SerializeField]
        private UILabel _description = null;

        [SerializeField]
        private UILabel _progressLabel = null;

        [SerializeField]
        private GameObject _progressBarParentObject = null;

        [SerializeField]
        private UIProgressBar _progressBar = null;

        [SerializeField]
        private GameObject _progressSpriteObject = null;

        [SerializeField]
        private GameObject _progressCompleteSpriteObject = null;

        [SerializeField]
        private UIButton _claimButton = null;

        [SerializeField, Header("Other Stuff")]
        private UITable _contentTable = null;

        [SerializeField]
        private Transform _playerTransform = null;

        [SerializeField]
        private Transform _scrollViewRoot = null;

        [SerializeField]
        private UIScrollView _scrollView = null;
        
        #endregion
        
        #region Events

        /// <summary>
        /// Raised from OnBackButtonPressed, which the view system calls for the hardware back
        /// button.
        /// </summary>
        internal event EventHandler BackButtonPressed;
        /// <summary>
        /// Raised only after Init has registered the claim button's click delegate.
        /// </summary>
        internal event EventHandler ClaimButtonPressed;

        #endregion

        #region Internal Properties

        internal Transform PlayerTransform
        {
            get { return _playerTransform; }
        }

        /// <summary>
        /// Parent that the controller instantiates section containers under, so they are laid out
        /// by the content table.
        /// </summary>
        internal Transform ContentTransform
        {
            get { return _contentTable.transform; }
        }

        internal string FrameName
        {
            set { _frameNameLabel.SafeSetText(value); }
        }

        internal string FrameDescription
        {
            set { _description.SafeSetText(value); }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The complete sprite depends only on the normalized value, while the normal sprite
        /// depends on validity. For example, at 0.6 the bar fills to 0.6, the complete sprite
        /// hides, and if the two strings are "3" and "5" the label reads "3/5".
        /// </summary>
        internal void SetProgress(VanityFrameProgress progress)
        {
            _progressBarParentObject.SafeActivate();

            _progressBar.value = progress.NormalizedProgress;

            _progressCompleteSpriteObject.SafeSetActive(progress.NormalizedProgress >= 1);
            _progressSpriteObject.SafeSetActive(progress.IsValid);

            _progressLabel.SafeSetTextOrDeactivate(string.Format("{0}/{1}",
                    progress.GetProgressString(),
                    progress.GetTargetString()));
        }

        internal void EnableClaimButton(bool enable)
        {
            _claimButton.SafeSetActive(enable);
        }

        /// <summary>
        /// Only hides the whole progress bar group; the claim button is set separately through
        /// EnableClaimButton.
        /// </summary>
        internal void SetProgressComplete()
        {
            _progressBarParentObject.SafeDeactivate();
        }

        /// <summary>
        /// The panel's depth becomes the base panel depth, and widgets are offset by a fixed base
        /// depth of 40.
        /// </summary>
        internal void Init(UIPanel basePanel)
        {
            BasePanelDepth = basePanel.depth;
            BaseDepth = 40;
            
            _claimButton.RegisterOnClickDelegateIfButtonNotNull(OnClaimButtonPressed);
        }

        internal void Reposition()
        {
            // NGUI's UITable applies repositionNow on its next update, not at once, so callers
            // wait until the end of the frame before relying on the new layout.
            _contentTable.repositionNow = true;
        }

        internal void ScrollReset()
        {
            _scrollView.ResetPosition();
        }

        internal void ScrollToTarget(Transform target)
        {
            // The scroll view root is passed as the frame of reference for computing the target's
            // vertical offset.
            _scrollView.VerticalScrollToTarget(target, _scrollViewRoot);
        }
        #endregion

        #region View
        
        /// <summary>
        /// Opts into hardware back handling, which reaches OnBackButtonPressed below.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnClaimButtonPressed()
        {
            ClaimButtonPressed.InvokeIfNotNull(this);
        }

        public override bool BlockInputWhileAnimating
        {
            // Input is ignored while the view animates in or out.
            get { return true; }
        }

        #endregion
    }
}
