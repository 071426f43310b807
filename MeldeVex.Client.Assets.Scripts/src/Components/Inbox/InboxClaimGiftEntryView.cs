/*
 * Holds the inspector-wired widgets for one claim-gift inbox entry and turns clicks on the claim
 * button into a ClaimButtonPressed event, with the view as sender. Its controller writes the gift
 * text and the claim button's enabled state through write-only properties. It also reads the
 * containers where the loading wheel and the sender profile are spawned, and takes the button's
 * world position as the gift's spawn point. The hardware back button response is Ignore for this
 * view.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Social;
using TorneVik.Common;
using ButtonExtensions = MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions.ButtonExtensions;
using GameObjectExtensions = MeldeVex.Client.Assets.Scripts.Extensions.GameObjectExtensions;
using ObjectExtensions = MeldeVex.Client.Assets.Scripts.Extensions.ObjectExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;


using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    public class InboxClaimGiftEntryView : View
    {

        #region Public_Methods

        internal event EventHandler ClaimButtonPressed;

        #endregion

        #region Inspector_Properties

        [SerializeField]
        private Transform _loadingWheelContainer;

        [SerializeField]
        private Transform _playerProfileSpawnContainer;

        [SerializeField]
        private UILabel _giftInfoLabel;

        [SerializeField]
        private UITexture _giftIconTexture;

        [SerializeField]
        private UIButton _claimButton;
        #endregion

        #region Public_Properties

        internal Transform LoadingWheelContainer
        {
            get { return _loadingWheelContainer; }
        }

        internal bool ClaimButtonIsEnabled
        {
            // Write-only; the controller sets it to false after a successful claim.
            set { _claimButton.SafeIsEnabled(value); }
        }

        internal Transform PlayerProfileSpawnContainer
        {
            get { return _playerProfileSpawnContainer; }
        }

        internal Vector3 GiftSpawnPosition
        {
            // World position of the claim button, read when a claim succeeds to mark where the
            // gift appears.
            get { return _claimButton.transform.position; }
        }

        internal string GiftInfoText
        {
            set { _giftInfoLabel.SafeSetText(value); }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        #endregion

        #region Lifecycle
		
		protected override void OnAwake()
		{
		    // Wired once in OnAwake, so clicks reach OnClaimButtonPressed for the life of the
		    // view.
		    _claimButton.RegisterOnClickDelegateIfButtonNotNull(OnClaimButtonPressed);
		}
		
		#endregion

        #region Private_Methods
		private void OnClaimButtonPressed()
		{
            ClaimButtonPressed.InvokeIfNotNull(this);
		}
        #endregion
    }
}
