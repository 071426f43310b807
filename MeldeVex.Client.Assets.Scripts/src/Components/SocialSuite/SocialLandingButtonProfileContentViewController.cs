/*
 * Fills the profile content view with the local player's name, achievement level, current league,
 * configured unlock levels and social-challenge rank. It also keeps one child PlayerViewController
 * in the view's player container. RefreshUI runs when the view loads and again after the name
 * editor's callback fires. Each run also re-sends the badge value, which is the count of newly
 * unlocked vanity frames. While visible, the controller handles change-name presses,
 * equipped-vanity-item events and vanity-frame state updates.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;

    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
    using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
    using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
    using MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialLandingButtonContent;
    using MeldeVex.Client.Assets.Scripts.Configuration;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Managers;
    using MeldeVex.Client.Assets.Scripts.Services.Achievements;
    using MeldeVex.Client.Assets.Scripts.Services.Inventory;
    using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
    using MeldeVex.Client.Assets.Scripts.Services.Social;
    using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common;
    using MeldeVex.Common.Models.Game;
    using MeldeVex.Common.Models.WorldTourLeague;

    using TorneVik.Client.Services;
    using TorneVik.Common;

    public class SocialLandingButtonProfileContentViewController : AbstractButtonContentViewController, IDomainEventHandler<EquippedVanityItemsEvent>, IDomainEventHandler<VanityFramesStateUpdated>
    {
        /// <summary>
        /// Created on the first RefreshUI and reused afterwards, so later refreshes re-initialise
        /// it instead of adding another avatar.
        /// </summary>
        private PlayerViewController PlayerVC { get; set; }

        public override int NotificationBadgeValue
        {
            get
            {
                // The badge counts newly unlocked vanity frames.
                return Singleton<VanityFrameService>.Instance.GetNewUnlockedVanityFramesCount();
            }
        }

        protected override void ViewDidLoad()
        {
            RefreshUI();
        }

        protected override void ViewDidAppear()
        {
            var profileContentView = GetView<SocialLandingButtonProfileContentView>();
            profileContentView.ChangeNameButtonPressed += ChangeNameButtonPressedHandler;

            DomainEvents.RegisterDomainEventHandler(this);
        }

        protected override void ViewWillDisappear()
        {
            var profileContentView = GetView<SocialLandingButtonProfileContentView>();
            profileContentView.ChangeNameButtonPressed -= ChangeNameButtonPressedHandler;

            DomainEvents.UnregisterDomainEventHandler(this);
        }

        public void RefreshUI()
        {
            var player = Singleton<PlayerProfileService>.Instance.LocalPlayerProfile.Player;

            WorldTourLeague league = Singleton<WorldTourLeaderboardsService>.Instance.GetCurrentWorldTourLeague();

            var profileContentView = GetView<SocialLandingButtonProfileContentView>();

            SocialChallengeLeaderboardRank rank = null;
            // The rank is requested only when leaderboard data is available. Otherwise it stays
            // null, and the view then leaves the title text unset unless the player is below the
            // unlock level.
            if (Singleton<SocialChallengeLeaderboardsService>.Instance.IsLeadearboardDataAvailable)
            {
                rank = Singleton<SocialChallengeLeaderboardsService>.Instance.GetRank(player);
            }

            profileContentView.Init(player.TruncatedDisplayName(),
                Singleton<AchievementService>.Instance.AchievementData.Level,
                league,
                GameConfigurations.WorldTourLeagues.UnlockLevel,
                GameConfigurations.SocialChallenge.UnlockLevel,
                rank);

            // The badge is re-sent on every refresh so the parent button shows the current count.
            RequestNotificationBadgeUpdate(NotificationBadgeValue, false);

            if (PlayerVC == null)
            {
                PlayerVC = ViewControllerExtensions.InstantiateChildUiViewController<PlayerViewController>(this, profileContentView.PlayerViewContainer);
                // The player's own avatar here does not react to presses.
                PlayerVC.EnablePlayerPress = false;
            }

            PlayerVC.Init(player, openContext: Analytics.AnalyticModels.PlayerProfileInfo.OpenContext.MainMenu);
        }

        public void Handle(EquippedVanityItemsEvent evt)
        {
            // PlayerVC is created during ViewDidLoad, but the check guards any event that arrives
            // before that. Only the frame is updated; no full refresh runs.
            if (PlayerVC != null)
            {
                PlayerVC.EquippedVanityFrame = evt.EquippedVanityFrame;
            }
        }

        public void Handle(VanityFramesStateUpdated evt)
        {
            RequestNotificationBadgeUpdate(NotificationBadgeValue, false);
        }
        
        private void ChangeNameButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            var playerProfileManager = Singleton<PlayerProfileManager>.Instance;

            // The name editor offers a Facebook login only when Facebook is not connected.
            bool isRequestingFacebookNameChange = !Singleton<FacebookService>.Instance.IsFacebookConnected;

            playerProfileManager.OpenPlayerNameEditing(
                () =>
                {
                    // Refreshes after editing so a changed name appears in the view.
                    RefreshUI();
                },
                showFacebookLogin: isRequestingFacebookNameChange,
                facebookConnectContext: ConnectionInfo.FacebookConnectContext.EditNamePopup);
        }
    }
}
