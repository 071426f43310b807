using System;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.LoadingAnimation;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.Social;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    public class GiftRequestResponseEventArgs : EventArgs
    {
        #region Properties
        public SocialGiftDto GiftRequest { get; private set; }
        public bool IsAccepted { get; private set; }
        #endregion

        #region Constructors
        public GiftRequestResponseEventArgs(SocialGiftDto giftRequest, bool isAccepted)
        {
            GiftRequest = giftRequest;
            IsAccepted = isAccepted;
        }
        #endregion
    }


    /// <summary>
    /// Controller for one gift request row. It reports send or decline through
    /// PlayerRespondedToGiftRequest.
    /// </summary>
    public class InboxGiftRequestEntryViewController : ViewController
    {
        #region Events
        public event EventHandler<GiftRequestResponseEventArgs> PlayerRespondedToGiftRequest;
        #endregion

        #region Properties
        public SocialGiftDto GiftRequest { get; private set; }
        private PlayerViewController PlayerVC { get; set; }
        private LoadingAnimationViewController LoadingAnimationVC { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Init must run before the view loads, because ViewDidLoad asserts that GiftRequest is
        /// set.
        /// </summary>
        public void Init(SocialGiftDto giftRequest)
        {
            GiftRequest = giftRequest;
            
            ExecuteWhenLoaded(() =>
            {
                LoadingAnimationVC.SetViewIsVisible(true, true);
            });

            Singleton<PlayerProfileService>.Instance.GetPlayerProfile(giftRequest.SenderUserId, (response, error) =>
            {
                // The row may have been destroyed while the profile request was pending, so a late
                // reply is dropped.
                if (error != null || response == null || GetView().IsInvalidOrDestroyed())
                {
                    return;
                }

                SetPlayer(response.Player);
            }, true);          
        }
        #endregion

        #region View Lifecycle
        protected override void ViewDidLoad()
        {
            WoFDebug.Assert(GiftRequest != null, "Somehow creating a GiftRequestEntry without a gift request!");
            InboxGiftRequestEntryView view = GetView();
            
            // The player controller is created at load with no data. SetPlayer fills it in later.
            PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerProfileSpawnContainer);
            PlayerVC.OpenContext = PlayerProfileInfo.OpenContext.Inbox;

            LoadingAnimationVC = this.InstantiateChildUiViewController<LoadingAnimationViewController>(view.LoadingWheelContainer);
        }

        private void SetPlayer(BasePlayer player)
        {
            ExecuteWhenLoaded(() =>
            {
                InboxGiftRequestEntryView view = GetView();
                // Init is passed the Inbox context, which matches the context set at
                // load.
                PlayerVC.Init(player, true, null, false, PlayerProfileInfo.OpenContext.Inbox);
                view.PlayerName = player.TruncatedDisplayName();
                // Content is revealed only after the wheel finishes hiding, so the two never
                // overlap.
                LoadingAnimationVC.SetViewIsVisible(false, true, () => view.ToggleContent(true));
            });
        }
        
        protected override void ViewDidAppear()
        {
            InboxGiftRequestEntryView view = GetView();
            view.RejectButtonPressed += RejectButtonPressedHandler;
            view.GiftButtonPressed += GiftButtonPressedHandler;
        }

        /// <summary>
        /// Unsubscribing here matches the subscribe in ViewDidAppear and keeps handlers from piling
        /// up.
        /// </summary>
        protected override void ViewWillDisappear()
        {
            InboxGiftRequestEntryView view = GetView();
            view.RejectButtonPressed -= RejectButtonPressedHandler;
            view.GiftButtonPressed -= GiftButtonPressedHandler;
        }
        #endregion
        #region Button Callbacks
        private void RejectButtonPressedHandler(object sender, EventArgs e)
        {
			Singleton<UIService>.Instance.ShowActivityIndicator("Removing request");
            Singleton<GiftingService>.Instance.DeclineGiftRequest(GiftRequest, error =>
            {
                Singleton<UIService>.Instance.HideActivityIndicator();
                
                // Error occurs, so error that out
                if (error != null)
	            {
                    Singleton<AlertService>.Instance.AlertUser(error, null, 0, 0, AlertCategory.Error);
		            return;
	            }

                // Decline has occured successfully, so fire the message 
                PlayerRespondedToGiftRequest.InvokeIfNotNull(this, new GiftRequestResponseEventArgs(GiftRequest, false));
            });
        }

        private void GiftButtonPressedHandler(object sender, EventArgs e)
        {
			Singleton<UIService>.Instance.ShowActivityIndicator("Sending a gift");
            // The gift goes to the requester's user id. The event reports it as accepted only when
            // no error comes back.
            Singleton<GiftingService>.Instance.SendGift(GiftRequest.SenderUserId, error =>
            {
                Singleton<UIService>.Instance.HideActivityIndicator();

				if ( error != null )
				{
                	Singleton<AlertService>.Instance.AlertUser(error, null, 0, 0, AlertCategory.Error);
                    return;
				}

                PlayerRespondedToGiftRequest.InvokeIfNotNull(this, new GiftRequestResponseEventArgs(GiftRequest, true));
            });
        }

        #endregion
        #region Private Methods
        private InboxGiftRequestEntryView GetView()
        {
            return GetView<InboxGiftRequestEntryView>();
        }
        #endregion
    }
}
