using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Results;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Bonus;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnBasedChallenge;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.OTO;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Category;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.PuzzleVote;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.RoundRecord;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Client.Services;
using TorneVik.Common;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace MeldeVex.Client.Assets.Scripts.Services.Show
{
    using Show = MeldeVex.Common.Models.Shows.Show;
    public class ShowService : Singleton<ShowService>, IDomainEventHandler,
        IDomainEventHandler<UserInfoUpdatedEvent>, IDomainEventHandler<UserAvatarBinaryChangedEvent>,
        IDomainEventHandler<UserLoggedOutEvent>
    {
        private bool _useCachedCurrentShow;

        private ShowModel _cachedCurrentShowInfo;
        private ShowModel _currentShow;

        [Obsolete("Use instance property to access singleton", true)]
        public ShowService()
        {
        }

        public bool UseCachedCurrentShow
        {
            get => _useCachedCurrentShow;
            set
            {
                _useCachedCurrentShow = value;
                _cachedCurrentShowInfo = value ? _currentShow : null;
            }
        }

        public ShowModel CurrentShow
        {
            get => UseCachedCurrentShow ? _cachedCurrentShowInfo : _currentShow;
            private set
            {
                if (_currentShow != null)
                {
                    PreviousShow = _currentShow;
                }

                _currentShow = value;
            }
        }

        public ShowModel PreviousShow { get; private set; }

        public void Initialize()
        {
            DomainEvents.RegisterDomainEventHandler(this);
        }

        public bool IsStandardRoundBase => !IsRoundNull &&
                                            Singleton<ShowService>.Instance.CurrentShow.CurrentRound is
                                                StandardRoundModelBase;

        public bool IsStandardRound => !IsRoundNull &&
                                       Singleton<ShowService>.Instance.CurrentShow.CurrentRound is StandardRoundModel;

        public bool IsTurnBasedChallengeRound => !IsRoundNull && Singleton<ShowService>.Instance.CurrentShow.CurrentRound is
            TurnBasedChallengeRoundModel;

        public bool IsTournamentShow => CurrentShow != null && CurrentShow.ShowType == ShowType.Tournament;

        public bool IsFastPlayTournamentShow => IsTournamentShow && CurrentShow.IsFastTournament;

        public bool IsWorldTourShow => CurrentShow != null && CurrentShow.ShowType == ShowType.WorldTourRandom;

        public bool IsSpecialDestinationShow => CurrentShow != null && CurrentShow.ShowType == ShowType.SpecialDestination;

        public bool IsBonusRound => !IsRoundNull && Singleton<ShowService>.Instance.CurrentShow.CurrentRound is BonusModel;

        public bool IsPuzzleShareRound => !IsRoundNull && CurrentShow.ShowType == ShowType.PuzzleShareTossUp;

        public bool IsRoundNull =>
            Singleton<ShowService>.Instance.CurrentShow == null || Singleton<ShowService>.Instance.CurrentShow.CurrentRound == null;

        private bool IsHintsTrialShow { get; set; }

        public bool NeedShowHintsTrialTutorial => IsWorldTourShow && IsStandardRound && IsHintsTrialShow
                                                                  && !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.HintsTrial);

        public bool NeedShowEditPlayerNameTutorial => !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.EnterPlayerName)
                                                      && Singleton<TutorialService>.Instance.ShowEditNameTutorial
                                                      && !Singleton<TutorialService>.Instance.InPreShow;

        public bool CanCompleteEditPlayerNameTutorial => Singleton<TutorialService>.Instance.AfterSecondShow
                                                         || Singleton<FacebookService>.Instance.IsFacebookConnected
                                                         || Singleton<AchievementService>.Instance.AchievementData.XP >
                                                         Singleton<AchievementService>.Instance.TotalXpNeededForLevel(2);

        public bool CanShowCategoryBoost =>
            GameConfigurations.CategoryBoost.Enabled &&
            Singleton<AchievementService>.Instance.AchievementData.Level >= GameConfigurations.CategoryBoost.UnlockLevel &&
            Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.CategoryBoost) &&
            !IsFastPlayTournamentShow &&
            CurrentShow.Show.CategoryBoostCost != null &&
            CategoryBoostLeftCount != null &&
            CategoryBoostLeftCount > 0;

        public int? CategoryBoostLeftCount => CurrentShow.CategorytBoostLeft;

        public int WinStreakLevelForCurrentShow => CurrentShow.Show.StreakLevel;

        public void CreatePuzzleShareShow(Show show, SharedPuzzle sharedPuzzle, Action<Error> onComplete)
        {
            WoFDebug.Assert(show != null, "You are trying to create a TossUp with a null show.");

            CurrentShow = new ShowModel(show, ShowType.PuzzleShareTossUp, null, null)
            {
                CurrentSharedPuzzle = sharedPuzzle
            };

            if (CurrentShow != null)
            {
                CurrentShow.AdvanceToNextRound();
            }

            CoEx.SafeCall(onComplete, null);
        }

        public void CreateHintsTrialShow(int locationId, string showName, ShowType showType, Action<Error> onComplete)
        {
            CreateShow(locationId, null, showName, null, null, showType, "SAME LETTER",
                       error =>
                       {
                           IsHintsTrialShow = error == null;
                           CoEx.SafeCall(onComplete, error);
                       });
        }

        public void CreateShow(int locationId, string showName, ShowType showType, Action<Error> onComplete)
        {
            CreateShow(locationId, null, showName, null, null, showType, null, onComplete);
        }

        public void CreateShow(int puzzleId, Action<Error> onComplete)
        {
            CreateShow(0, puzzleId, "Specific Puzzle", null, null, ShowType.WorldTourRandom, null, onComplete);
        }

        public WheelNetworkRequest CreateShow(int locationId, string tournamentId, string tournamentName,
                                              Action<Error> onComplete,
                                              NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateShow(locationId, null, tournamentName, tournamentId, null, ShowType.Tournament, null, onComplete, priority);
        }

        public WheelNetworkRequest CreateShow(int? fastPlayTierId, string tournamentName, Action<Error> onComplete,
                                              NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var location = Singleton<LocationService>.Instance.GetLocation(LocationKey.FastTournament, true);
            return CreateShow(location.Id, null, tournamentName, null, fastPlayTierId, ShowType.Tournament, null, onComplete, priority);
        }

        private WheelNetworkRequest CreateShow(int locationId, int? puzzleId, string showName, string tournamentId,
                                               int? fastPlayTierId,
                                               ShowType showType,
                                               string showCategory,
                                               Action<Error> onComplete,
                                               NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            IsHintsTrialShow = false;

            WheelNetworkRequest updateInventoryRequest = Singleton<InventoryService>.Instance.UpdateInventory(null, default(NetworkRequestPriority));

            var createRequest = WheelNetworkRequestFactory.CreateShow(
                new ShowCreateRequest
                {
                    LocationId = locationId,
                    PuzzleId = puzzleId,
                    TournamentId = tournamentId,
                    FastPlayTierId = fastPlayTierId,
                    Category = showCategory
                },

                response =>
                {
                    OnShowCreate(response.Data, showType);

                    if (CurrentShow != null)
                    {
                        CurrentShow.TournamentId = tournamentId;
                        CurrentShow.FastPlayTierId = fastPlayTierId;
                        CurrentShow.Name = showName;
                        CurrentShow.AdvanceToNextRound();
                    }

                    if (!response.IsSuccess)
                    {
                        WoFDebug.LogError(response.Error.Message + ": " + response.Error.ErrorCode + "\n" +
                                          response.Error.StackTrace);
                    }
                    onComplete?.Invoke(response.Error);
                }, priority);

            updateInventoryRequest.DependsOn = createRequest;

            WheelNetworkService.QueueNetworkRequest(createRequest);

            return createRequest;
        }

        public void CreateSocialChallengeShow(TurnBasedGame game, int locationId, string showName)
        {
            // Sanity check - make sure the current player is the device user's player.
            // If this assert fails, then something has gone severely wrong.
            bool gameOver = game.IsGameOver;
            WoFDebug.Assert(gameOver || game.CurrentPlayer != null && game.CurrentPlayer.UserId == Singleton<UserService>.Instance.DeviceUserDtoId,
                            "Trying to play device player's turn when they are not the current player!");

            var devicePlayer = SocialChallengeGamesService.GetDevicePlayer(game);
            var otherPlayer = game.GetOtherPlayer(devicePlayer.UserId);

            if (game.IsPhantom)
            {
                var phantomType = game.PhantomUserType;

                if (phantomType == PhantomUserType.Facebook)
                {
                    otherPlayer = (TurnBasedPlayer)Singleton<SocialChallengeGamesService>.Instance.AppendPhantomDataToPhantomPlayer(game);
                }
            }

            // Build up this show from the TurnBasedGame json
            var players = new List<Player>
            {
                devicePlayer,
                otherPlayer
            };

            var show = new Show
            {
                ShowId = game.GameId,
                Players = players,
                StandardRound = gameOver ? null : game.Round,
                LocationId = locationId,
                LootConfig = game.LootConfig,
                PrizeWedgeLootConfigs = game.PrizeWedgeLootConfigs
            };

            OnShowCreate(show, ShowType.SocialChallenge, game);
            CurrentShow.AdvanceToNextRound();
        }

        public void CreateTutorialShow(Action onComplete = null)
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:ShowService.CreateTutorialShow()::CreateStandardRoundTutorialShow");
            Show show = StandardRoundTutorialShow.CreateStandardRoundTutorialShow();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:ShowService.CreateTutorialShow()::OnShowCreate");
            OnShowCreate(show, ShowType.Tutorial);
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:ShowService.CreateTutorialShow()::AdvanceToNextRound");
            CurrentShow.AdvanceToNextRound();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:ShowService.CreateTutorialShow()::onComplete");
            CoEx.SafeCall(onComplete);
            WoFDebug.Profiler.EndSample();
        }

        private void OnShowCreate(Show show, ShowType showType, TurnBasedGame turnBasedGame = null)
        {
            if (show == null)
            {
                return;
            }

            // In non-tutorial games, make sure we're assigning random vanity items to the
            // phantoms.
            for (var i = 1; i < show.Players.Count; i++)
            {
                show.Players[i].PlayerType = PlayerType.Bot;
            }

            if (!show.IsTutorial() && showType != ShowType.SocialChallenge)
            {
                AssignRandomVanityItems(show);
            }

            var location = Singleton<LocationService>.Instance.GetLocation(show.LocationId, true);

            var collectiblesWonInShow = location == null ? new List<Collectible>() : Singleton<InventoryService>.Instance.GetAllPossibleCollectibles(location.Key);
            var ownedCollectibles = collectiblesWonInShow.Where(c => c.IsOwned())
                                                         .ToDictionary(kvp => kvp.Key, kvp => kvp.OwnedCount());

            var showModel = new ShowModel(show, showType, ownedCollectibles, collectiblesWonInShow);

            if (turnBasedGame != null)
            {
                showModel.TurnBasedGame = turnBasedGame;
            }

            CurrentShow = showModel;
        }

        private void AssignRandomVanityItems(Show show)
        {
            var vanityFrames = Singleton<InventoryService>.Instance.GetAllPossibleVanityFrames();

            if (vanityFrames.IsNullOrEmpty())
            {
                WoFDebug.LogError("Couldn't find any vanity frames");
                return;
            }

            foreach (var player in show.Players)
            {
                if (player.UserId != show.DevicePlayer.UserId)
                {
                    var index = Random.Range(0, vanityFrames.Count);
                    player.VanityItems = new VanityItems { VanityFrameCommodityKey = vanityFrames[index].Key };
                }
            }
        }

        public void EndRound(BonusModel bonusRound)
        {
            var playerSolveTime = bonusRound.PlayerSolveTime;
            var player = bonusRound.RoundPlayers.First(p => p.UserId == CurrentShow.Show.DevicePlayer.UserId);

            var results = new RoundResult
                          {
                              RoundId = bonusRound.RoundId,
                              Puzzle = bonusRound.Puzzle,
                              Players = new List<ResultPlayer>
                                        {
                                            new ResultPlayer(player, 0, playerSolveTime)
                                        }
                          };

            CurrentShow.DeviceBonusRecord = new RoundRecordBonus(CurrentShow.Show.DevicePlayer.UserId, bonusRound.Puzzle.PuzzleId)
            {
                Solved = bonusRound.PlayerSolvedPuzzle,
                TimeToSolve = results.Players[0].SolveTime,
                GuessedLetters = bonusRound.GetOriginalGuessedLetters(false)
            };

            if (bonusRound.PlayerSolvedPuzzle && !IsPuzzleShareRound)
            {
                WoFDebug.Assert(bonusRound.PrizesSupposedToWin != null, "Prizes should be already set in BonusPrizeReveal View.");
                CurrentShow.AwardBonusPrizes(bonusRound.PrizesSupposedToWin);
            }

            CurrentShow.ShowResult.AddRoundResult(results);

            RoundHasEnded(bonusRound);
        }

        public void EndRound(StandardRoundModel standardRound)
        {
            standardRound.IsComplete = true;
            CurrentShow.StandardRecords = standardRound.RoundRecords.ToList();

            var solveOrderTimes = standardRound.GetSolveOrder();

            var resultPlayers = new List<ResultPlayer>();
            foreach (var player in standardRound.RoundPlayers)
            {
                var resultPlayer = new ResultPlayer(player, standardRound.TurnNumberForRealPlayer,
                                                    solveOrderTimes.FindIndex(kvp => kvp.Key == player.UserId));

                if (!CurrentShow.IsTutorial &&
                    Singleton<UserService>.Instance.DeviceUserDtoId == player.UserId &&
                    resultPlayer.Money > 0)
                {
                    CurrentShow.AwardPrize(new Prize("Coins", resultPlayer.Money), false);
                }

                resultPlayers.Add(resultPlayer);
            }

            resultPlayers.Sort((ResultPlayer a, ResultPlayer b) => { return a.SolveOrder.CompareTo(b.SolveOrder); });

            var roundResult = new RoundResult
                              {
                                  RoundId = standardRound.RoundId,
                                  Puzzle = standardRound.Puzzle,
                                  Players = resultPlayers
                              };

            CurrentShow.ShowResult.AddRoundResult(roundResult);

            RoundHasEnded(standardRound);
        }

        public void EndRound(TurnBasedChallengeRoundModel turnBasedChallengeRound)
        {
            turnBasedChallengeRound.IsComplete = true;

            var game = turnBasedChallengeRound.TurnBasedGame;
            var resultPlayers = new List<ResultPlayer>();

            var devicePlayerUserId = Singleton<UserService>.Instance.DeviceUserDtoId;

            // First player should always be device player
            WoFDebug.Assert(turnBasedChallengeRound.RoundPlayers[0].UserId == devicePlayerUserId,
                            "1st player should always be device player for Social Challenge");
            var otherPlayer = game.GetOtherPlayer(devicePlayerUserId);

            var devicePlayerTurnCount = turnBasedChallengeRound.TurnNumberForRealPlayer;
            var otherPlayerTurnCount = otherPlayer?.Round?.Turns.Count;
            var devicePlayerWon = !otherPlayerTurnCount.HasValue || (otherPlayerTurnCount.HasValue && !(otherPlayerTurnCount.Value < devicePlayerTurnCount));

            var resultPlayer = new ResultPlayer(turnBasedChallengeRound.RoundPlayers[0], devicePlayerTurnCount, devicePlayerWon ? 0 : 1);
            resultPlayers.Add(resultPlayer);

            if (otherPlayerTurnCount != null)
            {
                var otherResultPlayer = new ResultPlayer(turnBasedChallengeRound.RoundPlayers[1], otherPlayerTurnCount.Value, devicePlayerWon ? 1 : 0);
                if (!devicePlayerWon)
                {
                    resultPlayers.Insert(0, otherResultPlayer);
                }
                else
                {
                    resultPlayers.Add(otherResultPlayer);
                }
            }

            var roundResult = new RoundResult
                              {
                                  RoundId = turnBasedChallengeRound.RoundId,
                                  Puzzle = turnBasedChallengeRound.Puzzle,
                                  Players = resultPlayers
                              };

            CurrentShow.ShowResult.AddRoundResult(roundResult);

            RoundHasEnded(turnBasedChallengeRound);
        }

        private void RoundHasEnded(RoundBase round)
        {
            Singleton<AchievementService>.Instance.RoundHasEnded(CurrentShow, round);
            AnalyticsGameInfoManager.Instance.TrackRoundEnd(CurrentShow);
            Singleton<TutorialService>.Instance.RoundHasEnded(CurrentShow);
        }

        public Cost GameRoundEntryRoundCostForCurrentShow
        {
            get
            {
                if (CurrentShow != null)
                {
                    switch (CurrentShow.ShowType)
                    {
                        case ShowType.SocialChallenge:
                            return GameConfigurations.SocialChallenge.GameEntryCost;
                        case ShowType.PuzzleShareTossUp:
                            return GameConfigurations.PuzzleShare.GameEntryCost;
                    }
                }
                else
                {
                    WoFDebug.LogError("Trying to fetch entry round cost from a show that does not exist");
                }

                return new Cost("Energy", 1);
            }
        }

        public Cost BonusRoundEntryCostForCurrentShow
        {
            get
            {
                if (CurrentShow == null)
                {
                    WoFDebug.LogError("Trying to fetch bonus round cost from a show that does not exist");
                    return new Cost("Diamonds", 1);
                }

                if (CurrentShow.ShowType == ShowType.SocialChallenge)
                {
                    return GameConfigurations.SocialChallenge.BonusEntryCost;
                }

                if (CurrentShow.ShowType == ShowType.Tournament)
                {
                    return GameConfigurations.Tournament.BonusEntryCost;
                }

                var bonusRoundCostLevelToCosts = GameConfigurations.WorldTour.BonusEntryCosts;
                if (!bonusRoundCostLevelToCosts.TryGetValue(CurrentShow.Show.LocationId.ToString(CultureInfo.InvariantCulture),
                                                            out var price))
                {
                    if (!bonusRoundCostLevelToCosts.TryGetValue("0", out price))
                    {
                        WoFDebug.LogError("Bonus Round Entry Cost is garbage in A/B test and/or admin tool. Throw a cone of silence at Morgan");
                        price = new Cost("Diamonds", 1);
                    }
                }

                return price;
            }
        }

        public ResultPlayer DevicePlayerLastRoundResult
        {
            get
            {
                WoFDebug.Assert(CurrentShow != null, "Why show is null when we still in show");
                var lastRound = CurrentShow.ShowResult.LastRound;
                WoFDebug.Assert(lastRound != null, "Why LastRound is null? We should only call this function after standard round.");

                var devicePlayerResult = lastRound.GetPlayerById(Singleton<UserService>.Instance.DeviceUserDtoId);
                return devicePlayerResult;
            }
        }

        public void AwardPuzzlePrizeForBonusBuyIn()
        {
            var result = DevicePlayerLastRoundResult;

            if (!result.SolvedFirst && !CurrentShow.IsTutorial && result.MoneyEarned > 0)
            {
                CurrentShow.AwardPrize(new Prize("Coins", result.MoneyEarned), false);
            }
        }

        public void AwardMidShowPrize(Prize awardPrize, Action onComplete)
        {
            var midShowPrizeRequest = WheelNetworkRequestFactory.SaveMidShowPrize(
                CurrentShow.Show.ShowId, new List<Prize> { awardPrize }, response =>
                {
                    if (response.IsSuccess)
                    {
                        CoEx.SafeCall(onComplete);
                    }
                    else
                    {
                        Singleton<AlertService>.Instance.AlertUser(
                            AlertType.Acknowledgment,
                            "Connection Error",
                            "If you do not finish this game, the prize you earned may be lost due to network difficulties.",
                            alertresponse => { CoEx.SafeCall(onComplete); },
                            alertCategory: AlertCategory.Normal);
                    }
                });

            WheelNetworkService.QueueNetworkRequest(midShowPrizeRequest);
        }

        public void AbandonGame()
        {
            if (CurrentShow != null && CurrentShow.ShowType == ShowType.SocialChallenge)
            {
                Singleton<SocialChallengeGamesService>.Instance.ForfeitCurrentGame(null);
            }

            CurrentShow = null;
        }

        public void EndRoundFromShowAbort()
        {
            if (CurrentShow.CurrentRound is StandardRoundModel)
            {
                EndRound((StandardRoundModel)CurrentShow.CurrentRound);
            }
        }

        public WheelNetworkRequest EndShow(Action<Response<ShowEndResponseBase>> onComplete, bool fromShowAbort = false,
                                           NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            if (CurrentShow.ShowType != ShowType.PuzzleShareTossUp)
            {
                Singleton<InventoryService>.Instance.AddUnseenCollectibles(Singleton<LocationService>.Instance.GetLocationKeyForId(CurrentShow.Show.LocationId), CurrentShow.PrizesWon);
            }

            var updateInventory = CurrentShow.ShowType == ShowType.Tournament ||
                                  CurrentShow.ShowType == ShowType.SocialChallenge ||
                                  fromShowAbort;

            Action<Response<ShowEndResponseBase>> updateInventoryWrapper = response =>
            {
                CoEx.SafeCall(onComplete, response);

                if (updateInventory)
                {
                    Singleton<InventoryService>.Instance.UpdateInventory(null, NetworkRequestPriority.High);
                }
            };

            if (CurrentShow.ShowType == ShowType.SocialChallenge)
            {
                return EndTurnBasedChallengePlayerTurn(updateInventoryWrapper);
            }

            if (CurrentShow.ShowType == ShowType.PuzzleShareTossUp)
            {
                return EndPuzzleShareShow(updateInventoryWrapper);
            }

            return EndShowDefault(updateInventoryWrapper, fromShowAbort, priority);
        }

        private WheelNetworkRequest EndShowDefault(Action<Response<ShowEndResponseBase>> onComplete, bool fromShowAbort,
                                                   NetworkRequestPriority priority)
        {
            Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.ThankForPlayingMeldeVex);

            List<Prize> prizesWon = null;

            if (CurrentShow.TurnBasedGame == null)
            {
                prizesWon = CurrentShow.PrizesWon;
            }
            else
            {
                prizesWon = new List<Prize>();
            }

            int playerUserDtoId = CurrentShow.ShowResult.LeadingPlayer.UserId;

            if (fromShowAbort)
            {
                EndRoundFromShowAbort();
                playerUserDtoId = CurrentShow.Show.Players.First(player => player.UserId != Singleton<UserService>.Instance.DeviceUserDtoId).UserId;
            }

            var showEndRequest = new ShowEndRequest(Singleton<UserService>.Instance.DeviceUserDtoId,
                                 CurrentShow.Show.ShowId)
            {
                StandardRecords = CurrentShow.StandardRecords != null ? CurrentShow.StandardRecords.ToList() : null,
                PlayerBonusRecord = CurrentShow.DeviceBonusRecord,
                PrizesWon = prizesWon,
                TournamentId = CurrentShow.TournamentId,
                FastPlayTierId = CurrentShow.FastPlayTierId,
                IsDebugSolve = CurrentShow.ShowResult.IsDebugSolve,
                WinningUserId = playerUserDtoId,
                LocationId = CurrentShow.Show.LocationId,
                ActualOutcome = CurrentShow.ShowResult.DeducedOutcome,
                SuggestedOutcome = CurrentShow.Show.BotTuning == null ? ShowOutcome.Fate : CurrentShow.Show.BotTuning.ShowOutcome,
                IsFirstBonusRoundCompleted = Singleton<OTOService>.Instance.IsBoxTrialEnabled
                                             && !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.BonusRoundBoxTrial)
            };

            var showEndNetwork = WheelNetworkRequestFactory.EndShow(showEndRequest, response =>
            {
                ShowEndCheckSuccess(response.IsSuccess, response.Error);

                if (response.Data != null)
                {
                    if (response.Error == null)
                    {
                        Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.BonusRoundBoxTrial);
                        response.Data.TournamentId = CurrentShow.TournamentId;
                        response.Data.ShowType = CurrentShow.ShowType;
                        response.Data.LocationId = CurrentShow.Show.LocationId;
                        response.Data.TurnBasedGame = CurrentShow.TurnBasedGame;

                        DomainEvents.Raise(new ShowEndEvent(showEndRequest, CurrentShow));
                        CurrentShow = null;
                    }

                    if (!response.Data.PrizesWon.IsNullOrEmpty())
                    {
                        foreach (var prize in response.Data.PrizesWon)
                        {
                            WoFDebug.Log("credited: " + prize.CommodityKey + " x " + prize.Quantity);
                        }
                    }
                }

                ShowEndInvokeResponseCallback(onComplete, response.IsSuccess, response.Error, response.Data);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(showEndNetwork);

            return showEndNetwork;
        }

        private WheelNetworkRequest EndTurnBasedChallengePlayerTurn(Action<Response<ShowEndResponseBase>> onComplete)
        {
            ShowEndResponseBase data = new ShowEndResponse
                                       {
                                           LocationId = CurrentShow.Show.LocationId,
                                           ShowType = ShowType.SocialChallenge,
                                           TurnBasedGame = CurrentShow.TurnBasedGame,
                                           PrizesWon = new List<Prize>()
                                       };

            ShowEndInvokeResponseCallback(
                turnBasedResponse =>
                {
                    TurnBasedChallengeResponseComplete(turnBasedResponse, onComplete);
                },
                true, null, data);
            return null;
        }

        private WheelNetworkRequest EndPuzzleShareShow(Action<Response<ShowEndResponseBase>> onComplete)
        {
#if CYMETEC_DEV || CYMETEC_TEST
            if (Singleton<PuzzleShareService>.Instance.IsPuzzleFake(CurrentShow.CurrentSharedPuzzle) &&
                !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.DebugPuzzleShare))
            {
                Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.DebugPuzzleShare);

                ShowEndResponseBase data = new ShowEndResponse
                                           {
                                               LocationId = CurrentShow.Show.LocationId,
                                               ShowType = CurrentShow.ShowType,
                                               PrizesWon = new List<Prize>()
                                           };

                ShowEndInvokeResponseCallback(onComplete, true, null, data);
                return null;
            }
#endif

            float solveTime = CurrentShow.DeviceBonusRecord.TimeToSolve;

            Singleton<PuzzleShareService>.Instance.CompleteSharedPuzzle(CurrentShow.CurrentSharedPuzzle.Id, solveTime,
                (sharedPuzzle, error) =>
                {
                    var success = (error == null);
                    ShowEndCheckSuccess(success, error);

                    Response<ShowEndResponseBase> response = null;
                    if (error == null)
                    {
                        var prizes = new List<Prize>();

                        ShowEndResponseBase data = new ShowEndResponse
                                                   {
                                                       LocationId = CurrentShow.Show.LocationId,
                                                       ShowType = CurrentShow.ShowType,
                                                       PrizesWon = prizes
                                                   };

                        response = data;

                        CurrentShow = null;
                    }

                    ShowEndInvokeResponseCallback(onComplete, success, error, response);
                });
            return null;
        }

        private void TurnBasedChallengeResponseComplete(Response<ShowEndResponseBase> response,
                                                        Action<Response<ShowEndResponseBase>> onComplete)
        {
            if (CurrentShow.TurnBasedGame.IsGameOver)
            {
                Singleton<AnalyticsService>.Instance.LastTransactionContext = TransactionInfo.TransactionContext.ShowEnd;
                Singleton<AnalyticsService>.Instance.TrackShowEnd(response, CurrentShow);
            }

            CurrentShow = null;

            CoEx.SafeCall(onComplete, response);
        }

        private static void ShowEndCheckSuccess(bool isSuccess, Error error)
        {
            if (!isSuccess)
            {
                WoFDebug.LogError($"{error.ErrorCode} : {error.Message}");

                if (error.StackTrace != null)
                {
                    WoFDebug.LogError(error.StackTrace);
                }
            }
        }

        private static void ShowEndInvokeResponseCallback(Action<Response<ShowEndResponseBase>> callback, bool isSuccess, Error error,
                                                          ShowEndResponseBase responseData)
        {
            var responseEvent = new Response<ShowEndResponseBase>
            {
                Data = responseData,
                Error = error,
                IsSuccess = isSuccess
            };

            callback?.Invoke(responseEvent);
        }

        public void EndTutorialShow(Action onComplete)
        {
            onComplete();
            CurrentShow = null;
        }

        public void ChangeCategory(Action<Error> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var showId = CurrentShow.Show.ShowId;
            var changeCategoryNetwork = WheelNetworkRequestFactory.ChangeCategory(showId,
                                                                                  response =>
                                                                                  {
                                                                                      if (response.Error != null)
                                                                                      {
                                                                                          WoFDebug.LogErrorFormatted("CHANGE CATEGORY ERROR: {0}", response.Error);
                                                                                          Singleton<AlertService>.Instance.AlertGenericNetworkError(response.Error,
                                                                                               () =>
                                                                                               {
                                                                                                   CoEx.SafeCall(onComplete, response.Error);
                                                                                               });
                                                                                      }
                                                                                      else
                                                                                      {
                                                                                          WoFDebug.Log($"CHANGE CATEGORY SUCCESS: {response.Data}");

                                                                                          var cost = CurrentShow.Show.CategoryBoostCost;
                                                                                          WoFDebug.Assert(cost.HasValue, "Changing category without cost.");
                                                                                          Singleton<InventoryService>.Instance.AdjustInventoryLocally("Diamonds",
                                                                                                  -cost.Value);

                                                                                          var showModel = response.Data.Show;
                                                                                          CurrentShow.ChangeRound(showModel.StandardRound);
                                                                                          CurrentShow.Show.CategoryBoostCost = showModel.CategoryBoostCost;
                                                                                          CurrentShow.Show.MaxCategoryBoostChangeLimit = showModel.MaxCategoryBoostChangeLimit;
                                                                                          CurrentShow.Show.BotTuning = showModel.BotTuning;
                                                                                          CurrentShow.CategoryBoostCount = response.Data.CategoryBoostCount;

                                                                                          Singleton<AnalyticsService>.Instance.TrackCategoryChanged(CurrentShow, cost.Value);

                                                                                          CoEx.SafeCall(onComplete, null);

                                                                                          DomainEvents.Raise(new CategoryChangedEvent());
                                                                                      }
                                                                                  },
                                                                                  priority);
            WheelNetworkService.QueueNetworkRequest(changeCategoryNetwork);
        }

        public void Reset()
        {
            CurrentShow = null;
        }

        public int CurrentShowRankIfSolveNow(Player player)
        {
            return 1;
        }

        public WheelNetworkRequest VotePuzzle(int puzzleId, PuzzleVoteType voteType, Action<Error> onComplete = null)
        {
            var request = new VoteRequest
                          {
                              PuzzleId = puzzleId,
                              PuzzleVote = voteType
                          };

            var votePuzzleNetwork = WheelNetworkRequestFactory.VotePuzzle(request,
                                                                          response =>
                                                                          {
                                                                              if (!response.IsSuccess)
                                                                              {
                                                                                  WoFDebug.LogError(response.Error.Message + ": " +
                                                                                                    response.Error.ErrorCode + "\n" +
                                                                                                    response.Error.StackTrace);
                                                                              }
                                                                              else
                                                                              {
                                                                                  var userId = Singleton<UserService>.Instance.DeviceUserDtoId;
                                                                                  var stat = Singleton<UserStatsService>.Instance.StatCalculator.RecordPuzzleVoteCast(userId);
                                                                                  Singleton<UserStatsService>.Instance.ApplyStatUpdates(stat);
                                                                              }

                                                                              CoEx.SafeCall(onComplete, response.Error);
                                                                          });

            WheelNetworkService.QueueNetworkRequest(votePuzzleNetwork);

            return votePuzzleNetwork;
        }

        public void Handle(UserInfoUpdatedEvent evt)
        {
            if (CurrentShow != null)
            {
                CurrentShow.Show.DevicePlayer.DisplayName = evt.User.GetDisplayName();
            }
        }

        public void Handle(UserAvatarBinaryChangedEvent evt)
        {
            if (CurrentShow != null && evt.AvatarData != null)
            {
                CurrentShow.Show.DevicePlayer.CachedProfilePicture = evt.AvatarData;
            }
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            CurrentShow = null;
        }
    }
}
