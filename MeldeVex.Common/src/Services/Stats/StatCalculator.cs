/*
 * Turns game events into dictionaries that map stat names to integer values, and each public
 * method builds and returns a new dictionary for its one event. The show-end path and the
 * turn-based game-end path both pass their turn lists to RecordStandardRoundStats, which writes
 * into the dictionary it is given. Its pvp flag chooses the per-letter key names and adds the
 * turn-based totals. Key names are string literals or come from WheelStats helpers, and most
 * single-event methods just return fixed counts of 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using MeldeVex.Common.Enums;
using MeldeVex.Common.Models;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.RoundRecord;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Models.Tournaments.Leagues;
using MeldeVex.Common.Models.Turn;
using MeldeVex.Common.Models.TurnBasedAsync;

using TorneVik.Common;

namespace MeldeVex.Common.Services.Stats
{
    /// <summary>
    /// The class has no fields, so every result depends only on the arguments of that call, and the
    /// methods can be called in any order.
    /// </summary>
    public class StatCalculator
    {
        #region Single Player

        /// <summary>
        /// Builds stat increments for a finished show. Regular shows count completions and wins,
        /// while tournament and fast-play shows count tournament progress and coins. Round detail
        /// is recorded in both cases.
        /// </summary>
        public Dictionary<string, int> RecordShowEndStats(int userId, ShowEndRequest showEndRequest, Dictionary<int,Puzzle> puzzles)
        {
            // Keys are added only when something is counted, so a stat that does not apply is
            // absent rather than set to zero.
            Dictionary<string, int> updates = new Dictionary<string, int>();

            //  If it's not a tournament puzzle OR a fast play, consider these return-visit magnet stats
            //  Else, record tournament-oriented stats
            if ((showEndRequest.TournamentId == null) && !showEndRequest.FastPlayTierId.HasValue)
            {
                // The same completion is written twice, once as the overall total and once under
                // the key for the show's location.
                updates["ShowsCompleted"] = 1;
                updates[WheelStats.ShowsCompletedFor(showEndRequest.LocationKey)] = 1;

                //  Player can win by guessing the puzzle in standard, bonus, or both
                int showsWon = 0;
                // showsWon collects wins from both this flag and a solved bonus round, and it
                // feeds Show.SolvePuzzle below.
                if (showEndRequest.DidUserWin)
                {
                    updates["ShowsWon"] = 1;
                    showsWon++;
                }

                // The null-conditional skips these keys when either the record or its Turns list
                // is null; for example, a round of 7 turns sets StandardRoundTurnsToSolve to 7.
                if (showEndRequest.PlayerStandardRecord?.Turns != null)
                {
                    if (showEndRequest.DidUserWinStandardRound)
                    {
                        updates["StandardRoundWon"] = 1;
                    }

                    // Completion is recorded whether or not the standard round was won.
                    updates["StandardRoundCompleted"] = 1;
                    updates["StandardRoundTurnsToSolve"] = showEndRequest.PlayerStandardRecord.Turns.Count;
                }

                //  PlayerBonusRecord only gets set when the player plays the bonus round
                if (showEndRequest.PlayerBonusRecord != null)
                {
                    updates["BonusRoundCompleted"] = 1;
                    updates["Show.PlayBonusRound"] = 1;

                    // A solved bonus round adds a second win to showsWon, on top of any win
                    // counted from DidUserWin.
                    if (showEndRequest.PlayerBonusRecord.Solved)
                    {
                        updates["BonusRoundWon"] = 1;
                        updates["Show.WinBonusRound"] = 1;
                        showsWon++;
                    }
                }

                // Can reach 2 when the standard and bonus rounds are both won.
                updates["Show.SolvePuzzle"] = showsWon;
            }
            else
            {
                // Tournament and fast-play shows both count as tournament puzzles; fast play also
                // adds its own key.
                updates["TournamentPuzzleCompleted"] = 1;
                if (showEndRequest.FastPlayTierId.HasValue)
                {
                    updates["FastPlaysCompleted"] = 1;
                }
                // Stays 0 when the user lost, so no TournamentMoney key is written.
                int tournamentMoneyEarned = 0;
                if (showEndRequest.DidUserWin)
                {
                    // Only prizes with the "Coins" key count, e.g. 500 + 250 coins give 750; a
                    // coin total of zero adds no key.
                    tournamentMoneyEarned = showEndRequest.PrizesWon.Where(p => p.CommodityKey == "Coins").Sum(p => p.Quantity);
                    if (tournamentMoneyEarned > 0)
                    {
                        updates["TournamentMoney"] = tournamentMoneyEarned;
                    }
                }
            }

            // Runs for every kind of show, tournament or not. The puzzles dictionary must hold
            // this record's PuzzleId, because the indexer throws KeyNotFoundException for a
            // missing key. Unlike the check above, this also runs when Turns is null, and the
            // totals are then written as zero.
            if (showEndRequest.PlayerStandardRecord != null)
            {
                RecordStandardRoundStats(
                    showEndRequest.PlayerStandardRecord.Turns,
                    updates,
                    puzzles[showEndRequest.PlayerStandardRecord.PuzzleId],
                    false);
            }

            // Each solved record with a category family sets that family's key to 1, so two solved
            // puzzles from the same family still give 1, not 2.
            if (showEndRequest.StandardRecords != null 
                && showEndRequest.StandardRecords.Count > 0)
            {
                showEndRequest.StandardRecords.ForEach(rec =>
                {
                    if (!string.IsNullOrEmpty(rec.CategoryFamily) && rec.Solved)
                    {
                        updates[WheelStats.CategoryFamily(rec.CategoryFamily)] = 1;
                    }
                });
            }

            return updates;
        }

        /// <summary>
        /// Counts spins, guesses, vowels and hints for each turn and writes totals into updates. A
        /// guess is correct when its letter appears in the puzzle's trimmed answer. Per-letter keys
        /// add to earlier values, while the Show.* totals replace them.
        /// </summary>
        private static void RecordStandardRoundStats(
            IEnumerable<Turn> turns, 
            IDictionary<string, int> updates, 
            Puzzle puzzle, 
            bool pvp)
        {
            // The counters are local and are written to updates only after every turn has been
            // read.
            int numBankrupts = 0;
            int numLoseATurns = 0;
            int numLettersGuessed = 0;
            int numLettersGuessedCorrect = 0;
            int numWheelSpins = 0;
            int numVowelsPurchased = 0;
            int numVowelsPurchasedCorrect = 0;
            int numHintsUsed = 0;
            int numHintsUsedCorrect = 0;
            int num10KLettersGuessed = 0;
            int num10KLettersGuessedCorrect = 0;
            int numTurns = 0;

            // Figure out what letter guesses were correct
            HashSet<Letter> uniqueLetters = new HashSet<Letter>(puzzle.TrimmedAnswerAsList);

            // A null turn list still writes every Show.* total as zero.
            var turnList = turns ?? Enumerable.Empty<Turn>();

            // Never reset between turns, so a letter guess is matched to the latest spin anywhere
            // earlier in the list, even a spin from a previous turn.
            SpinWheel lastSpinWheel = null;

            // Every turn adds to numTurns, even one with no actions; only pvp callers write this
            // count.
            foreach (Turn turn in turnList)
            {
                numTurns++;

                foreach (TurnAction action in turn.TurnActions)
                {
                    switch (action.Type)
                    {
                        // Every spin is counted, whatever its slice; Bankrupt and LoseATurn each
                        // add to their own counter as well.
                        case TurnActionType.SpinWheel:
                            numWheelSpins++;
                            if (action.SpinWheel.SliceType == SliceType.Bankrupt)
                            {
                                numBankrupts += 1;
                            }
                            else if (action.SpinWheel.SliceType == SliceType.LoseATurn)
                            {
                                numLoseATurns += 1;
                            }

                            //  After we're done counting this spin, store it for post-processing
                            lastSpinWheel = action.SpinWheel;
                            break;
                        // The 10K counters need an exact Amount of 10000; a spin of any other
                        // amount adds nothing to them.
                        case TurnActionType.GuessLetter:
                            numLettersGuessed++;


                            //  If we're spinning for 10K then pre-emptively increment the count of letters guessed after 10K
                            if (lastSpinWheel != null && lastSpinWheel.Amount == 10000)
                            {
                                num10KLettersGuessed++;
                            }

                            // Correctness is only membership in the answer's letter set, so
                            // guessing the same letter twice counts as correct twice.
                            if (uniqueLetters.Contains(action.Letter))
                            {
                                numLettersGuessedCorrect++;

                                //  If we're spinning for 10K then pre-emptively increment the count of letters-guessed-correct after 10K
                                if (lastSpinWheel != null && lastSpinWheel.Amount == 10000)
                                {
                                    num10KLettersGuessedCorrect++;
                                }
                            }
                            break;
                        case TurnActionType.BuyVowel:
                            numVowelsPurchased++;

                            if (uniqueLetters.Contains(action.Letter))
                            {
                                numVowelsPurchasedCorrect++;
                            }
                            break;
                        // A hint counts as correct by the same set test, but hints are not added
                        // to the per-letter keys below.
                        case TurnActionType.HintUsed:
                            numHintsUsed++;

                            if (uniqueLetters.Contains(action.Letter))
                            {
                                numHintsUsedCorrect++;
                            }
                            break;
                    }

                    //  If applicable (action.Type was GuessLetter or BuyVowel) then record the letters guessed/bought
                    if (action.Type == TurnActionType.GuessLetter || action.Type == TurnActionType.BuyVowel)
                    {
                        // Only GuessLetter and BuyVowel reach here, and the key name depends on
                        // pvp.
                        String guessedLetterKey = WheelStats.ForGuessLetter(action.Letter, pvp);
                        // The key is created at zero only when missing, so a value already in
                        // updates goes up; for example, an existing 2 becomes 3.
                        if (!updates.ContainsKey(guessedLetterKey))
                        {
                            updates[guessedLetterKey] = 0;
                        }
                        updates[guessedLetterKey] += 1;

                        // The correct-letter key is raised only for letters in the answer set,
                        // alongside the guessed-letter key above.
                        if (uniqueLetters.Contains(action.Letter))
                        {
                            String correctedLetterKey = WheelStats.ForCorrectLetter(action.Letter, pvp);
                            if (!updates.ContainsKey(correctedLetterKey))
                            {
                                updates[correctedLetterKey] = 0;
                            }
                            updates[correctedLetterKey] += 1;
                        }
                    }
                }
            }

            // These totals are assigned, not added, so writing two rounds into the same dictionary
            // keeps only the later round's values.
            updates["Show.LandOnBankrupt"] = numBankrupts;
            updates["Show.LoseATurn"] = numLoseATurns;
            updates["Show.LetterGuessed"] = numLettersGuessed;
            updates["Show.LetterGuessedCorrect"] = numLettersGuessedCorrect;
            updates["Show.SpinWheel"] = numWheelSpins;
            updates["Show.BuyVowel"] = numVowelsPurchased;
            updates["Show.BuyVowelCorrect"] = numVowelsPurchasedCorrect;
            updates["Show.HintUsed"] = numHintsUsed;
            updates["Show.HintUsedCorrect"] = numHintsUsedCorrect;
            updates["Show.10K"] = num10KLettersGuessed;
            updates["Show.10KCorrect"] = num10KLettersGuessedCorrect;

            // Only the turn-based path writes these totals; the show-end path passes false.
            if (pvp)
            {
                updates["TurnBased.TurnsTaken"] = numTurns;
                updates["TurnBased.HintsUsed"] = numHintsUsed;
            }
        }

        #endregion //  Single Player

        #region VS Play

        /// <summary>
        /// Returns stats for each player keyed by user ID. Only the winner gets a win; on a tie
        /// every player who did not win gets a tie; a player with no round gets no round stats.
        /// </summary>
        public Dictionary<int, Dictionary<string, int>> RecordTurnBasedAsyncGameEnd(TurnBasedGame game)
        {
            // Keyed by user ID, holding one stats dictionary for each player in game.Players.
            var playerRecordedStats = new Dictionary<int, Dictionary<string, int>>();

            foreach (var player in game.Players)
            {
                Dictionary<string, int> stats = new Dictionary<string, int>();

                // The winner check comes first, so a matching player gets a win even if the status
                // is Tied; a loser in a game that is not tied gets neither key.
                if (player.UserId == game.WinningPlayerId)
                {
                    stats.Add("TurnBased.Win", 1);
                }
                else if (game.Status == GameStatus.Tied)
                {
                    stats.Add("TurnBased.Tie", 1);
                }

                // A player without a round still gets an entry, holding only the win or tie key,
                // or nothing.
                if (player.Round != null)
                {
                    // The puzzle is taken from the game's round and shared by every player, while
                    // the turns come from each player's own round.
                    RecordStandardRoundStats(
                        player.Round.Turns,
                        stats,
                        game.Round.Puzzle,
                        true);
                }

                // Assigned by indexer, so if two players share a UserId, the later player's stats
                // replace the earlier ones.
                playerRecordedStats[player.UserId] = stats;
            }

            return playerRecordedStats;
        }

        #endregion //  VS Play

        public Dictionary<string, int> TurnBasedGamePlayed(int userId, TurnBasedGame game)
        {
            // Every call counts one play, whatever the turn.
            Dictionary<string, int> updates = new Dictionary<string, int>()
            {
                { "TurnBased.Play", 1 }
            };

            // Only the first two turns mark the game as a new match, so later plays add only
            // TurnBased.Play.
            if (game.CurrentTurn == 1 || game.CurrentTurn == 2)
            {
                // The two match types exclude each other, so a new match adds exactly one of these
                // keys.
                if (game.IsMatchOfTheDay)
                {
                    updates["TurnBased.MatchOfTheDay"] = 1;
                }
                else
                {
                    updates["TurnBased.SocialMatch"] = 1;
                }
            }

            return updates;
        }

        /// <summary>
        /// vanityFrameFeature defaults to false, so callers that leave it out record only
        /// TurnBased.Start.
        /// </summary>
        public Dictionary<string, int> TurnBasedGameStarted(int userId, bool vanityFrameFeature = false)
        {
            Dictionary<string, int> updates = new Dictionary<string, int>()
            {
                { "TurnBased.Start", 1}
            };

            if (vanityFrameFeature)
            {
                updates["TurnBased.Start.VanityFrame"] = 1;
            }

            return updates;
        }

        /// <summary>
        /// A fixed single count for each invite.
        /// </summary>
        public Dictionary<string, int> TurnBasedGameInvited(int userId)
        {
            Dictionary<string, int> updates = new Dictionary<string, int>()
            {
                { "TurnBased.Invite", 1 }
            };

            return updates;
        }

        /// <summary>
        /// Totals medal stats over the seasons; a season with no medal adds nothing.
        /// </summary>
        public Dictionary<string, int> RecordSeasonEndStats(int userId, IList<LeagueSeasonResult> seasonResults)
        {
            // Values accumulate across all the seasons in the list, so one call can add several
            // medals.
            Dictionary<string, int> stats = new Dictionary<string, int>();
            foreach (LeagueSeasonResult seasonResult in seasonResults)
            {
                // The null-conditional skips seasons where either TierAchieved or its Medal is
                // null.
                if (seasonResult.TierAchieved?.Medal != null)
                {
                    // The top tier is the one with the highest TierLevel. First throws
                    // InvalidOperationException when LeagueTiers is empty, so a season that has a
                    // medal needs at least one tier.
                    var maxTier =
                        seasonResult.TournamentLeagueSeason.LeagueTiers
                            .OrderByDescending(lt => lt.TierLevel).First();

                    // The tier match uses TierAchieved.TierLevel, while the medal loop below uses
                    // Medal.LeagueTier.
                    if (seasonResult.TierAchieved.TierLevel == maxTier.TierLevel)
                    {
                        if (stats.ContainsKey("MaxTierLeague"))
                        {
                            stats["MaxTierLeague"]++;
                        }
                        else
                        {
                            stats.Add("MaxTierLeague", 1);
                        }
                    }

                    // For example, a LeagueTier of 3 adds 1 to the medal keys for tiers 1, 2 and
                    // 3, and adds 3 to TournamentMedals; a value of zero or less adds nothing.
                    int tierLevel = seasonResult.TierAchieved.Medal.LeagueTier;
                    // Add the stats for the hierarchy of medals
                    for (int i = 1; i <= tierLevel; i++)
                    {
                        foreach (string statsKey in new string[] { WheelStats.TournamentMedalsFor(i), "TournamentMedals" })
                        {
                            if (stats.ContainsKey(statsKey))
                            {
                                stats[statsKey]++;
                            }
                            else
                            {
                                stats.Add(statsKey, 1);
                            }
                        }
                    }
                }
            }

            return stats;
        }

        /// <summary>
        /// Every tournament counts as entered; any type other than FreeToPlay is counted as
        /// premium.
        /// </summary>
        public Dictionary<string, int> TournamentEntered(int userId, TournamentType type)
        {
            Dictionary<string, int> stats = new Dictionary<string, int>()
            {
                { "EnterTournament", 1 }
            };

            if (type == TournamentType.FreeToPlay)
            {
                stats.Add("EnterFreeTournament", 1);
            }
            else
            {
                stats.Add("EnterPremiumTournament", 1);
            }

            return stats;
        }

        /// <summary>
        /// A negative quantity records nothing. Zero is still recorded. Keys that match no known
        /// prefix return an empty dictionary.
        /// </summary>
        public Dictionary<string, int> InventoryUpdated(int userId, string commodityKey, int quantity)
        {
            // Returning an empty dictionary is the only way this method ends without a key when
            // the quantity is negative.
            var updates = new Dictionary<string, int>();
            if (quantity < 0)
            {
                //   We don't track lost items
                return updates;
            }

            // StartsWith uses the current culture for comparison; the checks run in order, so the
            // first matching prefix decides the stat.
            if (commodityKey.StartsWith("C."))
            {
                // The quantity is assigned, not added, since a single item can give only one key.
                updates["Collectible"] = quantity;
            }
            else if (commodityKey.StartsWith("VF."))
            {
                updates["VanityFrame"] = quantity;
            }
            else if (commodityKey == "Coins")
            {
                updates["TotalMoney"] = quantity;
            }
            else if (commodityKey.StartsWith("Letter."))
            {
                updates["TotalLetters"] = quantity;
            }

            return updates;
        }

        public Dictionary<string, int> InventoryUpdated(int userId, IList<LineItemAdjustmentDto> adjustments)
        {
            // Unlike the single-item overload, values add up across items; for example,
            // adjustments C.a of 2 and C.b of 3 give Collectible 5.
            var updates = new Dictionary<string, int>();
            // Only positive adjustments are summed, so zero is dropped here but kept by the
            // single-item overload.
            foreach (var adj in adjustments.Where(adj => adj.Quantity > 0))
            {    //   We don't track lost items
                string commodityKey = adj.CommodityKey;

                if (commodityKey.StartsWith("C."))
                {
                    if (!updates.ContainsKey("Collectible"))
                    {
                        updates["Collectible"] = 0;
                    }
                    updates["Collectible"] += adj.Quantity;
                }
                else if (commodityKey.StartsWith("VF."))
                {
                    if (!updates.ContainsKey("VanityFrame"))
                    {
                        updates["VanityFrame"] = 0;
                    }
                    updates["VanityFrame"] += adj.Quantity;
                }
                else if (commodityKey == "Coins")
                {
                    if (!updates.ContainsKey("TotalMoney"))
                    {
                        updates["TotalMoney"] = 0;
                    }
                    updates["TotalMoney"] += adj.Quantity;
                }
                else if (commodityKey.StartsWith("Letter."))
                {
                    if (!updates.ContainsKey("TotalLetters"))
                    {
                        updates["TotalLetters"] = 0;
                    }
                    updates["TotalLetters"] += adj.Quantity;
                }
            }

            return updates;
        }

        /// <summary>
        /// The count is recorded as given, with no check for zero or negative values.
        /// </summary>
        public Dictionary<string, int> BuyCollectible(int userId, int count) 
        {
            return new Dictionary<string, int>()
            {
                { "BuyCollectible", count }
            };
        }

        /// <summary>
        /// One count for each gacha spin.
        /// </summary>
        public Dictionary<string, int> SpinGachaWheel(int userId)
        {
            return new Dictionary<string, int>()
            {
                { "SpinGachaWheel", 1 },
            };
        }

        /// <summary>
        /// One count for each winner-wheel spin.
        /// </summary>
        public Dictionary<string, int> SpinWinnerWheel(int userId)
        {
            return new Dictionary<string, int>()
            {
                { "SpinWinnerWheel", 1 },
            };
        }

        /// <summary>
        /// Each redemption adds to both the location-specific key and the overall total.
        /// </summary>
        public Dictionary<string, int> RedeemCollection(int userId, LocationKey locationKey) 
        {
            return new Dictionary<string, int>()
            {
                { WheelStats.RedeemCollectionFor(locationKey), 1 },
                { "RedeemCollection", 1 }
            };
        }

        /// <summary>
        /// Only the location-specific key is written, with no overall total.
        /// </summary>
        public Dictionary<string, int> ReachLocation(int userId, LocationKey locationKey) 
        {
            return new Dictionary<string, int>()
            {
                { WheelStats.ReachLocationFor(locationKey), 1 },
            };
        }

        /// <summary>
        /// One share counts once, for the sharing user only.
        /// </summary>
        public Dictionary<string, int> RecordPuzzleSharedStats(int userId)
        {
            var stats = new Dictionary<string, int>()
            {
                { "PuzzleShare.PuzzlesShared", 1 }
            };
            return stats;
        }

        public Dictionary<int, Dictionary<string, int>> RecordSharedPuzzleCompletedStats(int? creatorUserId, int playerUserId)
        {
            // Stays empty when the condition below fails, so the caller gets no entries at all.
            var playerRecordedStats = new Dictionary<int, Dictionary<string, int>>();

            // Neither user gets stats when the creator is unknown or the creator solved their own
            // puzzle.
            if (creatorUserId.HasValue && creatorUserId.Value != playerUserId)
            {
                // The player is credited with completing a shared puzzle.
                playerRecordedStats[playerUserId] = new Dictionary<string, int>()
                {
                    { "PuzzleShare.PuzzlesCompleted", 1 }
                };

                // The creator is credited with one more player for their puzzle, in a separate
                // dictionary under the creator's ID.
                playerRecordedStats[creatorUserId.Value] = new Dictionary<string, int>()
                {
                    { "PuzzleShare.Players", 1 }
                };
            }

            return playerRecordedStats;
        }

        /// <summary>
        /// Each vote cast counts once.
        /// </summary>
        public Dictionary<string, int> RecordPuzzleVoteCast(int userId)
        {
            return new Dictionary<string, int>()
            {
                { "PuzzleVotesCast", 1 }
            };
        }
    }
}
