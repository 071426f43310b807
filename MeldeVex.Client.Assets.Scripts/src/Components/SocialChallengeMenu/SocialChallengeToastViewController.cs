/*
 * Shows a toast listing social challenge matches in which the device player has something to do,
 * with one opponent profile per slot. The number of slots comes from the view's SupportedPlayers.
 * ViewDidLoad creates one child PlayerViewController in each of the view's spawn containers. Each
 * time the toast is about to appear, ViewWillAppear reads the games service's cached game list,
 * filters and sorts it, fills the slots in order and hides the unused ones. Button handlers are
 * attached only between ViewDidAppear and ViewWillDisappear. Close and More log analytics and
 * raise events for the owner, while Play may first buy a game entry and then starts the show for
 * that slot's game.
 */
using System;
using System.Collections.Generic;
using TorneVik.Common;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Managers;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    class SocialChallengeToastViewController : ViewController
    {
        /// <summary>
        /// One child player controller per slot, created in ViewDidLoad. Index i here is the same
        /// slot index the view uses and the same index into GameListItems.
        /// </summary>
        private List<PlayerViewController> OpponentVCs { get; set; }

        /// <summary>
        /// The filtered, sorted games behind the visible slots, so slot i shows GameListItems[i].
        /// PlayButtonPressedHandler and PlayTurn rely on that mapping when they turn a pressed slot
        /// back into a game.
        /// </summary>
        private List<TurnBasedGameListItem> GameListItems { get; set; }

        /// <summary>
        /// Write-only. Re-initialises the first value.Count slot controllers with the given players
        /// in order, so value.Count must not exceed OpponentVCs.Count. Slot visibility and the
        /// view's match text are left unchanged.
        /// </summary>
        public List<Common.Models.Game.Player> Players
        {
            set
            {
                for (var i = 0; i < value.Count; ++i)
                {
                    OpponentVCs[i].Init(value[i],
                                        false,
                                        PlayerViewBadgeMode.SocialChallengeLeaderBoard,
                                        false,
                                        Analytics.AnalyticModels.PlayerProfileInfo.OpenContext.MainMenu);
                }
            }
        }

        /// <summary>
        /// Raised after Close is pressed and the close is logged; the toast does not hide itself,
        /// so the subscriber must do it.
        /// </summary>
        internal event EventHandler ToastShouldClose;
        internal event EventHandler ToastShouldShowMore;

        protected override void ViewDidLoad()
        {
            ResizeChildren = true;
            var view = GetView<SocialChallengeToastView>();
            // The view receives the configured game entry cost, which is what a game request costs
            // before PlayTurn can run.
            view.Init(GameConfigurations.SocialChallenge.GameEntryCost);

            OpponentVCs = new List<PlayerViewController>();

            // Container i gets the controller that becomes OpponentVCs[i], which keeps slot
            // indices aligned across the view, the controllers and GameListItems.
            for (var i = 0; i < view.SupportedPlayers; ++i)
            {
                PlayerViewController playerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerProfileSpawnContainers[i],
                                                                                                                      false);
                playerVC.ResetLocalPosition();
                playerVC.OpenContext = Analytics.AnalyticModels.PlayerProfileInfo.OpenContext.FriendList;

                OpponentVCs.Add(playerVC);

                // The child's depth is offset by the toast view's depth, so it layers relative to
                // the toast: a child depth of 5 in a view at depth 10 becomes 15.
                playerVC.BaseDepth = playerVC.BaseDepth + view.BaseDepth;
            }

            base.ViewDidLoad();

            // Leaves GameListItems as an empty, non-null list until the first UpdateMatchShortcuts
            // fills it.
            RefreshMatchList();
        }

        protected override void ViewWillAppear()
        {
            // The slots are rebuilt from the service cache on every appearance, so they reflect
            // the games as they stand at that moment.
            UpdateMatchShortcuts(Singleton<SocialChallengeGamesService>.Instance.GameListItems);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SocialChallengeToastView>();
            // Subscribed here and removed in ViewWillDisappear, so presses reach this controller
            // only while it is shown and repeated appearances do not stack handlers.
            view.CloseButtonPressed += CloseButtonPressedHandler;
            view.MoreButtonPressed += MoreButtonPressedHandler;
            view.PlayButtonPressed += PlayButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SocialChallengeToastView>();
            view.CloseButtonPressed -= CloseButtonPressedHandler;
            view.MoreButtonPressed -= MoreButtonPressedHandler;
            view.PlayButtonPressed -= PlayButtonPressedHandler;
        }

        private void RefreshMatchList()
        {
            GameListItems = new List<TurnBasedGameListItem>();
        }

        /// <summary>
        /// Fills slots from the top of the sorted list and stops at the first game that cannot be
        /// shown, rather than skipping it. Every slot from the stopping index up is hidden.
        /// </summary>
        private void UpdateMatchShortcuts(Dictionary<string, TurnBasedGameListItem> gameListItems)
        {
            var view = GetView<SocialChallengeToastView>();

            // Keeps only games that have a current turn and are playable, then orders them with
            // the service's comparator.
            GameListItems = gameListItems.Values.Where(w => w.CurrentTurn != (int)Common.Models.Game.Player.PlayerTurn.NoTurn
                                               && w.IsGamePlayable()).ToList();
            GameListItems.Sort(SocialChallengeGamesService.GameListItemComparator);

            var opponentPlayers = new List<Common.Models.Game.Player>();

            var index = 0;
            // The index is declared outside the loop so that its final value tells the hiding loop
            // below where the empty slots begin.
            for (; index < view.SupportedPlayers; ++index)
            {
                if (GameListItems.Count <= index)
                {
                    break;
                }

                TurnBasedGameListItem gameListItem = GameListItems[index];

                // A game with no pending action ends the fill. For example, if the sorted list is
                // actionable, not actionable, actionable, only slot 0 is filled.
                if (gameListItem.DevicePlayerHasActionToPerform() == false)
                {
                    break;
                }

                var opponentId = gameListItem.GetOpponentPlayerId();

                Common.Models.Game.Player gameOpponent;

                // A game whose opponent has no cached player data also ends the fill, after
                // logging an error; slots filled before it stay shown.
                if (!Singleton<SocialChallengeGamesService>.Instance.Players.TryGetValue(opponentId, out gameOpponent))
                {
                    WoFDebug.LogError("Oh dear! Friend Game ID " + gameListItem.GameId + " you are playing doesn't have player data for opponent id " + opponentId + ". I guess we can't show the Friend Games Toast :(");
                    break;
                }

                // For a phantom game, the opponent shown is the service's copy of the player with
                // that game's phantom data appended.
                if (gameOpponent.IsInPhantomGame(gameListItem))
                {
                    gameOpponent = (Common.Models.Game.Player)Singleton<SocialChallengeGamesService>.Instance.AppendPhantomDataToPhantomPlayer(gameListItem,
                                                                                                                                                 gameOpponent);
                }

                opponentPlayers.Add(gameOpponent);

                OpponentVCs[index].Init(gameOpponent,
                                        false,
                                        PlayerViewBadgeMode.SocialChallengeLeaderBoard,
                                        false,
                                        Analytics.AnalyticModels.PlayerProfileInfo.OpenContext.MainMenu);
                // Made visible explicitly because the hiding loop may have hidden this slot during
                // an earlier refresh.
                OpponentVCs[index].SetViewIsVisible(true, true);

                // The slot's text comes from the service's match title. The last argument tells
                // the view whether this game is still a request waiting for an answer.
                view.SetPlayer(index,
                                Singleton<SocialChallengeGamesService>.Instance.GetMatchTitleDescription(gameListItem),
                                gameListItem.MustRespondToGameRequest());
            }

            // Hides the remaining slots. For example, with 3 supported slots and 1 filled, index
            // is 1, so slots 1 and 2 are hidden.
            for (var i = index; i < view.SupportedPlayers; ++i)
            {
                OpponentVCs[i].SetViewIsVisible(false, false);
            }
        }

        private void CloseButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            Singleton<AnalyticsService>.Instance.TrackSocialChallengeToastClosed(SocialChallengeMenuSettings.AnalyticsToastClose.Close);
            ToastShouldClose.InvokeIfNotNull(this);
        }

        private void MoreButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            Singleton<AnalyticsService>.Instance.TrackSocialChallengeToastClosed(SocialChallengeMenuSettings.AnalyticsToastClose.OpenMenu);
            ToastShouldShowMore.InvokeIfNotNull(this);
        }

        private void PlayButtonPressedHandler(object sender, PlayButtonPressedEventArgs eventArgs)
        {
            var index = eventArgs.Index;
            // A request the player has not yet answered needs a paid entry first. The turn is
            // played only if the purchase callback reports success; on failure nothing happens.
            if (GameListItems[index].MustRespondToGameRequest())
            {
                Singleton<SocialChallengeGamesService>.Instance.PurchaseGameEntry(delegate(bool success)
                    {
                        if (success)
                        {
                            Singleton<AnalyticsService>.Instance.TrackSocialChallengeMatchEntry();
                            PlayTurn(index);
                        }
                    }
                );
                // Returning here keeps the turn from starting before, or without, a successful
                // purchase.
                return;
            }

            PlayTurn(index);
        }

        private void PlayTurn(int index)
        {
            // Starting a show counts as closing the toast, with the start-show reason.
            Singleton<AnalyticsService>.Instance.TrackSocialChallengeToastClosed(SocialChallengeMenuSettings.AnalyticsToastClose.StartShow);
            // The service performs the next action for this slot's game. Its completion callback
            // then asks GameManager to create the social challenge show.
            Singleton<SocialChallengeGamesService>.Instance.PlayNextActionInShow(GameListItems[index], 
                delegate(TurnBasedGameListItem challengeInfo)
            {
                GameManager.Instance.CreateSocialChallengeShow(GameListItems[index]);
            });

        }

    }

}
