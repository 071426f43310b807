/*
 * Shows the tournament's leaderboard entries for the player's in-game friends, one rank label per
 * profile slot of TournamentFriendsView. Init must store the tournament id before the view
 * appears. ViewDidLoad creates one child player controller per slot. ViewDidAppear subscribes to
 * profile button presses and rebuilds the slots, and ViewWillDisappear removes the subscription. A
 * pressed slot opens the profile of the friend stored at that slot's index in DisplayedPlayers.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.Social;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Components.EventLobby;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    public class TournamentFriendsViewController : ViewController
    {
        public TournamentFriendsViewController()
        {
        }

        /// <summary>
        /// One child controller per view slot, kept in slot order.
        /// </summary>
        private List<PlayerViewController> OpponentVCs
        {
            get;
            set;
        }

        /// <summary>
        /// Rebuilt on each refresh; entry i is the friend shown in slot i.
        /// </summary>
        private List<BasePlayer> DisplayedPlayers
        {
            get;
            set;
        }

        private string TournamentId
        {
            get;
            set;
        }

        internal void Init(string tournamentId)
        {
            this.TournamentId = tournamentId;
        }

        /// <summary>
        /// The list built here has one controller per slot, and RefreshFriendsSection indexes it by
        /// slot number.
        /// </summary>
        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();
            TournamentFriendsView view = base.GetView<TournamentFriendsView>();
            this.OpponentVCs = new List<PlayerViewController>();
            for (int i = 0; i < view.SupportedPlayers; i++)
            {
                PlayerViewController viewController = this.InstantiateChildUiViewController<PlayerViewController>(view.ProfileRoots[i].transform);
                this.OpponentVCs.Add(viewController);
            }
        }

        protected override void ViewDidAppear()
        {
            base.ViewDidAppear();
            TournamentFriendsView view = base.GetView<TournamentFriendsView>();
            view.ProfileButtonPressed += ProfileButtonPresserHandler;
            RefreshFriendsSection();
        }

        protected override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            TournamentFriendsView view = base.GetView<TournamentFriendsView>();
            // The view may be gone by the time the controller disappears, so the handler is
            // removed only when the view still exists.
            if (view != null)
            {
                view.ProfileButtonPressed -= ProfileButtonPresserHandler;
            }
        }

        /// <summary>
        /// Requests a high-priority leaderboard refresh for this tournament and rebuilds the friend
        /// slots when the callback runs.
        /// </summary>
        public void Handle(FacebookConnectedEvent evt)
        {
            TournamentService.Instance.RefreshLeaderboards(TournamentId,
                    null,
                    x =>
                    {
                        RefreshFriendsSection();
                    },
                    TorneVik.Common.Network.NetworkRequestPriority.High);
        }

        private void ProfileButtonPresserHandler(object sender, MeldeVex.Client.Assets.Scripts.Components.EventLobby.ProfileButtonPressedArgs args)
        {
            // Slots are filled from index 0 without gaps, and ActivePlayers hides every button at
            // or above the filled count, so a visible button's index is always below
            // DisplayedPlayers.Count.
            PlayerProfileManager.Instance.OpenPlayerProfile(this.DisplayedPlayers[args.ProfileIndex].UserId, PlayerProfileInfo.OpenContext.EventLobby);
        }

        private void RefreshFriendsSection()
        {
            TournamentFriendsView view = base.GetView<TournamentFriendsView>();
            DisplayedPlayers = new List<BasePlayer>();
            // Friends are shown in the order the friends service returns them.
            List<SocialFriend> friends = FriendsService.Instance.Friends;
            int playersDisplayed = 0;
            // Only friends with an entry on this tournament's leaderboard take a slot, and the
            // loop stops once every slot is filled. With 2 slots and friends A, B, C where A has
            // no entry, B and C fill slots 0 and 1.
            for (int i = 0; i < friends.Count; i++)
            {
                if (playersDisplayed >= view.SupportedPlayers)
                {
                    break;
                }
                SocialFriend friend = friends[i];

                var entry = TournamentService.Instance.FindBuddyLeaderboardEntry(this.TournamentId, friend.BasePlayer);

                if (entry != null)
                {
                    this.OpponentVCs[playersDisplayed].Init(friend.BasePlayer, false, null, false, PlayerProfileInfo.OpenContext.MainMenu);
                    OpponentVCs[playersDisplayed].SetViewIsVisible(true, true, null);

                    string rankDesc = entry.Rank.RankFormat(false);
                    view.SetPlayer(playersDisplayed, rankDesc);
                    DisplayedPlayers.Add(friend.BasePlayer);
                    playersDisplayed++;
                }
            }

            // Hides the child controllers of unused slots so friends from an earlier refresh do
            // not stay visible.
            for (int i = playersDisplayed; i < view.SupportedPlayers; i++)
            {
                OpponentVCs[i].SetViewIsVisible(false, false, null);
            }

            // A count of zero makes the view show its empty-list label instead of any slot.
            view.ActivePlayers = playersDisplayed;
        }
    }
}
