/*
 * Shows a tournament's leaderboard entries for the player's Facebook friends, one rank label per
 * profile slot, and an incentive message with the first Facebook login award while Facebook is not
 * connected. Init must store the tournament id before the view appears, because both the refresh
 * and the event handler read it. ViewDidLoad creates one child player controller per slot of the
 * view. ViewDidAppear fills the incentive text, subscribes to profile button presses, rebuilds the
 * friend slots and registers for FacebookConnectedEvent, and ViewWillDisappear undoes the
 * subscription and the registration. A connection event refreshes the leaderboards and rebuilds
 * the slots once the refresh callback runs.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.Friends;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Configuration;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    public class TournamentFacebookViewController : FacebookLoginViewController,
        IDomainEventHandler<FacebookConnectedEvent>
    {
        public TournamentFacebookViewController()
        {
        }

        /// <summary>
        /// One child controller per view slot, so index i here always drives slot i.
        /// </summary>
        private List<PlayerProfile.PlayerViewController> OpponentVCs
        {
            get;
            set;
        }

        /// <summary>
        /// Rebuilt on every refresh; entry i is the friend shown in slot i, which lets a pressed
        /// button's slot index be used directly as a list index.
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

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();
            TournamentFacebookView view = base.GetView<TournamentFacebookView>();
            this.OpponentVCs = new List<PlayerProfile.PlayerViewController>();
            // The list length equals the view's slot count, which RefreshFacebookSection relies on
            // when it indexes OpponentVCs by slot.
            for (int i = 0; i < view.SupportedPlayers; i++)
            {
                PlayerProfile.PlayerViewController viewController = this.InstantiateChildUiViewController<PlayerProfile.PlayerViewController>(view.ProfileRoots[i].transform);
                this.OpponentVCs.Add(viewController);
            }
        }

        protected override void ViewDidAppear()
        {
            base.ViewDidAppear();

            // Only the first configured login award is advertised, so LoginAwards needs at least
            // one entry.
            Reward facebookAward = GameConfigurations.Facebook.LoginAwards[0].ToReward();
            var commodityIconName = UISettings.CommoditySprites.GetSpriteNameForCommodity(facebookAward.Commodity.Key);
            string description = string.Format("See friends' scores and \nget {0} FREE!", UISettings.QuantityString(facebookAward.Count, facebookAward.Commodity.Name));
            
            var tourFacebookView = GetView<TournamentFacebookView>();
            tourFacebookView.LabelText = description;
            tourFacebookView.CommodityIcon = commodityIconName;
            // Removed again in ViewWillDisappear; the add and remove must stay paired, or repeated
            // appearances would run the handler more than once per press.
            tourFacebookView.ProfileButtonPressed += ProfileButtonPresserHandler;

            RefreshFacebookSection();
            
            DomainEvents.RegisterDomainEventHandler(this);
        }

        protected override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            var tourFacebookView = GetView<TournamentFacebookView>();
            tourFacebookView.ProfileButtonPressed -= ProfileButtonPresserHandler;

            DomainEvents.UnregisterDomainEventHandler(this);
        }

        /// <summary>
        /// Asks for a high-priority leaderboard refresh of this tournament and rebuilds the slots
        /// in the callback, so newly linked friends get their ranks.
        /// </summary>
        public void Handle(FacebookConnectedEvent evt)
        {
            TournamentService.Instance.RefreshLeaderboards(TournamentId,
                    null, 
                    x =>
                    {
                        RefreshFacebookSection();
                    },
                    TorneVik.Common.Network.NetworkRequestPriority.High);
        }

        private void ProfileButtonPresserHandler(object sender, MeldeVex.Client.Assets.Scripts.Components.EventLobby.ProfileButtonPressedArgs args)
        {
            PlayerProfileManager.Instance.OpenPlayerProfile(this.DisplayedPlayers[args.ProfileIndex].UserId, PlayerProfileInfo.OpenContext.EventLobby);
        }

        private void RefreshFacebookSection()
        {
            TournamentFacebookView view = base.GetView<TournamentFacebookView>();
            // The incentive is shown only while Facebook is not connected.
            view.ShowingIncentive = !FacebookService.Instance.IsFacebookConnected;
            DisplayedPlayers = new List<BasePlayer>();
            int playersDisplayed = 0;
            // Friends are taken in the service's order, and a friend without a leaderboard entry
            // uses no slot. With 3 slots and friends A, B, C, D where B has no entry, slots 0, 1
            // and 2 get A, C and D.
            for (int i = 0; i < FacebookService.Instance.FacebookFriends.Count; i++)
            {
                if (playersDisplayed >= view.SupportedPlayers)
                {
                    break;
                }
                FacebookFriend facebookfriend = FacebookService.Instance.FacebookFriends[i];

                var entry = TournamentService.Instance.FindBuddyLeaderboardEntry(this.TournamentId, facebookfriend.Player);
                if (entry != null)
                {
                    this.OpponentVCs[playersDisplayed].Init(facebookfriend.Player, false, null, false, PlayerProfileInfo.OpenContext.MainMenu);
                    OpponentVCs[playersDisplayed].SetViewIsVisible(true, true, null);

                    // display friend
                    string rankDesc = entry.Rank.RankFormat(false);
                    view.SetPlayer(playersDisplayed, rankDesc);
                    DisplayedPlayers.Add(facebookfriend.Player);
                    playersDisplayed++;
                }
            }

            // Hides the child controllers of unused slots so players from an earlier, larger
            // refresh do not stay on screen.
            for (int i = playersDisplayed; i < view.SupportedPlayers; i++)
            {
                OpponentVCs[i].SetViewIsVisible(false, false, null);
            }

            // Passes the count of filled slots so the view can show or hide its slot buttons.
            view.ActivePlayers = playersDisplayed;
        }
    }
}
