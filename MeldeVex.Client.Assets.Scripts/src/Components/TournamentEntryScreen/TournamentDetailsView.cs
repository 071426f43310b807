/*
 * Drives the tournament details screen: it fills the name, prizes, rank, entry cost and scores
 * from a server tournament response, and raises events for the back, play, leaderboard and
 * more-prizes buttons. Set TournamentType before TournamentResponse, because the response setter
 * lays scores out differently for premium tournaments (the sum of the best shows across a row of
 * cells) and for others (the single best show). When Init reports a new score after a show, the
 * response setter first shows the scores without the newest one. PlayNewScoreAnimation, gated by
 * AllowStartAnimation, then plays a more or less clip and finally displays the full list. Score
 * lists that go through the premium sort are rearranged in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static MeldeVex.Client.Assets.Scripts.Constants.UISettings;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    /// <summary>
    /// Event args for PlayButtonPressed, carrying the response the view held when the button was
    /// clicked.
    /// </summary>
    public class PlayButtonPressedEventArgs : EventArgs
    {
        public PlayButtonPressedEventArgs(GetTournamentResponse response)
        {
            TournamentResponse = response;
        }

        public GetTournamentResponse TournamentResponse { get; private set; }
    }

    public class TournamentDetailsView : View
    {
        internal event EventHandler BackButtonPressed;
        internal event EventHandler<PlayButtonPressedEventArgs> PlayButtonPressed;
        internal event EventHandler LeaderboardButtonPressed;
        internal event EventHandler MorePrizesButtonPressed;

        [SerializeField] private AnimaticCollection _animaticCollection;
        [SerializeField] private UILabel _tournamentNameLabel;
        [SerializeField] private UIWidget _timerContainer;
        [SerializeField] private UILabel _timerLabel;
        [SerializeField] private TournamentPlayButton _playButton;
        [SerializeField] public UIWidget HelpButtonSpawnContainer;
        [SerializeField] private UIWidget _playerAvatarSpawnContainer;
        [SerializeField] private UIWidget _playerResultsContainer;
        [SerializeField] private GameObject _tournamentHasBeenPlayedContainer;
        [SerializeField] private GameObject _tournamentHasNotBeenPlayedContainer;
        /// <summary>
        /// Anchor transforms whose local positions the TournamentType setter copies onto
        /// _playerResultsContainer.
        /// </summary>
        [SerializeField] private Transform _dailyPlayerResultsSpawnTransform;
        [SerializeField] private Transform _premiumPlayerResultsSpawnTransform;
        [SerializeField] private UIButton _morePrizesButton;
        [SerializeField] private UIButton _leaderboardsButton;
        [SerializeField] private Transform _facebookSpawnTransform;

        /// <summary>
        /// Prize cells are filled from the first prize of each rank entry, in order; see
        /// SetTournamentPrizes.
        /// </summary>
        [SerializeField] private List<TournamentDetailPrizeCell> _prizesView;

        /// <summary>
        /// _newShowScoreLabel shows the newest score while it is animated against the earlier total
        /// in _currentShowScoreLabel.
        /// </summary>
        [SerializeField] private UILabel _newShowScoreLabel;
        [SerializeField] private UILabel _currentShowScoreHeaderLabel;
        [SerializeField] private UILabel _currentShowScoreLabel;
        [SerializeField] private UILabel _playerScoreHeaderLabel;
        [SerializeField] private UILabel _playerScoreLabel;
        [SerializeField] private UILabel _rankLabel;
        [SerializeField] private UILabel _notEnteredLabel;

        [Header("Premium")]
        [SerializeField] private UIWidget _premiumShowResultContainer;

        /// <summary>
        /// One cell per counted premium show; its Count is the number of best shows that add up to
        /// the premium total.
        /// </summary>
        [SerializeField] private List<TournamentDetailsShowCell> _bestShows;
        [SerializeField] private UILabel _notEnteredPremiumLabel;

        [Header("Animations")]
        [SerializeField] private UIAnimation _scoreAnim;

        /// <summary>
        /// The more clip plays when the new score beats the score it is compared with, the less
        /// clip otherwise; see PlayNewScoreAnimation.
        /// </summary>
        [SerializeField] private AnimationClip _scoreLessAnimClip;
        [SerializeField] private AnimationClip _scoreMoreAnimClip;

        /// <summary>
        /// Delay passed to CoEx.WaitAndCallback before the score animation starts.
        /// </summary>
        [SerializeField] private float WaitingTimeBeforeAnimation = 2f;

        /// <summary>
        /// The animation runs only when this, IsReadyToAnimate and NeedAnimateNewScore are all
        /// true; whichever of the first two becomes true last starts it.
        /// </summary>
        private bool _allowStartAnimation;
        private long _currentTotalScore = 0;
        private GetTournamentResponse _tournamentResponse;
        private TournamentHeader _tournamentHeader;
        private TournamentType _tournamentType;

        internal Transform FacebookSpawnTransform
        {
            get { return _facebookSpawnTransform; }
        }

        internal UIWidget PlayerAvatarSpawnContainer
        {
            get { return _playerAvatarSpawnContainer; }
        }

        private bool IsPremiumTournament
        {
            get { return TournamentType == TournamentType.Premium; }
        }

        /// <summary>
        /// A new settings object is built on every read; every score on this view is formatted with
        /// it.
        /// </summary>
        private DecimalExtensions.CurrencyFormatSettings ScoreCurrencyFormatSettings
        {
            get
            {
                return new DecimalExtensions.CurrencyFormatSettings(DecimalExtensions.CurrencyFormatLength.Medium,
                    CurrencySymbolType.DollarSign, true, 0, false, true, null);
            }
        }

        /// <summary>
        /// Set by SetNewScoreAnimationReady to show the full score list once the clip ends; Reset
        /// clears it.
        /// </summary>
        private Action OnAnimationComplete { get; set; }

        /// <summary>
        /// Chooses the clip. Premium compares the new score with the lowest earlier best show;
        /// other types compare it with the earlier best show.
        /// </summary>
        private bool IsNewScoreGreater { get; set; }

        /// <summary>
        /// Starts from Init's argument. It is turned off when the player has fewer than two scores,
        /// and after the animation is scheduled.
        /// </summary>
        private bool NeedAnimateNewScore { get; set; }

        private bool IsReadyToAnimate { get; set; }

        internal bool AllowStartAnimation
        {
            get { return _allowStartAnimation; }
            // Setting true starts an animation at once if the response has already prepared one;
            // otherwise SetNewScoreAnimationReady starts it later when it sees this flag.
            set
            {
                _allowStartAnimation = value;

                if (value && NeedAnimateNewScore && IsReadyToAnimate)
                {
                    PlayNewScoreAnimation();
                }
            }
        }

        private long CurrentTotalScore
        {
            get { return _currentTotalScore; }
            // Each write also refreshes the player score label, so the label follows the last
            // computed total.
            set
            {
                _playerScoreLabel.text = value.CurrencyFormatForLong(ScoreCurrencyFormatSettings);
                _currentTotalScore = value;
            }
        }

        private bool TournamentHasBeenPlayed
        {
            // Shows exactly one of the played and not-played containers.
            set
            {
                _tournamentHasBeenPlayedContainer.SafeSetActive(value);
                _tournamentHasNotBeenPlayedContainer.SafeSetActive(!value);
            }
        }

        internal bool IsTutorialShowing
        {
            // Hides the leaderboards and play buttons while a tutorial is showing and shows them
            // again afterwards.
            set { new MonoBehaviour[] { _leaderboardsButton, _playButton }.SafeSetActive(!value); }
        }
        
        internal GetTournamentResponse TournamentResponse
        {
            get { return _tournamentResponse; }
            set
            {
                _tournamentResponse = value;
                // A null response is stored but leaves the display untouched.
                if (value == null)
                {
                    return;
                }

                // The header goes first: it sets the name label, and its rank prizes fill the
                // prize cells.
                TournamentHeader = TournamentResponse.TournamentHeader;

                SetTournamentPrizes(TournamentHeader.RankPrizes);

                var player = TournamentResponse.TournamentPlayer;
                if (player != null)
                {
                    // A player with null or empty Scores counts as not played, so the not-played
                    // container shows.
                    var hasBeenPlayed = !player.Scores.IsNullOrEmpty();
                    TournamentHasBeenPlayed = hasBeenPlayed;

                    var theRank = player.Rank;
                    // Rank is nullable; an unranked player shows "--".
                    _rankLabel.text = theRank != null ? theRank.Value.RankFormat(false) : "--";

                    // The animation sets the newest score against the earlier ones, so it needs at
                    // least two scores; with fewer, the full list is shown directly.
                    if (!hasBeenPlayed || player.Scores.Count < 2)
                    {
                        NeedAnimateNewScore = false;
                    }

                    if (NeedAnimateNewScore)
                    {
                        SetNewScoreAnimationReady();
                    }
                    else
                    {
                        UpdateShowScores(player.Scores);
                    }
                }

                // The entry cost is set whether or not a player record came back.
                SetCurrentShowCost(TournamentResponse.ShowEntryFee.CommodityKey,
                    TournamentResponse.ShowEntryFee.CommodityQuantity);
            }
        }

        internal TournamentHeader TournamentHeader
        {
            get { return _tournamentHeader; }
            set
            {
                _tournamentHeader = value;
                if (value == null)
                {
                    return;
                }

                _tournamentNameLabel.text = value.Name.ToUpper();
            }
        }

        internal TournamentType TournamentType
        {
            get { return _tournamentType; }
            set
            {
                _notEnteredPremiumLabel.SafeSetActive(value == TournamentType.Premium);
                _premiumShowResultContainer.SafeSetActive(value == TournamentType.Premium);
                // Moves the results block to one of two anchor positions, chosen by type.
                _playerResultsContainer.transform.localPosition = value == TournamentType.Premium
                    ? _premiumPlayerResultsSpawnTransform.localPosition
                    : _dailyPlayerResultsSpawnTransform.localPosition;

                // The header matches what UpdateTotalScore computes: a sum for premium, a maximum
                // for other types.
                _playerScoreHeaderLabel.text = value == TournamentType.Premium ? "TOTAL SCORE" : "BEST SHOW";
                _tournamentType = value;
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        /// <summary>
        /// Hooks up the three buttons and records whether a new score arrived after a show. Call it
        /// before setting TournamentResponse, because the response setter reads that flag to choose
        /// the animation path.
        /// </summary>
        internal void Init(bool hasNewScoreAfterShow)
        {
            _playButton.Button.RegisterOnClickDelegateIfButtonNotNull(OnPlayButtonPressed);
            _leaderboardsButton.RegisterOnClickDelegateIfButtonNotNull(OnLeaderboardsPressed);
            _morePrizesButton.RegisterOnClickDelegateIfButtonNotNull(OnMorePrizesButtonPressed);

            NeedAnimateNewScore = hasNewScoreAfterShow;
        }

        /// <summary>
        /// Drops the completion action stored by SetNewScoreAnimationReady.
        /// </summary>
        internal void Reset()
        {
            OnAnimationComplete = null;
        }

        /// <summary>
        /// The label text is written only while the tournament is running; otherwise the timer
        /// widgets are just hidden.
        /// </summary>
        internal void SetTournamentTime(bool running, string formattedTimeRemaining)
        {
            SetTimerEnabled(running);

            if (running)
            {
                _timerLabel.text = formattedTimeRemaining;
            }
        }

        internal void SetPlayButtonEnabled(bool enable)
        {
            _playButton.Button.isEnabled = enable;
        }

        /// <summary>
        /// An ended entry hides the timer and switches the play button to its closed state.
        /// </summary>
        internal void SetTournamentEntryClosed(bool ended)
        {
            SetTimerEnabled(!ended);
            _playButton.SetEntryClosed(ended);
        }

        private void SetTimerEnabled(bool isEnabled)
        {
            _timerContainer.SafeSetActive(isEnabled);
            _timerLabel.SafeSetActive(isEnabled);
        }

        //animate the potential score off the column before updating the best show scores
        private void SetNewScoreAnimationReady()
        {
            var player = TournamentResponse.TournamentPlayer;

            // GetRange copies all but the last score, so the premium sort below rearranges that
            // copy and leaves player.Scores as it is until the animation. Example: scores [500,
            // 300, 800] show [500, 300] now and 800 in the new-score label.
            var scoresExcludingNewScore = player.Scores.GetRange(0, player.Scores.Count-1);
            UpdateShowScores(scoresExcludingNewScore);

            var newScoreIndex = player.Scores.Count - 1;

            _newShowScoreLabel.text = player.Scores[newScoreIndex].CurrencyFormatForLong(ScoreCurrencyFormatSettings);

            _currentShowScoreHeaderLabel.text = TournamentType == TournamentType.Premium ? "TOTAL SCORE" : "BEST SHOW";
            // CurrentTotalScore now holds the total of the earlier scores, set by UpdateShowScores
            // above.
            _currentShowScoreLabel.text = CurrentTotalScore.CurrencyFormatForLong(ScoreCurrencyFormatSettings);

            if (IsPremiumTournament)
            {
                // For premium, the new score counts as greater if it beats the lowest earlier best
                // show. Example: best shows [500, 300, 700] and a new score of 400 give true,
                // since 300 < 400.
                var minIndex = FindShowIndexInBestShowsWithMinScore(scoresExcludingNewScore); 
                var minBestShowScore = scoresExcludingNewScore[minIndex];

                IsNewScoreGreater = minBestShowScore < player.Scores[newScoreIndex];
            }
            else
            {
                // Other types compare the new score with the earlier best show, which
                // UpdateTotalScore stored as the maximum.
                IsNewScoreGreater = CurrentTotalScore < player.Scores[newScoreIndex];
            }

            // After the clip, the full list, including the new score, replaces the partial
            // display.
            OnAnimationComplete = () => { UpdateShowScores(player.Scores); };
            IsReadyToAnimate = true;

            // Starts now if already allowed; otherwise the AllowStartAnimation setter starts it
            // later.
            if (_allowStartAnimation)
            {
                PlayNewScoreAnimation();
            }
        }

        private void UpdateShowScores(List<long> scores)
        {
            SortAndDisplayShowScores(scores);
            UpdateTotalScore(scores);
        }

        /// <summary>
        /// Draws only premium tournaments that have best-show cells. Three cases follow, depending
        /// on how the number of scores compares with the cell count.
        /// </summary>
        private void SortAndDisplayShowScores(List<long> scores)
        {
            if (!IsPremiumTournament || _bestShows.IsNullOrEmpty())
            {
                return;
            }

            if (scores.IsNullOrEmpty()) //player has never played the tournament
            {
                // The first cell invites the first show; the rest stay empty.
                for (int i = 0; i < _bestShows.Count; i++)
                {
                    _bestShows[i].Highlight(i == 0);
                    _bestShows[i].ShowScore = i == 0 ? "Play Show" : "--";
                }
            }
            else if (scores.Count >= _bestShows.Count) // the player has played more than (or equal) _bestShows.Count shows 
            {
                // With at least as many scores as cells, the best scores move into the first
                // slots, and the lowest of them is highlighted as the show to replay. Example with
                // three cells and [5, 9, 4, 7, 2]: the list becomes [5, 9, 7, 4, 2], cell 1 (score
                // 5) is highlighted, and the button offers replay show 1.
                var replayedShowResults = SortReplayedShowResults(scores);
                var minScoreIndex = FindShowIndexInBestShowsWithMinScore(replayedShowResults);

                for (int i = 0; i < _bestShows.Count; i++)
                {
                    _bestShows[i].ShowScore = replayedShowResults[i].CurrencyFormatForLong(ScoreCurrencyFormatSettings);
                    _bestShows[i].Highlight(i == minScoreIndex);

                    if (i == minScoreIndex)
                    {
                        _playButton.SetLabelReplayShow(i + 1);
                    }
                }

                // Once every slot is filled, the button's sale cost is set from the same entry
                // fee.
                _playButton.SaleCost = new Cost(TournamentResponse.ShowEntryFee.CommodityKey,
                    TournamentResponse.ShowEntryFee.CommodityQuantity);
            }
            else // the player completed only _scores.Count of the _bestShows.Count 
            {
                // Filled cells show their scores, and the next empty cell is highlighted and
                // invites a new show. Example with three cells and [400, 250]: "400", "250", then
                // "Play Show" highlighted. Here scores.Count is below the cell count, so that
                // index is in range.
                for (int i = 0; i < _bestShows.Count; i++)
                {
                    _bestShows[i].ShowScore = i < scores.Count
                        ? scores[i].CurrencyFormatForLong(ScoreCurrencyFormatSettings)
                        : "--";
                    _bestShows[i].Highlight(i == scores.Count);
                }

                _bestShows[scores.Count].ShowScore = "Play Show";
            }
        }

        internal void UpdateTournamentEntryClosedLabel(int minutes)
        {
            _playButton.UpdateEntryTimerLabel(minutes);
        }

        private void UpdateTotalScore(List<long> scores)
        {
            // The total is zero when there are no scores.
            long currentTotalScore = 0;
            if (!scores.IsNullOrEmpty())
            {
                if (IsPremiumTournament)
                {
                    // This call reorders scores in place so that the first _bestShows.Count
                    // entries are the largest, and the loop sums those. Example with three cells
                    // and [5, 9, 4, 7, 2]: 5 + 9 + 7 = 21. When called with player.Scores, it
                    // rearranges that list.
                    var replayedShowResults = SortReplayedShowResults(scores);
                    for (int i = 0; i < _bestShows.Count && i < scores.Count; i++)
                    {
                        currentTotalScore += scores[i];
                    }
                }
                else
                {
                    // Other types keep the single highest score. Because the total starts at zero,
                    // it never goes below zero; for example, [300, 800, 500] gives 800.
                    foreach (long score in scores)
                    {
                        currentTotalScore = Math.Max(score, currentTotalScore);
                    }
                }
            }

            CurrentTotalScore = currentTotalScore;
        }

        private void SetCurrentShowCost(string entryCommodity, int cost)
        {
            // A negative cost is logged but is still applied to the button.
            if (cost < 0)
            {
                WoFDebug.LogError("Tournament Entry Cost: cost is somehow < 0!", null);
            }

            _playButton.Cost = new Cost(entryCommodity, cost);
        }

        private void SetTournamentPrizes(List<TournamentRankPrize> prizes)
        {
            // Cells are filled only when the server sends at least as many rank entries as there
            // are cells; otherwise they keep what they held. Each cell shows the first prize of
            // its rank, and ranks with no prizes are skipped.
            if (prizes.IsNullOrEmpty() || _prizesView.IsNullOrEmpty())
            {
                return;
            }

            if (prizes.Count >= _prizesView.Count)
            {
                for (int i = 0; i < _prizesView.Count; i++)
                {
                    var prize = prizes[i];
                    if (!prize.Prizes.IsNullOrEmpty())
                    {
                        _prizesView[i].Quantity = prize.Prizes[0].PrizeQuantityFormat();
                        _prizesView[i].CommoditySprite = CommoditySprites.GetSpriteNameForCommodity(prize.Prizes[0].CommodityKey);
                    }
                }
            }
        }

        private List<long> SortReplayedShowResults(List<long> showsResults)
        {
            // Moves the largest _bestShows.Count values to the front of the list in place, in no
            // sorted order, and returns the same list. Each later entry is swapped with the
            // current front minimum whenever it is larger, so the smaller value ends up behind.
            // Lists no longer than the cell count come back unchanged.
            if (showsResults.IsNullOrEmpty() || showsResults.Count <= _bestShows.Count)
            {
                return showsResults;
            }

            int finderIndex = _bestShows.Count;
            while (finderIndex < showsResults.Count)
            {
                int minScoreIndex = FindShowIndexInBestShowsWithMinScore(showsResults);
                if (showsResults[finderIndex] > showsResults[minScoreIndex])
                {
                    long min = showsResults[minScoreIndex];
                    showsResults[minScoreIndex] = showsResults[finderIndex];
                    showsResults[finderIndex] = min;
                }

                finderIndex++;
            }

            return showsResults;
        }

        /// <summary>
        /// Returns the index of the smallest value among the first _bestShows.Count entries, or
        /// among all entries if the list is shorter. FindIndex returns the first match, which lies
        /// in that range. An empty list throws at index 0, so callers pass at least one score.
        /// Example: [5, 9, 7, 4] with three cells gives 0.
        /// </summary>
        private int FindShowIndexInBestShowsWithMinScore(List<long> showsResults)
        {
            long min = showsResults[0];
            for (int i = 0; i < _bestShows.Count && i < showsResults.Count; i++)
            {
                min = Math.Min(min, showsResults[i]);
            }

            return showsResults.FindIndex(x => x == min);
        }

        private void PlayNewScoreAnimation()
        {
            // The clip is chosen now from IsNewScoreGreater. After the delay, the total is
            // recomputed from the full score list and OnAnimationComplete is handed to the clip.
            // Clearing the flags at once stops AllowStartAnimation from scheduling the animation
            // again.
            var clip = IsNewScoreGreater ? _scoreMoreAnimClip : _scoreLessAnimClip;
            CoEx.WaitAndCallback(this, WaitingTimeBeforeAnimation, () =>
            {
                UpdateTotalScore(TournamentResponse.TournamentPlayer.Scores);
                _playerScoreLabel.text = CurrentTotalScore.CurrencyFormatForLong(ScoreCurrencyFormatSettings);
                _scoreAnim.PlayAnimation(clip, OnAnimationComplete);
            });

            NeedAnimateNewScore = false;
            IsReadyToAnimate = false;
        }

        /// <summary>
        /// Answers the hardware back button, as HardwareBackButtonResponse allows, by raising
        /// BackButtonPressed.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnPlayButtonPressed()
        {
            // Listeners receive the response the view currently holds.
            WoFDebug.Assert(TournamentResponse != null,
                "Somehow the play button is enabled when we haven't gotten a tournament response from the server!");
            PlayButtonPressed.InvokeIfNotNull(this, new PlayButtonPressedEventArgs(TournamentResponse));
        }

        private void OnLeaderboardsPressed()
        {
            LeaderboardButtonPressed.InvokeIfNotNull(this);
        }

        private void OnMorePrizesButtonPressed()
        {
            MorePrizesButtonPressed.InvokeIfNotNull(this);
        }
    }
}
