/*
 * Drives one gift entry in the inbox. Init stores the gift, shows a loading wheel and asks the
 * profile service for the sender; when the profile arrives, the sender card and gift text are
 * filled in and the wheel is hidden. Pressing claim opens the gift through the gifting service
 * behind an activity indicator. On success it raises GiftClaimed with the gift, the server
 * response and the claim button's position, then disables the button. Init must be called before
 * the view loads, since ViewDidLoad asserts that Gift is set.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.Social;
using TorneVik.Common;
using ButtonExtensions = MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions.ButtonExtensions;
using GameObjectExtensions = MeldeVex.Client.Assets.Scripts.Extensions.GameObjectExtensions;
using ObjectExtensions = MeldeVex.Client.Assets.Scripts.Extensions.ObjectExtensions;
using MeldeVex.Client.Assets.Scripts.Components.LoadingAnimation;

using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    public class InboxClaimGiftEntryViewController : ViewController
    {
        #region Public_Methods

        /// <summary>
        /// Raised only when OpenGift returns a response and no error.
        /// </summary>
        internal event EventHandler<ClaimedGiftResponseEventArgs> GiftClaimed;

        public InboxClaimGiftEntryViewController()
        {
        }

        #endregion

        #region Public_Properties
        private PlayerViewController PlayerVC { get; set; }
        public SocialGiftDto Gift { get; set; }

        private LoadingAnimationViewController LoadingAnimationVC { get; set; }

        #endregion

        public void Init(SocialGiftDto gift)
        {
            Gift = gift;

            // Deferred until the view is loaded, because LoadingAnimationVC is only created in
            // ViewDidLoad.
            ExecuteWhenLoaded(() =>
            {
                LoadingAnimationVC.SetViewIsVisible(true);
            });

            Singleton<PlayerProfileService>.Instance.GetPlayerProfile(gift.SenderUserId, (response, error) =>
            {
                // The profile arrives asynchronously, so the view may already be gone. An error or
                // an empty response leaves the wheel showing and the gift text unset.
                if (error == null && response != null && !this.GetView<InboxClaimGiftEntryView>().IsInvalidOrDestroyed())
                {
                    SetPlayer(response.Player);
                }
            });

        }

        protected override void ViewDidLoad()
        {
            WoFDebug.Assert(Gift != null, "Somehow creating a ClaimGiftEntry without a gift description!");

            var view = this.GetView<InboxClaimGiftEntryView>();

            // Child controllers are created here rather than in Init because they need the view's
            // spawn containers.
            PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerProfileSpawnContainer);
            PlayerVC.OpenContext = PlayerProfileInfo.OpenContext.Inbox;
            LoadingAnimationVC = this.InstantiateChildUiViewController<LoadingAnimationViewController>(view.LoadingWheelContainer);
        }

        private void SetPlayer(BasePlayer player)
        {
            ExecuteWhenLoaded(() =>
            {
                var view = this.GetView<InboxClaimGiftEntryView>();

                // Init is passed the Inbox context, which matches the context set in
                // ViewDidLoad.
                PlayerVC.Init(player, true, null, false, PlayerProfileInfo.OpenContext.Inbox);
                // The sender's display name is truncated before it is placed in the sentence.
                view.GiftInfoText = string.Format("{0} sent you a gift!", player.TruncatedDisplayName());

                LoadingAnimationVC.SetViewIsVisible(false);
            });
        }

        #region Lifecycle

        protected override void ViewDidAppear()
        {
            var claimGiftView = this.GetView<InboxClaimGiftEntryView>();
            claimGiftView.ClaimButtonPressed += ClaimButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var claimGiftView = this.GetView<InboxClaimGiftEntryView>();
            claimGiftView.ClaimButtonPressed -= ClaimButtonPressedHandler;
        }

        #endregion


        #region Private_Methods

        #endregion

        #region Event_Handling

        private void ClaimButtonPressedHandler(object sender, EventArgs args)
        {
            // The view is captured now, and its button position is read later when the response
            // arrives.
            var view = this.GetView<InboxClaimGiftEntryView>();

            Singleton<UIService>.Instance.ShowActivityIndicator("Claim Gift", true);

            Singleton<GiftingService>.Instance.OpenGift(Gift.Id, (response,error) =>
            {
                // The indicator is hidden on every outcome, before branching.
                Singleton<UIService>.Instance.HideActivityIndicator();

                // An error is shown to the user and the button stays enabled, so the claim can be
                // pressed again. If both error and response are null, nothing further happens.
                if (error != null)
                {
                    Singleton<AlertService>.Instance.AlertUser(error);
                } 
                else if (response != null)
                {
                    GiftClaimed.InvokeIfNotNull(this, new ClaimedGiftResponseEventArgs(Gift, response, view.GiftSpawnPosition));
                    // Disabling the button after raising the event stops this entry from claiming
                    // the same gift a second time.
                    view.ClaimButtonIsEnabled = false;
                }
            });
        }

        #endregion
        }
}
