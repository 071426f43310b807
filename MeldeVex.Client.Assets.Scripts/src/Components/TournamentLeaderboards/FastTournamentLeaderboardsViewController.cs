/*
 * Shows the results screen for one finished fast-play tournament entry and offers Claim or Play
 * Again. FastPlayPlayerEntryDto must be set before the view loads, because loading builds the
 * child scroll controller and starts the network requests from it. On load, a tier-list check
 * decides whether Play Again is offered. Two leaderboard pages are also loaded, merged,
 * deduplicated by rank and handed to the scroll controller. The Claim and Play buttons are
 * recomputed whenever either flag changes. Button handlers stay attached only while the view is on
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.Services.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Leaderboards;
using LeaderboardRequest = MeldeVex.Common.Models.Leaderboards.LeaderboardRequest;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
    public class FastTournamentLeaderboardsViewController : ViewController
    {
        public FastPlayPlayerEntryDto FastPlayPlayerEntryDto { get; set; }

        /// <summary>
        /// Can only be set from outside, and is read only when the back button returns to the inbox
        /// screen.
        /// </summary>
        public DepartureMethod DepartureMethod
        {
            private get;
            set;
        }

        /// <summary>
        /// Raised by both the back and play handlers before they navigate away.
        /// </summary>
        public event EventHandler ViewDismissed;

        /// <summary>
        /// Raised by the play handler with the entry's tier id.
        /// </summary>
        public event EventHandler<FastTournamentInfoEventArgs> GoToTournamentDetails;

        private TournamentLeaderboardScrollViewController TournamentLeaderboardScrollVC { get; set; }

        private bool _playAgainAvailable;

        /// <summary>
        /// Reset to false each time the leaderboards are requested, and set true only after the
        /// tier list response contains this entry's tier id. Every set refreshes the buttons.
        /// </summary>
        private bool PlayAgainAvailable
        {
            get { return _playAgainAvailable; }
            set
            {

                _playAgainAvailable = value;
                UpdateClaimAndPlayButtons();
            }
        }
        private bool _claimAvailable;

        /// <summary>
        /// Set true when the inbox holds a reward for this entry, and set false once a claim
        /// completes. Every set refreshes the buttons.
        /// </summary>
        private bool ClaimAvailable {
            get
            {

                return _claimAvailable;
            }
            set
            {
                _claimAvailable = value;
                UpdateClaimAndPlayButtons();
            }
        }

        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.MinimizedCurrencies(), true);
        }

        protected override void ViewDidLoad()
        {
            ResizeChildren = true;
            AddViewControllerPanel(735, true);
            FastTournamentLeaderboardsView view = GetView<FastTournamentLeaderboardsView>();
            view.Init();

            // Created before the requests start, because LeaderboardLoaded passes its merged
            // results to this controller.
            TournamentLeaderboardScrollVC = CreateLeaderboard(true);
            RequestLeaderboardsInfo();
        }

        private TournamentLeaderboardScrollViewController CreateLeaderboard(bool startVisible)
        {
            // The scroll controller is created without a parent and set up as a fast leaderboard
            // for this entry. It is then attached under the view's spawn container, and its
            // transform is reset to fit that parent.
            TournamentLeaderboardScrollViewController tournamentLeaderboardScrollVc = ViewControllerExtensions.InstantiateUiViewController<TournamentLeaderboardScrollViewController>(null, startVisible);
            tournamentLeaderboardScrollVc.Init(TournamentLeaderboardsViewController.LeaderboardType.Fast, FastPlayPlayerEntryDto);

            FastTournamentLeaderboardsView view = GetView<FastTournamentLeaderboardsView>();
            AddChild(tournamentLeaderboardScrollVc, view.ScrollViewSpawnContainer, false);
            tournamentLeaderboardScrollVc.ResetTransformToNewParent(view.ScrollViewSpawnContainer);
            return tournamentLeaderboardScrollVc;
        }

        protected override void ViewWillAppear()
        {
            FastTournamentLeaderboardsView view = GetView<FastTournamentLeaderboardsView>();
            // The tier and puzzle fields are read without null checks, so the entry and its tier
            // must both be present by the time the view appears.
            view.TournamentTitle = FastPlayPlayerEntryDto.Tier.TierName;
            view.PuzzleName = FastPlayPlayerEntryDto.PuzzleAnswer;
            ShowLeaderboards();
        }

        protected override void ViewDidAppear()
        {
            FastTournamentLeaderboardsView fastTournamentLeaderboardsView = GetView<FastTournamentLeaderboardsView>();
            // Handlers attach here and detach in ViewWillDisappear. Keeping these pairs matched
            // stops a view that is shown again from firing each handler more than once.
            fastTournamentLeaderboardsView.BackButtonPressed += BackButtonPressedHandler;
            fastTournamentLeaderboardsView.YourRankButtonPressed += YourRankButtonPressedHandler;
            fastTournamentLeaderboardsView.TopRanksButtonPressed += TopRanksButtonPressedHandler;
            fastTournamentLeaderboardsView.PlayButtonPressed += PlayButtonPressedHandler;
            fastTournamentLeaderboardsView.ClaimButtonPressed += ClaimButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            FastTournamentLeaderboardsView fastTournamentLeaderboardsView = GetView<FastTournamentLeaderboardsView>();
            fastTournamentLeaderboardsView.BackButtonPressed -= BackButtonPressedHandler;
            fastTournamentLeaderboardsView.YourRankButtonPressed -= YourRankButtonPressedHandler;
            fastTournamentLeaderboardsView.TopRanksButtonPressed -= TopRanksButtonPressedHandler;
            fastTournamentLeaderboardsView.PlayButtonPressed -= PlayButtonPressedHandler;
            fastTournamentLeaderboardsView.ClaimButtonPressed -= ClaimButtonPressedHandler;
        }

        private void RequestLeaderboardsInfo()
        {
            // This local is shared by both leaderboard callbacks. The around-me callback replaces
            // it with its response list. The top-rank callback appends to whatever it holds at
            // that moment and passes the result on.
            List<LeaderboardEntry> leaderboardEntries = new List<LeaderboardEntry>();

            // Centered on the entry's rank. An entry with no rank asks around rank 0.
            LeaderboardRequest loadAboveRequest = new LeaderboardRequest
            {
                PageSize = TournamentService.DefaultPageSize,
                LoadType = LeaderboardLoadType.AroundMe,
                StartRank = FastPlayPlayerEntryDto.Rank ?? 0
            };

            // Cleared before asking for tiers, so Play Again stays hidden until the response
            // confirms the tier. A null response, an empty tier list, a missing tier or an absent
            // view all leave it hidden.
            PlayAgainAvailable = false;
            Singleton<TournamentService>.Instance.GetFastPlayListTiers(response =>
            {
                if (response != null && !response.Tiers.IsNullOrEmpty())
                {
                    var tier = response.Tiers.Find(dto => dto.TierId == FastPlayPlayerEntryDto.Tier.TierId);
                    if (tier != null)
                    {
                        FastTournamentLeaderboardsView view = GetView<FastTournamentLeaderboardsView>();
                        if (view != null)
                        {
                            PlayAgainAvailable = true;
                        }

                    }
                }
            }, NetworkRequestPriority.High);

            //  Load Your Rank and above first
            WheelNetworkRequest loadAbove = Singleton<TournamentService>.Instance.GetFastPlayLeaderboard(FastPlayPlayerEntryDto.RoomId, loadAboveRequest, response =>
            {
                if (response != null)
                {
                    leaderboardEntries = response.Entries;
                }
            }, priority: NetworkRequestPriority.High);

            //  Load Top Rank and go down
            LeaderboardRequest topRankRequest = new LeaderboardRequest
            {
                PageSize = TournamentService.DefaultPageSize,
                LoadType = LeaderboardLoadType.Standard,
                StartRank = 1
            };

            // This request is given the around-me request object and runs at low priority. Only
            // its callback calls LeaderboardLoaded, so the list is filled once, after this page
            // arrives. A null response here leaves the list unfilled.
            Singleton<TournamentService>.Instance.GetFastPlayLeaderboard(FastPlayPlayerEntryDto.RoomId, topRankRequest, response =>
            {
                if (response != null)
                {
                    leaderboardEntries.AddRange(response.Entries);
                    LeaderboardLoaded(leaderboardEntries);
                }
            }, loadAbove, NetworkRequestPriority.Low);
        }

        /// <summary>
        /// Merges both pages by rank, with later entries replacing earlier ones, then sorts by
        /// ascending rank. Example: around-me ranks 5, 6 and 7 plus top ranks 1 to 10 give ten
        /// entries, ranked 1 to 10. For ranks 5, 6 and 7, the top-rank objects are the ones kept.
        /// </summary>
        private void LeaderboardLoaded(List<LeaderboardEntry> leaderboardEntries)
        {
            //  Collect leaderboards by rank
            Dictionary<long, LeaderboardEntry> leaderboardDictionary = new Dictionary<long, LeaderboardEntry>();
            foreach (var leaderboardEntry in leaderboardEntries)
            {
                leaderboardDictionary[leaderboardEntry.Rank] = leaderboardEntry;
            }

            var tempOrderedList = leaderboardDictionary.Select(kvp => kvp.Value).OrderBy(entry => entry.Rank).ToList();
            TournamentLeaderboardScrollVC.FastLeaderboardsUpdated(tempOrderedList);
        }

        private void ShowLeaderboards()
        {
            FastTournamentLeaderboardsView fastTournamentLeaderboardsView = GetView<FastTournamentLeaderboardsView>();
            fastTournamentLeaderboardsView.SetPrizes(FastPlayPlayerEntryDto.Tier.RankPrizes);
            fastTournamentLeaderboardsView.SetRewards(FastPlayPlayerEntryDto.RewardsWon);

            // Claim is only ever switched on here. With no reward, the flag keeps its current
            // value.
            if (Singleton<InboxService>.Instance.RewardForFastPlayItem(FastPlayPlayerEntryDto) != null)
            {
                ClaimAvailable = true;
            }
            UpdateDevicePlayerRank();
        }

        /// <summary>
        /// Claim wins over Play: Play shows only when there is nothing to claim and the tier is
        /// still offered. Example: with both flags true, only Claim shows. Once the claim callback
        /// clears ClaimAvailable, Play appears. Returns early when GetView yields null, so the flag
        /// setters do nothing before a view is available.
        /// </summary>
        private void UpdateClaimAndPlayButtons()
        {
            FastTournamentLeaderboardsView fastTournamentLeaderboardsView = GetView<FastTournamentLeaderboardsView>();
            if (fastTournamentLeaderboardsView == null)
                return;
            fastTournamentLeaderboardsView.SetClaimButtonVisible(ClaimAvailable);
            fastTournamentLeaderboardsView.SetPlayButtonVisible(!ClaimAvailable && PlayAgainAvailable);
        }

        private void UpdateDevicePlayerRank()
        {
            var fastTournamentLeaderboardsView = GetView<FastTournamentLeaderboardsView>();
            // Passes the entry's nullable rank through unchanged.
            fastTournamentLeaderboardsView.PlayerRank = FastPlayPlayerEntryDto.Rank;
        }

        private void TopRanksButtonPressedHandler(object sender, EventArgs args)
        {
            TournamentLeaderboardScrollVC.GoToTopFive();
        }

        private void YourRankButtonPressedHandler(object sender, EventArgs args)
        {
            TournamentLeaderboardScrollVC.GoToDevicePlayer();
        }

        /// <summary>
        /// Raises ViewDismissed first, then opens the inbox with the departure method supplied by
        /// the caller.
        /// </summary>
        private void BackButtonPressedHandler(object sender, EventArgs evt)
        {
            ViewDismissed.InvokeIfNotNull(this);
            Singleton<InboxService>.Instance.ShowInboxScreen(DepartureMethod);
        }

        private void PlayButtonPressedHandler(object sender, EventArgs args)
        {
            ViewDismissed.InvokeIfNotNull(this);
            GoToTournamentDetails.InvokeIfNotNull(this, new FastTournamentInfoEventArgs(FastPlayPlayerEntryDto.Tier.TierId));
        }


        /// <summary>
        /// Claims the reward for this entry at the view's reward spawn point. ClaimAvailable is
        /// cleared only in the completion callback, so the Claim button stays until the claim
        /// finishes, after which Play may appear.
        /// </summary>
        private void ClaimButtonPressedHandler(object sender, EventArgs e)
        {
            var view = GetView<FastTournamentLeaderboardsView>();
            InboxHelper.ClaimReward(null, FastPlayPlayerEntryDto, view.RewardSpawnPoint, () =>
            {
                ClaimAvailable = false;
            }, false);
        }

    }
}
