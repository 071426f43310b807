/*
 * Renders a tournament's reward bands as a scrollable list of cells and tells the player how far
 * they are from a reward. Init must run first, because it creates the cell list and wires the play
 * button. SetLeaderboardRewards destroys the previous cells and matches each rank prize to its
 * standing by threshold. It then builds the cells, highlights the band the player falls in, and
 * updates the requirement label from the last matched standing. The timer and entry-closed methods
 * pass values straight to the countdown label and play button, and back and play presses leave as
 * events for the owning controller.
 */
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Tournaments;
using TorneVik;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboardRewards
{
    public class TournamentLeaderboardRewardsView : View
    {
        [SerializeField] private UILabel _tournamentTimer = null; // game tournament timer
        [SerializeField] private UIScrollView _rewardsScrollView = null;
        [SerializeField] private UIGrid _rewardsScrollGrid = null;
        [SerializeField] private Transform _leaderboardRewardPrefab = null;
        [SerializeField] private AnimaticCollection _animaticCollection = null;
        [SerializeField] private UILabel _requirementLabel = null;
        [SerializeField] private TournamentPlayButton _playButton = null;

        internal event System.EventHandler BackButtonPressed;
        internal event System.EventHandler PlayButtonPressed;

        private List<TournamentLeaderboardRewardCell> LeaderboardRewards { get; set; }
        private DateTimeTimerModel TournamentEntryClosedTimer { get; set; }
        public override View.HardwareBackButtonSupport HardwareBackButtonResponse => View.HardwareBackButtonSupport.Respond;
        internal PurchaseButton PlayButton => _playButton;

        public void Init()
        {
            // Creating the list here is what lets ResetScrollView run, so SetLeaderboardRewards
            // must not be called before Init.
            LeaderboardRewards = new List<TournamentLeaderboardRewardCell>();
            BaseDepth = 0;
            // The scroll panel gets depth 1 against the view's base depth 0, so under NGUI panel
            // ordering the reward cells draw above the view's own panel.
            _rewardsScrollView.GetComponent<UIPanel>().depth = 1;

            _playButton.Button.RegisterOnClickDelegateIfButtonNotNull(OnPlayButtonPressed);
        }

        internal void SetTournamentTimer(string formattedTime)
        {
            _tournamentTimer.text = formattedTime;
        }

        internal void SetTournamentEntryClosed(bool ended)
        {
            // Closing entry hides the countdown label and switches the play button to its closed
            // state; passing false restores both.
            _tournamentTimer.gameObject.SafeSetActive(!ended);
            _playButton.SetEntryClosed(ended);
        }

        internal void UpdateTournamentEntryClosedLabel(int minutes)
        {
            _playButton.UpdateEntryTimerLabel(minutes);
        }

        internal void SetLeaderboardRewards(TournamentHeader header, List<PrizeRankStanding> standings, WheelTournamentPlayer player)
        {
            // Old cells are destroyed before any early return, so empty prizes or standings leave
            // the list blank rather than showing stale bands.
            ResetScrollView();

            var rankPrizes = header.RankPrizes;
            if (rankPrizes.IsNullOrEmpty() || standings.IsNullOrEmpty())
            {
                return;
            }

            bool isPlayerQualifyForReward = false;
            PrizeRankStanding rankStanding = null;
            // Holds the threshold of the band before the current one; it is null for the first
            // band, so that band's highlight test checks only the upper bound.
            int? previousRankThreshold = null;

            foreach (TournamentRankPrize rankPrize in rankPrizes)
            {
                if (rankPrize.Prizes.IsNullOrEmpty())
                {
                    WoFDebug.LogError("Tournament Rank Prize is empty or null!");
                    continue;
                }

                // Get the rank standing for the current reward
                var bandStanding = standings.Find(item => item.RankPrize.RankThreshold == rankPrize.RankThreshold);
                if (bandStanding == null)
                {
                    WoFDebug.LogError("Tournament Rank Standing is missing for a rank prize!");
                    // The threshold still advances for a band without a standing, so the next
                    // cell's range starts after the skipped band rather than after the one before
                    // it.
                    previousRankThreshold = rankPrize.RankThreshold;
                    continue;
                }

                // After the loop this holds the standing of the last band that got a cell, and the
                // requirement label measures against it.
                rankStanding = bandStanding;

                // Create leaderboard reward
                var leaderboardReward = Instantiate(_leaderboardRewardPrefab).GetComponent<TournamentLeaderboardRewardCell>();
                leaderboardReward.gameObject.InitTransform(_rewardsScrollGrid.transform);
                leaderboardReward.TournamentRankPrize = rankPrize;
                // rankStanding comes from Find; bands with no standing for this threshold get no cell.
                leaderboardReward.SetRankRange(rankPrize.RankThreshold, previousRankThreshold, rankPrize.RankType, rankStanding.RankScore);

                //Set player's rank cell. If null for this tournament/user, do not bother setting anything
                if (player != null && player.Rank != null && player.Rank > 0 && 
                    (previousRankThreshold == null || player.Rank > previousRankThreshold) && 
                    player.Rank <= rankPrize.RankThreshold)
                {
                    // Example with thresholds 1, 10 and 50 and player rank 7: band 1 fails 7 <= 1,
                    // band 10 passes 7 > 1 and 7 <= 10, so only the second cell is highlighted and
                    // the requirement label is hidden.
                    isPlayerQualifyForReward = true;
                    leaderboardReward.EnableHighLightedBackground();
                }

                LeaderboardRewards.Add(leaderboardReward);

                // Stretch the cell to match the width of the grid
                var leaderboardRewardGridCellStretch = leaderboardReward.GetComponent<GridCellStretch>();
                leaderboardRewardGridCellStretch.StretchToWidth(_rewardsScrollGrid.transform);

                // Set the rank threshold to the current reward
                previousRankThreshold = rankPrize.RankThreshold;
            }

            SetRequirementToQualifyForReward(isPlayerQualifyForReward, header, player, rankStanding);

            // Asks the NGUI grid to lay out its new children on its next update.
            _rewardsScrollGrid.repositionNow = true;
        }

        private void ResetScrollView()
        {
            // Destroys every cell built by the previous call, so repeated calls, such as cached
            // standings followed by a network reply, don't stack duplicate bands.
            foreach (var item in LeaderboardRewards)
            {
                Destroy(item.gameObject);
            }

            LeaderboardRewards.Clear();
            _rewardsScrollView.ResetScrollViewPanel();
        }

        private void SetRequirementToQualifyForReward(bool isPlayerQualifyForReward, TournamentHeader header, WheelTournamentPlayer player, PrizeRankStanding standing)
        {
            // The label shows only when no band was highlighted, but its text is set either way.
            _requirementLabel.SafeSetActive(!isPlayerQualifyForReward);

            if (standing != null)
            {
                var cumulativeScore = player.GetTotalScore(header.Type);
                // These are the points still needed for the last band's score. For example, a
                // RankScore of 5000 and a total of 3200 give 1800, which is cast to int and
                // formatted without a currency symbol.
                var totalLowestStandingScore = standing.RankScore - cumulativeScore;
                var totalRemainingScoreFormatted = ((int)totalLowestStandingScore).CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Long, CurrencySymbolType.None);

                _requirementLabel.text = $"{totalRemainingScoreFormatted} to qualify for a reward";
            }
            else
            {
                // Reached when no band got a cell because every band was skipped for empty prizes
                // or a missing standing.
                _requirementLabel.text = "You have not yet qualified for a reward";
            }
        }

        public override void OnBackButtonPressed()
        {
            // Both the hardware and the on-screen back surface as BackButtonPressed, and the
            // controller decides where to navigate.
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnPlayButtonPressed()
        {
            PlayButtonPressed.InvokeIfNotNull(this);
        }

        public override ISkippableIntroOutro IntroOutroAnimation => _animaticCollection;
    }
}
