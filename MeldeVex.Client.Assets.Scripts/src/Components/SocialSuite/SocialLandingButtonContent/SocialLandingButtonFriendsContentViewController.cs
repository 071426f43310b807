/*
 * Shows a fixed number of avatar slots, filled first with the player's friends and then with
 * suggested friends. Each filled slot gets a child PlayerViewController, and suggested entries
 * also get an add button. Data is first loaded through FriendsService.RefreshData when the view
 * loads. That callback creates the two lists and calls RefreshData, which rebuilds every slot from
 * the service's current Friends and SuggestedFriends. The same rebuild runs after an invite
 * completes, and when friends or suggested-friends update events arrive between ViewDidAppear and
 * ViewWillDisappear.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialLandingButtonContent
{
    using System.Collections.Generic;

    using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
    using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common;
    using MeldeVex.Common.Enums;
    using MeldeVex.Common.Models.Game;
    using MeldeVex.Common.Models.Social;

    using TorneVik.Client.Services;
    using TorneVik.Common;

    public class SocialLandingButtonFriendsContentViewController : AbstractButtonContentViewController, IDomainEventHandler<SuggestedFriendsListUpdatedEvent>, IDomainEventHandler<FriendsListUpdatedEvent>
    {
        /// <summary>
        /// Child avatar controllers from the last rebuild. This stays null until the first
        /// FriendsService refresh callback, and RefreshData uses that null to skip work before any
        /// data exists.
        /// </summary>
        private List<PlayerViewController> PlayerVCs { get; set; }

        /// <summary>
        /// Players in slot order, parallel to PlayerVCs, so an add button's index selects the
        /// player shown in that slot.
        /// </summary>
        private List<BasePlayer> Players { get; set; }

        public override int NotificationBadgeValue
        {
            get 
            {
                // Friends content never shows a badge count.
                return 0;
            }
        }

        protected override void ViewDidLoad()
        {
            Singleton<FriendsService>.Instance.RefreshData((error) =>
                {
                    // The view may be gone by the time the async refresh returns, so stop before
                    // building children on it.
                    if (GetView<SocialLandingButtonFriendsContentView>().IsInvalidOrDestroyed())
                    {
                        return;
                    }

                    // The lists are created only here, so any RefreshData call from an event or
                    // invite before this point returns early.
                    PlayerVCs = new List<PlayerViewController>();
                    Players = new List<BasePlayer>();

                    RefreshData();
                });
        }

        protected override void ViewDidAppear()
        {
            var friendsContentView = GetView<SocialLandingButtonFriendsContentView>();
            friendsContentView.AddButtonPressed += AddButtonPressedHandler;

            DomainEvents.RegisterDomainEventHandler(this);
        }

        protected override void ViewWillDisappear()
        {
            var friendsContentView = GetView<SocialLandingButtonFriendsContentView>();
            friendsContentView.AddButtonPressed -= AddButtonPressedHandler;

            DomainEvents.UnregisterDomainEventHandler(this);
        }

        private void RefreshData()
        {
            if (PlayerVCs == null)
            {
                return;
            }

            // The previous rebuild's avatar controllers are detached first; clearing the list
            // alone would leave them attached as children.
            foreach (var playerVC in PlayerVCs)
            {
                RemoveChild(playerVC);
            }

            PlayerVCs.Clear();
            Players.Clear();

            var friendList = Singleton<FriendsService>.Instance.Friends;
            var suggestedFriendList = Singleton<FriendsService>.Instance.SuggestedFriends;

            SetFriendAvatars(friendList, suggestedFriendList);
        }

        private void SetFriendAvatars(List<SocialFriend> friends, List<SuggestedFriend> suggestedFriends)
        {
            var friendsContentView = GetView<SocialLandingButtonFriendsContentView>();

            // With 2 friends and 3 suggested friends, totalPlayers is 5. The no-suggested-friends
            // label shows only when both lists are empty.
            var totalPlayers = friends.Count + suggestedFriends.Count;
            friendsContentView.SetNoSuggestedFriendsLabelActive(totalPlayers == 0);

            for (int avatarIndex = 0; avatarIndex < friendsContentView.NumberAvatarsSupported; ++avatarIndex)
            {
                // Slots past totalPlayers keep a null name and a hidden add button, which clears
                // anything a previous rebuild put in them.
                string playerName = null;
                bool showAddButton = false;

                if (avatarIndex < totalPlayers)
                {
                    var avatarRoot = friendsContentView.GetAvatarRoot(avatarIndex);
                    var avatar = ViewControllerExtensions.InstantiateChildUiViewController<PlayerViewController>(this, avatarRoot);
                    PlayerVCs.Add(avatar);

                    var isFriend = avatarIndex < friends.Count;
                    // Slot indices below friends.Count map to friends; later ones are shifted into
                    // the suggested list. With 2 friends, slot 3 maps to suggestedFriends[1];
                    // suggested friends beyond NumberAvatarsSupported are not shown.
                    var player = isFriend ? friends[avatarIndex].BasePlayer : suggestedFriends[avatarIndex - friends.Count].BasePlayer;

                    Players.Add(player);
                    avatar.Init(player, openContext: PlayerProfileInfo.OpenContext.FriendList);

                    avatar.BaseDepth = friendsContentView.GetAvatarDepth(avatarIndex);
                    avatar.AllowChat = true;

                    playerName = player.TruncatedDisplayName();
                    // Only suggested players get an add button, since friends are already added.
                    showAddButton = !isFriend;
                }

                friendsContentView.SetPlayerName(avatarIndex, playerName);
                friendsContentView.SetAddButtonActive(avatarIndex, showAddButton);
            }
        }

        private void AddButtonPressedHandler(object sender, SocialLandingButtonFriendsContentView.AddButtonPressedEventArgs addButtonPressedEventArgs)
        {
            // ButtonIndex indexes Players directly, which holds because Players is filled in slot
            // order from slot 0 and add buttons show only on filled slots. The list is rebuilt
            // after the invite call returns, whether or not it reported an error.
            FriendsHelper.InviteFriend(Players[addButtonPressedEventArgs.ButtonIndex], FriendRequestOrigin.SuggestedFriends, SocialSuiteInfo.FriendContext.Suggested, error =>
                    {
                        if (GetView<SocialLandingButtonFriendsContentView>().IsInvalidOrDestroyed())
                        {
                            return;
                        }

                        RefreshData();
                    });
        }

        /// <summary>
        /// Either list changing triggers the same full rebuild.
        /// </summary>
        public void Handle(FriendsListUpdatedEvent evt)
        {
            RefreshData();
        }

        public void Handle(SuggestedFriendsListUpdatedEvent evt)
        {
            RefreshData();
        }
    }
}
