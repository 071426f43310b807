/*
 * Tracks the state of one show as it is played: which round comes next, the prizes won, bonus
 * round eligibility, and counters and records that other screens read. The constructor turns the
 * show's standard and bonus round data into a queue, standard first. AdvanceToNextRound pops from
 * that queue and wraps each raw round in the model type that plays it. A social challenge show
 * gets a turn-based model for its standard round, so TurnBasedGame must be set first. AddRound and
 * ChangeRound let round data be added or replaced after construction.
 */
namespace MeldeVex.Client.Assets.Scripts.Contexts.Show {
    using System.Collections.Generic;
    using System.Linq;
    using Common.Enums;
    using Common.Models.Game;
    using Common.Models.Locations;
    using Common.Models.PuzzleShare;
    using Common.Models.Round;
    using Common.Models.RoundRecord;
    using Common.Models.Shows;
    using Common.Models.Shows.Prizes;
    using Common.Models.TurnBasedAsync;
    using Components.Results;
    using Components.Rounds.Bonus;
    using Components.Rounds.Standard;
    using Components.Rounds.TurnBasedChallenge;
    using Extensions.CymetecExtensions;
    using Models.Commodities;
    using Services.Inventory;
    using Services.Locations;
    using TorneVik.Common;
    using TorneVik.Common.PrizeBoxes;

    public class ShowModel {
        /// <summary>
        /// Backing field for TurnBasedGame; the property setter also pushes the value into
        /// ShowResult.
        /// </summary>
        private TurnBasedGame _turnBasedGame;

        public enum BonusRoundEntry {
            Skipped = 0,
            Earned = 1,
            Purchased = 2,
            Incentivized = 3
        }

        /// <summary>
        /// CurrentRound stays null and CurrentRoundNumber stays 0 until the first
        /// AdvanceToNextRound call. Bonus entry starts as Earned, so IsValidForBonusRound is
        /// already true before any purchase choice is recorded.
        /// </summary>
        public ShowModel(Show show, ShowType showType, IDictionary<string, int> ownedCollectiblesForLocation, IList<Collectible> allCollectiblesForLocation) {
            Show = show;
            ShowType = showType;
            ShowResult = showType == ShowType.SocialChallenge ? new SocialChallengeShowResult() : new ShowResult(show.DevicePlayer, show.Players);
            RoundQueue = GetQueueOfRounds(show);
            // RoundPuzzleTypes and TotalRoundNumber are captured once here, so rounds added later
            // through AddRound do not show up in them.
            RoundPuzzleTypes = RoundQueue.Select(r => r.Puzzle.PuzzleType.ToString()).ToArray();
            TotalRoundNumber = RoundQueue.Count;
            CurrentRoundNumber = 0;

            PrizesWon = new List<Prize>();
            PrizesWonBeforeEndShowBonuses = new List<Prize>();

            PurchasedBonusRound = BonusRoundEntry.Earned;
            EnteredBonusRound = false;
        }

        public Show Show { get; private set; }

        public ShowType ShowType { get; set; }

        public ShowResultBase ShowResult { get; private set; }

        public RoundBase CurrentRound { get; private set; }

        private Queue<RoundBase> RoundQueue { get; set; }

        public List<Prize> PrizesWon { get; private set; }

        public List<Prize> PrizesWonBeforeEndShowBonuses { get; private set; }

        public List<Prize> BonusPrizesWonFromAds { get; set; }

        /// <summary>
        /// Peeks without dequeuing. An empty queue yields the PuzzleType cast from 9999 instead of
        /// letting Peek throw.
        /// </summary>
        public PuzzleType NextRoundType { get { return RoundQueue.Count > 0 ? RoundQueue.Peek().Puzzle.PuzzleType : (PuzzleType)9999; } }

        public int TotalRoundNumber { get; private set; }

        public int CurrentRoundNumber { get; private set; }

        public string[] RoundPuzzleTypes { get; private set; }

        public bool EnteredBonusRound { get; set; }

        public bool IsTutorial { get { return Show.IsTutorial(); } }

        public string TournamentId { get; set; }
        public int? FastPlayTierId { get; set; }
        public bool IsFastTournament { get { return FastPlayTierId.HasValue; } }

        public SharedPuzzle CurrentSharedPuzzle { get; set; }

        public int CategoryBoostCount { get; set; }

        /// <summary>
        /// Remaining category boosts are the limit minus the boosts used, e.g. a limit of 3 with 1
        /// used gives 2. Null means the show sets no limit, and nothing here keeps the result from
        /// going below zero.
        /// </summary>
        public int? CategorytBoostLeft {
            get {
                if (Show.MaxCategoryBoostChangeLimit.HasValue) {
                    return Show.MaxCategoryBoostChangeLimit.Value - CategoryBoostCount;
                }

                return null;
            }
        }

        /// <summary>
        /// The setter only works for shows built with ShowType.SocialChallenge, because only then
        /// does the constructor create a SocialChallengeShowResult for the value to be copied into.
        /// </summary>
        public TurnBasedGame TurnBasedGame {
            get { return _turnBasedGame; }
            set {
                _turnBasedGame = value;
                SocialChallengeShowResult scs = ShowResult as SocialChallengeShowResult;
                WoFDebug.Assert(scs != null, "ShowResult needs to be a SocialChallengeShowResult!");
                scs.TurnBasedGame = value;
            }
        }

        public string Name { get; set; }

        public int PassiveBonusAmount { get; set; }

        public List<RoundRecordStandard> StandardRecords { get; set; }

        public RoundRecordStandard DeviceHumanStandardRecord { get { return StandardRecords.GetValueOrNull(0); } }

        public RoundRecordBonus DeviceBonusRecord { get; set; }

        public BonusRoundEntry PurchasedBonusRound { get; private set; }

        public bool TutorialFreeBonusRoundAccess { get; set; }

        public RoundResult LastRound { get { return ShowResult.LastRound; } }

        public bool IsSocialChallengeShowSummaryReview {
            get {
                return (TurnBasedGame != null && TurnBasedGame.ShowedGameResults);
            }
        }

        public bool IsSocialChallengeGameOver {
            get {
                return (TurnBasedGame != null && TurnBasedGame.IsGameOver);
            }
        }

        public List<Letter> LettersGuessedAtRoundEnd { get; set; }
        public List<Letter> LettersGuessedByPlayerAtRoundEnd { get; set; }

        /// <summary>
        /// The counter goes up before the dequeue, so the first call makes the round number 1. Once
        /// the queue is empty, CurrentRound becomes null while the counter keeps rising.
        /// </summary>
        public void AdvanceToNextRound() {
            CurrentRoundNumber++;
            CurrentRound = GetNextRoundFromQueue();
        }

        public bool IsPlayerUser(Player player) {
            return player.UserId == Show.DevicePlayer.UserId;
        }

        /// <summary>
        /// The bonus round is open if any one of these holds: the entry was not recorded as
        /// Skipped, the device player is winning, or tutorial access is granted.
        /// </summary>
        public bool IsValidForBonusRound() {
            return (PurchasedBonusRound != BonusRoundEntry.Skipped || ShowResult.IsDevicePlayerWinning || TutorialFreeBonusRoundAccess);
        }

        public bool IsBonusRoundNext() {
            return (NextRoundType == PuzzleType.BonusRound && IsValidForBonusRound());
        }

        public void OnEnteredBonusRound(BonusRoundEntry purchaseType) {
            PurchasedBonusRound = purchaseType;
        }

        /// <summary>
        /// Draws a random standard prize from the show's loot config. Returns null and logs an
        /// error when there is no loot config or it yields no prize.
        /// </summary>
        public Prize GetAndCycleNextPrize() {
            var rewardContent = Show.LootConfig?.GetStandardRandomPrize();
            if (rewardContent == null) {
                WoFDebug.LogError("Unable to award standard round prize! Are prizes not configured correctly on the server?");
                return null;
            }

            return new Prize(rewardContent.CommodityKey, rewardContent.Quantity);
        }

        /// <summary>
        /// Money slices must match a config on both slice type and amount; other slice types match
        /// on type alone. List.Find takes the first match, and null is returned when the show has
        /// no wedge configs or none matches.
        /// </summary>
        public Prize GetWheelWedgePrize(Slice slice) {
            List<WedgeLootConfigDto> wedgeLootConfigs = Show.PrizeWedgeLootConfigs;

            if (!wedgeLootConfigs.IsNullOrEmpty()) {
                WedgeLootConfigDto wedgeLootConfig = null;

                if (slice.Type == SliceType.Money) {
                    wedgeLootConfig = wedgeLootConfigs.Find(config => config.SliceType == slice.Type && config.Amount == slice.Amount);
                } else {
                    wedgeLootConfig = wedgeLootConfigs.Find(config => config.SliceType == slice.Type);
                }

                if (wedgeLootConfig != null) {
                    var rewardContent = wedgeLootConfig.Loot.GetStandardRandomPrize();
                    return new Prize(rewardContent.CommodityKey, rewardContent.Quantity);
                }
            }

            return null;
        }

        public List<Prize> GetNextBonusPrizeSet(SliceType sliceType) {
            var rewardContent = Show.LootConfig?.GetBonusRandomPrize();
            if (rewardContent == null) {
                WoFDebug.LogError("Unable to award bonus round prize! Are prizes not configured correctly on the server?");
                return null;
            }

            return new List<Prize> { new Prize(rewardContent.CommodityKey, rewardContent.Quantity) };
        }

        /// <summary>
        /// Every prize here is awarded as a bonus prize, so it goes into PrizesWon but not into
        /// PrizesWonBeforeEndShowBonuses.
        /// </summary>
        public void AwardBonusPrizes(List<Prize> prizes) {
            foreach (var p in prizes) {
                AwardPrize(p, true);
            }
        }

        /// <summary>
        /// Zero-quantity prizes are dropped. Each remaining prize goes into PrizesWon through the
        /// no-duplicate helper, and non-bonus prizes also go into the before-bonuses list.
        /// </summary>
        public void AwardPrize(Prize awardPrize, bool isBonusPrize) {
            if (awardPrize.Quantity == 0) {
                return;
            }

            // INVENTORY
            InventoryService.AddPrizeNoDuplicateCommodities(PrizesWon, awardPrize);
            if (!isBonusPrize) {
                InventoryService.AddPrizeNoDuplicateCommodities(PrizesWonBeforeEndShowBonuses, awardPrize);
            }
        }

        /// <summary>
        /// Returns 0 instead of a user id when the show has at most one player or the index is past
        /// the end, e.g. index 3 with 3 players gives 0.
        /// </summary>
        public int GetOpponentId(int opponentIndex) {
            if (Show.Players.Count <= 1 || Show.Players.Count <= opponentIndex) {
                return 0;
            }

            return Show.Players[opponentIndex].UserId;
        }

        /// <summary>
        /// Looks the money up by user id, so an out-of-range index asks ShowResult about id 0.
        /// </summary>
        public int GetOpponentMoney(int opponent) {
            int userId = GetOpponentId(opponent);
            return ShowResult.GetMoneyOfPlayerWithId(userId);
        }

        #region Round Queue Helpers

        /// <summary>
        /// The standard round is queued before the bonus round, and either is skipped when null, so
        /// the queue holds zero to two rounds.
        /// </summary>
        private static Queue<RoundBase> GetQueueOfRounds(Show show) {
            var roundQueue = new Queue<RoundBase>();

            if (show.StandardRound != null) {
                roundQueue.Enqueue(show.StandardRound);
            }

            if (show.BonusRound != null) {
                roundQueue.Enqueue(show.BonusRound);
            }

            return roundQueue;
        }

        /// <summary>
        /// Converts the dequeued raw round into a playable model. A social challenge standard round
        /// becomes a turn-based challenge model, which asserts that TurnBasedGame is set; other
        /// standard rounds and bonus rounds get their own models. An empty queue or an unrecognized
        /// round type gives null.
        /// </summary>
        private RoundBase GetNextRoundFromQueue() {
            var nextRound = RoundQueue.Count > 0 ? RoundQueue.Dequeue() : null;

            if (nextRound is StandardRound && ShowType == ShowType.SocialChallenge) {
                WoFDebug.Assert(this.TurnBasedGame != null, "TurnBasedGame was never set for Social Challenge Show!");
                return new TurnBasedChallengeRoundModel(this, nextRound as StandardRound, this.TurnBasedGame);
            } else if (nextRound is StandardRound) {
                return new StandardRoundModel(this, nextRound as StandardRound);
            } else if (nextRound is BonusRound) {
                return new BonusModel(this, nextRound as BonusRound);
            }

            return null;
        }

        /// <summary>
        /// Stores the round in the Show's slot for its type, asserting that slot was empty, then
        /// appends it to the queue so it plays after any rounds still waiting. Types other than
        /// standard and bonus go to ThrowException.
        /// </summary>
        public void AddRound(RoundBase round) {
            if (round is StandardRound) {
                WoFDebug.Assert(Show.StandardRound == null, "Already have a standard round!");
                Show.StandardRound = round as StandardRound;
            } else if (round is BonusRound) {
                WoFDebug.Assert(Show.BonusRound == null, "Already have a bonus round!");
                Show.BonusRound = round as BonusRound;
            } else {
                WoFDebug.ThrowException("Round type " + round.GetType().Name + " not supported by AddRound!");
            }

            RoundQueue.Enqueue(round);
        }

        /// <summary>
        /// Looks the location up through the location service and copies its id onto the show. The
        /// assert covers the case where the service returns no location.
        /// </summary>
        public void ChangeLocation(LocationKey locationKey) {
            Location loc = Singleton<LocationService>.Instance.GetLocation(locationKey, false);
            WoFDebug.Assert(loc != null, "Trying to switch location to a locked one");
            Show.LocationId = loc.Id;
        }

        /// <summary>
        /// Replaces the show's round data of the matching type, and rebuilds CurrentRound only when
        /// the current round is of that same type. The queue is left alone, so a round still
        /// waiting in it keeps the old object; other round types are ignored.
        /// </summary>
        public void ChangeRound(RoundBase round) {
            if (round is StandardRound) {
                Show.StandardRound = round as StandardRound;
                if (CurrentRound is StandardRound) {
                    CurrentRound = new StandardRoundModel(this, Show.StandardRound);
                }
            } else if (round is BonusRound) {
                Show.BonusRound = round as BonusRound;
                if (CurrentRound is BonusRound) {
                    CurrentRound = new BonusModel(this, Show.BonusRound);
                }
            }
        }

        #endregion
    }
}
