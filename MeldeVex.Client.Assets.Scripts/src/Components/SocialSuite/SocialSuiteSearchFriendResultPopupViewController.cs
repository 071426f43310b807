/*
 * Controls the friend-search result popup. The search popup configures it through Init with the
 * outcome, a close callback and the found player. Init stores the player at once and defers label
 * setup until the view has loaded, and ViewDidLoad uses the stored player to build a child
 * PlayerViewController. Closing reports false to the callback, while Add Friend sends an invite
 * and reports whether it succeeded, which lets the caller decide whether to dismiss its own popup
 * too. While visible, the controller also relays equipped vanity frame changes to the child player
 * view.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
    using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
    using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
    using MeldeVex.Client.Assets.Scripts.Services.Rewards;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common;
    using MeldeVex.Common.Enums;
    using MeldeVex.Common.Models.Game;
    using MeldeVex.Common.Models.Social;
    using TorneVik.Common;
    using TorneVik.Client.Services;

    public class SocialSuiteSearchFriendResultPopupViewController : ViewController, IDomainEventHandler, IDomainEventHandler<EquippedVanityItemsEvent>
    {
        /// <summary>
        /// Assigned inside Init's deferred action, so it stays unset until the view has loaded.
        /// </summary>
        private Action<bool> ViewDismissed { get; set; }
        private Player NewFriendPlayer { get; set; }
        private PlayerViewController PlayerVC { get; set; }

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Hidden(), false);
        }

        internal void Init(bool isSuccess, Action<bool> onCloseCallback, Player newFriendPlayer = null)
        {
            // Stored before the deferred block, so ViewDidLoad can read it if loading happens
            // after Init returns.
            NewFriendPlayer = newFriendPlayer;

            ExecuteWhenLoaded(() =>
            {
                ViewDismissed = onCloseCallback;

                SocialSuiteSearchFriendResultPopupView view = GetView<SocialSuiteSearchFriendResultPopupView>();
                view.IsSuccessPopup = isSuccess;

                if (isSuccess)
                {
                    // A success result must come with a player; the search popup passes null only
                    // on failure.
                    WoFDebug.Assert(newFriendPlayer != null, "Player is not defined");
                    view.UserName = newFriendPlayer.TruncatedDisplayName();
                    view.UserId = "ID: {0}".FormatText(newFriendPlayer.UserId.ToString());
                }
                else
                {
                    view.WarningMessageLabel = "You must enter a valid code to search for another player";
                }
            });
        }

        protected override void ViewDidLoad()
        {
            // Failed searches carry no player, so no player view is created for them.
            if (NewFriendPlayer != null)
            {
                SocialSuiteSearchFriendResultPopupView view = GetView<SocialSuiteSearchFriendResultPopupView>();

                // Reuses the existing child controller if ViewDidLoad runs again.
                if (PlayerVC == null)
                {
                    PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerViewContainer);
                }

                PlayerVC.Init(NewFriendPlayer, true, null, false, PlayerProfileInfo.OpenContext.FriendSearch);
                PlayerVC.AllowChat = true;
            }
        }

        protected override void ViewDidAppear()
        {
            // Subscribed only while visible, paired with the unsubscribe in ViewWillDisappear.
            DomainEvents.RegisterDomainEventHandler<EquippedVanityItemsEvent>(this);
            RegisterEvents();
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler<EquippedVanityItemsEvent>(this);
            UnregisterEvents();
        }

        #region Core

        private void RegisterEvents()
        {
            SocialSuiteSearchFriendResultPopupView socialSuiteSearchFriendResultPopupView = GetView<SocialSuiteSearchFriendResultPopupView>();
            WoFDebug.Assert(socialSuiteSearchFriendResultPopupView != null, "SocialSuiteSearchFriendResult RegisterEvents is being called when the view doesn't exist");
            socialSuiteSearchFriendResultPopupView.BackButtonPressed += CancelledHandler;
            socialSuiteSearchFriendResultPopupView.GotItButtonPressed += CancelledHandler;
            socialSuiteSearchFriendResultPopupView.AddFriendButtonPressed += AddFriendHandler;
        }

        private void UnregisterEvents()
        {
            SocialSuiteSearchFriendResultPopupView socialSuiteSearchFriendResultPopupView = GetView<SocialSuiteSearchFriendResultPopupView>();
            socialSuiteSearchFriendResultPopupView.BackButtonPressed -= CancelledHandler;
            socialSuiteSearchFriendResultPopupView.GotItButtonPressed -= CancelledHandler;
            socialSuiteSearchFriendResultPopupView.AddFriendButtonPressed -= AddFriendHandler;
        }

        #endregion

        #region Domain Event Handlers

        /// <summary>
        /// Updates the frame only when a player view exists, which means only after a successful
        /// search.
        /// </summary>
        public void Handle(EquippedVanityItemsEvent evt)
        {
            if (PlayerVC != null)
            {
                PlayerVC.EquippedVanityFrame = evt.EquippedVanityFrame;
            }
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Shared by the close, back and Got It paths. Passing false tells the search popup to stay
        /// open.
        /// </summary>
        private void CancelledHandler(object sender, EventArgs args)
        {
            ViewDismissed.SafeCall(false);
        }

        /// <summary>
        /// The invite result decides the callback flag. A null error passes true, which also closes
        /// the search popup, while any error passes false and leaves it open.
        /// </summary>
        private void AddFriendHandler(object sender, EventArgs args)
        {
            FriendRequestInvite friendRequestInvite = new FriendRequestInvite();
            friendRequestInvite.RecipientUserId = NewFriendPlayer.UserId;

            FriendsHelper.InviteFriend(NewFriendPlayer, FriendRequestOrigin.FriendSearch, SocialSuiteInfo.FriendContext.Search, (error) =>
            {
                ViewDismissed.SafeCall(error == null);
            });
        }

        #endregion
    }
}
