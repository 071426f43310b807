/*
 * Runs a two-tab social challenge menu: a play list and a history list are created as child view
 * controllers and switched by a tab controller, alongside a help button and a leaderboard child
 * opened on demand. The menu never removes itself; it raises PopViewController with a follow-up
 * action that then starts a show, opens the request screen, or returns to the root state. If Init
 * supplied a finished game's response, a skippable coroutine started on appearance runs three
 * steps in order: claim and animate pending prizes, show a result popup when the player lost, then
 * a rank change popup unless a rematch began. The history tab badge counts games the device user
 * can nudge and is recomputed after the games service refreshes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.EventLobby;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.HeadToHead;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;
using ObjectExtensions = MeldeVex.Client.Assets.Scripts.Extensions.ObjectExtensions;
using JetBrains.Annotations;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
	/// <summary>
	/// The stack owner listens to PopViewController and receives the next navigation step inside
	/// the event args.
	/// </summary>
	public class SocialChallengeMenuViewController : ViewController, IStackViewController
	{
		/// <summary>
		/// Raised through InvokeIfNotNull, so nothing happens and no follow-up callback runs when
		/// there are no subscribers.
		/// </summary>
		[UsedImplicitly]
		public event EventHandler<PopViewControllerEventArgs> PopViewController;
		
		/// <summary>
		/// Raised only from the callback passed with PopViewController, so it fires only if the pop
		/// listener runs that callback.
		/// </summary>
		[UsedImplicitly]
		public event EventHandler GoToRequestSocialChallenge;

		private HelpButtonViewController HelpButtonVC { get; set; }
		private TabController<ITabContents> TabController { get; set; }
		private List<ITabContents> TabbedScrollViewControllers { get; set; }
		
		private LeaderboardsTabViewController LeaderboardsVC { get; set; }
		/// <summary>
		/// Index of the tab shown first; 0 is the play tab because it is added to the list first.
		/// </summary>
		private int InitialTabIndex { get; set; }

		/// <summary>
		/// Read by Co_ShowPrizesAndPopups; null skips the prize and result steps. It is not cleared
		/// after use.
		/// </summary>
		private ShowEndResponseBase PreviousShowEndResponse { get; set; }

		private SocialChallengePlayScrollViewController PlayViewController { get; set; }
		
		/// <summary>
		/// Write-only badge setter that does nothing when the view is not available.
		/// </summary>
		private int HistoryBadge
		{
			set
			{
				var view = GetView<SocialChallengeMenuView>();
				if (view != null)
				{
					view.HistoryBadge = value;
				}
			}
		}

		/// <summary>
		/// Call before the view appears, because the coroutine started in ViewDidAppear reads the
		/// stored response; the default null leaves only the rank change check.
		/// </summary>
		public void Init(ShowEndResponseBase previousShowEndResponse = null)
		{
			PreviousShowEndResponse = previousShowEndResponse;
		}
		
		public override NavigationContentType NavigationContentType
		{
			get { return NavigationContentType.ClaimControl; }
		}
		
		public override NavigationHeaderStateRequest GetHeaderStateRequest()
		{
			return new NavigationHeaderStateRequest(Components.PlayerHeader.HeaderConfig.Collapsed(), false);
		}

		protected override void ViewDidLoad()
		{
			// Tab contents are added in tab order, so the play list sits at index 0 and the
			// history list at index 1.
			TabbedScrollViewControllers = new List<ITabContents>();
			InitialTabIndex = 0;
			HistoryBadge = 0;
			SocialChallengeMenuView view = GetView<SocialChallengeMenuView>();
			view.Init();
		
			AddViewControllerPanel(1, true);
			Transform tabContainer = view.TabContentContainer.transform;

			// create play view controller
			PlayViewController = ViewControllerExtensions.InstantiateUiViewController<SocialChallengePlayScrollViewController>(null, false);
			// Picking a game row pops this menu and then creates a show for that game.
			PlayViewController.DestinationSelectionForTurn = DestinationSelectionForTurnHandler;
			PlayViewController.GoToRequestSocialChallenge += StartNewGamePressedHandler;
			PlayViewController.LeaderboardsOpened += LeaderboardOpenedHandler;
			AddChild(PlayViewController, tabContainer);
			TabbedScrollViewControllers.Add(PlayViewController);

			// create history view controller
			SocialChallengeHistoryScrollViewController historyViewController = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeHistoryScrollViewController>(null, false);
			AddChild(historyViewController, tabContainer);
			TabbedScrollViewControllers.Add(historyViewController);
			
			// Built only after both tab contents are in the list, starting on InitialTabIndex.
			TabController = new TabController<ITabContents>(
				TabbedScrollViewControllers,
				view.Tabs,
				InitialTabIndex
			);

			HelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(view.HelpButtonSpawnContainer.transform);
			HelpButtonVC.Setup(HelpShiftSettings.SocialId, view.HelpButtonSpawnContainer);
			
			// The error argument is ignored; the badge is recomputed from the current state
			// whether or not the refresh succeeded.
			SocialChallengeGamesService.Instance.RefreshData(error =>
			{
				UpdateHistoryCount();
			});			
		}
		
		protected override void ViewWillAppear()
		{
			TutorialService.Instance.CompletePrompt(TutorialPrompt.OpenedSocialChallenges);
		}
		
		protected override void ViewDidAppear()
		{
			var view = GetView<SocialChallengeMenuView>();
			// Subscribed here and removed in ViewWillDisappear, so repeated appearances do not
			// attach duplicate handlers.
			view.BackButtonPressed += BackButtonPressedHandler;
			view.TabPressed += TabPressedHandler;
			SkippableCoroutineHelper.StartSkippableCoroutine(this, Co_ShowPrizesAndPopups());
		}
		
		protected override void ViewDidDisappear()
		{
			SocialChallengeGamesService.Instance.FlushGameHideRequests();
		}

		private IEnumerator Co_ShowPrizesAndPopups()
		{
			// Show any new reward commodity prizes from the end-game results
			var waitingForPrizes = false;
			// Becomes true only when ClaimPrizes found pending rewards and finished showing them;
			// it gates the result popup below.
			var claimedPrizes = false;
			if (PreviousShowEndResponse != null)
			{
				waitingForPrizes = true;
				ClaimPrizes(PreviousShowEndResponse, claimed =>
				{
					claimedPrizes = claimed;
					waitingForPrizes = false;
				});
			}

			// Wait for reward prizes to pop up
			while (waitingForPrizes)
			{
				yield return null;
			}
			
			// Show the result page if the game is completed and player lost
			var waitingForResultPopup = false;
			var rematchStarted = false; // Don't show other popup if starting rematch
			if (claimedPrizes && PreviousShowEndResponse != null)
			{
				var game = PreviousShowEndResponse.TurnBasedGame;
				if (game.IsGameCompletedAndDevicePlayerLost() && GameConfigurations.SocialChallenge.RivalryPopupEnabled)
				{
					var resultVC = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeResultViewController>();
					resultVC.Init(game);
				
					// Shared by both popup exits: removes the popup, releases the wait loop below
					// and refreshes the inventory.
					Action onPopupClosed = () =>
					{
						ViewManager.Instance.RemoveViewController(resultVC);
						waitingForResultPopup = false;
						InventoryService.Instance.UpdateInventory();
					};
				
					resultVC.PopupClosed += (object sender, EventArgs args) =>
					{
						onPopupClosed();
					};
					// The flag is set so the rank change popup is skipped after a rematch.
					resultVC.RematchStarted += (object sender, EventArgs args) =>
					{
						onPopupClosed();
						rematchStarted = true;
					};
					ViewManager.Instance.AddViewController(resultVC);
					waitingForResultPopup = true;
				}
			}
			
			// wait for result popup
			while (waitingForResultPopup)
			{
				yield return null;
			}
		
			// Show rank up/down popup if no rematch
			if (!rematchStarted)
			{
				// Yielding the nested coroutine keeps this coroutine alive until the rank popup
				// step finishes.
				yield return SkippableCoroutineHelper.StartSkippableCoroutine(this, Co_ShowSocialChallengeRankChangePopup());
			}
		}

		protected override void ViewWillDisappear()
		{
			var view = GetView<SocialChallengeMenuView>();
			view.BackButtonPressed -= BackButtonPressedHandler;
			view.TabPressed -= TabPressedHandler;
			TutorialService.Instance.HidePrompt();
		}

		/// <summary>
		/// Counts nudgeable games; for example, four games of which two pass CanNudge for the
		/// device user give a badge of 2.
		/// </summary>
		private void UpdateHistoryCount()
		{
			var currentState = SocialChallengeGamesService.Instance.GetCurrentState();
			var games = currentState.Games;
			
			var nudgeCount = 0;
			foreach (var game in games)
			{
				var currentUserId = UserService.Instance.DeviceUserDtoId;
				if (game.Value.CanNudge(currentUserId))
				{
					nudgeCount++;
				}
			}
			HistoryBadge = nudgeCount;
		}

		private void DestinationSelectionForTurnHandler(TurnBasedGameListItem game)
		{ 
			// The show is created only when the pop listener runs the callback; on failure the
			// games list menu is shown again with analytics tracking turned off.
			ObjectExtensions.InvokeIfNotNull(PopViewController, this,
				new PopViewControllerEventArgs(() =>
				{
					GameManager.Instance.CreateSocialChallengeShow(game, success =>
					{
						if (!success)
						{
							GameManager.Instance.ShowSocialChallengeMenuGamesList(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DontTrack);
						}
					});
				}));
		}
		
		private void LeaderboardOpenedHandler(object sender, EventArgs args)
		{
			// Only one leaderboard view exists at a time; dismissing it removes the child and
			// clears this field.
			if (LeaderboardsVC == null)
			{
				LeaderboardsVC = ViewControllerExtensions.InstantiateUiViewController<LeaderboardsTabViewController>();
				LeaderboardsVC.StartTabCategory = LeaderboardsConstants.LeaderboardsTabCategory.HeadToHead;
				LeaderboardsVC.DismissView = () =>
				{
					RemoveChild(LeaderboardsVC);
					LeaderboardsVC = null;
				};
				// Added without a container transform, unlike the tab contents.
				AddChild(LeaderboardsVC);
			}
		}
		
		#region Event Handlers

		private void BackButtonPressedHandler(object sender, EventArgs args)
		{			
			// Inside one manual transition: hide this view, ask the listener to pop with no
			// follow-up action, then go back to the root state.
			ViewManager.Instance.ManualTransition(() =>
			{
				SetViewIsVisible(false, false);
				
				// pop the PopViewController event to hide the sc menu.
				ObjectExtensions.InvokeIfNotNull(PopViewController, this,
					new PopViewControllerEventArgs(null, false));
				
				// open lobby
				GameManager.Instance.ReturnToRootState();
			});
		}
		
		private void StartNewGamePressedHandler(object sender, EventArgs args)
		{	
			GoToRequestSocialChallengeScreen();
		}

		private void TabPressedHandler(object sender, TabPressedEventArgs args)
		{
			TabController.Activate(args.TabIndex);
		}
		
		#endregion

		private void GoToRequestSocialChallengeScreen()
		{
			ObjectExtensions.InvokeIfNotNull(PopViewController, this,
				new PopViewControllerEventArgs(() =>
				{
					ObjectExtensions.InvokeIfNotNull(GoToRequestSocialChallenge, this);
				}));
			// The tutorial prompt is completed at once, before the request screen event fires from
			// the pop callback.
			TutorialService.Instance.CompletePrompt(TutorialPrompt.ClickedNewSocialChallenge);
		}

		private bool IsCachedMetaDataValid()
		{
			return SocialChallengeLeaderboardsService.Instance.IsDataUpToDate;
		}

		private IEnumerator Co_ShowSocialChallengeRankChangePopup()
		{
			// we can wait for a bit if needed
			if(!IsCachedMetaDataValid())
			{
				UIService.Instance.ShowActivityIndicator("Saving");
				// Polls every 0.1 seconds for about one second; on timeout it hides the indicator,
				// logs an error and ends without a popup.
				var giveUpTime = Time.time + 1f; // Give up in 1 second
				while(!IsCachedMetaDataValid())
				{
					if (Time.time >= giveUpTime)
					{
						UIService.Instance.HideActivityIndicator();
						WoFDebug.LogError("Giving up on cached metadata");
						yield break;
					}
					yield return new UnskippableWaitForSeconds(0.1f);
				}
				UIService.Instance.HideActivityIndicator();
			}
			
			// Past this point the cached status is up to date, so its rank is used as the current
			// one.
			var playerStatus = SocialChallengeLeaderboardsService.Instance.LocalCachedMetaGameStatusResponse.PlayerStatus;
			var playerRankNumber = playerStatus.Rank;
			var playerRank = SocialChallengeLeaderboardsService.Instance.GetRank(playerRankNumber);
			var isHighestRank = SocialChallengeLeaderboardsService.Instance.IsHighestRank(playerRankNumber);
			
			// No popup when the rank equals the last recorded one, unless it is the highest rank,
			// which continues to the time check.
			if(playerRankNumber == SocialChallengeLeaderboardsService.Instance.LocalPlayerLastChangedRank && !isHighestRank)
			{
				yield break;
			}
			
			// only show the popup if the rank change happened shortly after cycle start (to filter out rank changes discovered days/cycles later)
			var cycleStartTime = SocialChallengeLeaderboardsService.Instance.LocalCachedMetaGameStatusResponse.CycleStart;
			// Example: with a configured 60 minutes and a cycle start of 12:00 UTC, the popup
			// shows only before 13:00 UTC, and only if the last recorded rank change is earlier
			// than the cycle start.
			var rankChangePopupExpiredTime = cycleStartTime.AddMinutes(GameConfigurations.SocialChallenge.Leaderboards.TimeBeforeRankChangePopupExpiredToShow);
			var lastRankChangedTime = SocialChallengeLeaderboardsService.Instance.LocalPlayerLastRankChangedTime;
			if(DateTime.UtcNow < rankChangePopupExpiredTime && lastRankChangedTime < cycleStartTime)
			{			
				// Treated as a promotion when the stored rank number is less than or equal to the
				// new one; a null view name uses the popup's default view, otherwise the demotion
				// layout.
				var promotion = SocialChallengeLeaderboardsService.Instance.LocalPlayerLastChangedRank <= playerRank.Rank;
				
				AnalyticsService.Instance.TrackSocialChallengeRankChange(playerRank);
				// Storing the new rank makes the equality check above return early next time for
				// the same rank.
				SocialChallengeLeaderboardsService.Instance.LocalPlayerLastChangedRank = playerRank.Rank;
				
				var player = PlayerProfileService.Instance.LocalPlayerProfile.Player;
				var viewName = promotion ? null : "SocialChallengeDemotionPopupView";
				var rankChangePopupVC = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeRankChangePopupViewController>(viewName);
				rankChangePopupVC.Init(playerRank, player.TruncatedDisplayName());
			
				ViewManager.Instance.AddViewController(rankChangePopupVC);
			}
		}
		
		private void ClaimPrizes(ShowEndResponseBase showEndResponse, Action<bool> onComplete)
		{
			// A null result means nothing to show, and onComplete receives false.
			var rewards = SocialChallengeGamesService.Instance.GetPendingRewardsToShowForGame(showEndResponse.TurnBasedGame);
			if (rewards != null)
			{
				// Example: a multiplier of 1.25 gives (0.25 × 100) = 25 percent, 1.0 gives 0; the
				// int cast truncates, so a value of 25.9 becomes 25.
				var rematchBonusPercent = (int)((showEndResponse.TurnBasedGame.Config.RivalryScoreMultiplier - 1f) * 100f);
				var cashBonusPercent = 0;
				// The percent stays 0 when the user has no buff of this type.
				var cashBonus = BuffInventoryService.Instance.FindUserBuffCommodity("H2HCashBonus") as H2HCashBonus;
				if (cashBonus != null)
				{
					cashBonusPercent = cashBonus.Percent;
				}
				// Pending rewards are cleared before the animation begins.
				SocialChallengeGamesService.Instance.ClearPendingRewardsToShow();
				ShowRewards(rewards, rematchBonusPercent, cashBonusPercent, () => onComplete.SafeCall(true));
			}
			else
			{
				onComplete.SafeCall(false);
			}
		}

		private void ShowRewards(List<Prize> prizes, int rematchBonusPercent = 0, int cashBonusPercent = 0, Action onComplete = null)
		{
			SkippableCoroutineHelper.StartSkippableCoroutine(this, Co_ShowRewards(prizes, rematchBonusPercent, cashBonusPercent, onComplete));
		}
		
		private IEnumerator Co_ShowRewards(List<Prize> prizes, int rematchBonusPercent = 0, int cashBonusPercent = 0, Action onComplete = null)
		{
			// Blocks input for the whole reward sequence; removed just before the final
			// leaderboard update.
			var blockerVC = this.InstantiateChildUiViewController<InputBlockerViewController>();

			// First calculate the amount of H2H currency and get the rewards view ready.
			var h2hCurrency = 0;
			// Sums every prize with this key, so prizes of 50 and 30 give 80.
			foreach (var prize in prizes)
			{
				if (prize.CommodityKey == "H2HCurrency")
				{
					h2hCurrency += prize.Quantity;
				}
			}
			
			MetaGameStatusResponse metaGameStatus = null;
			var waitingForMetaGameStatus = false;
			// The status request and the reward animation happen only when H2H currency was won;
			// otherwise the method goes straight to the update below.
			if (h2hCurrency > 0)
			{
				waitingForMetaGameStatus = true;
				SocialChallengeLeaderboardsService.Instance.GetMetaGameStatusUpdated(resultState =>
				{
					waitingForMetaGameStatus = false;
					metaGameStatus = resultState;
				});
				
				var layoutName = "RewardH2HView";
				var overrideDuration =  0f;
				string textBelowReward = null;
				
				// The rematch label shows both bonuses added together, so 25 and 10 give "35%
				// REMATCH"; cash alone gives "10% CASH"; neither leaves no text.
				if (rematchBonusPercent > 0)
				{
					textBelowReward = "{0}% REMATCH".FormatText(rematchBonusPercent + cashBonusPercent);
				}
				else if (cashBonusPercent > 0)
				{
					textBelowReward = "{0}% CASH".FormatText(cashBonusPercent);
				}
				
				var view = GetView<SocialChallengeMenuView>();
				// The status request runs while this animation plays, and the loop below waits for
				// whichever finishes last.
				yield return SkippableCoroutineHelper.StartSkippableCoroutine(this, RewardService.Instance.Co_AnimateCommodities(prizes, view.transform, true, overrideDuration, layoutName, textBelowReward));
			}
			
			while (waitingForMetaGameStatus)
			{
				yield return null;
			}
			if (metaGameStatus != null && h2hCurrency > 0)
			{
				// The meter runs from the returned cycle earnings to that value plus the won
				// currency, for example 120 to 200 after winning 80.
				var cachedPrevCycleEarnings = metaGameStatus.PlayerStatus.CycleEarnings;
				var cachedValueCycleEarnings = cachedPrevCycleEarnings + h2hCurrency;
				
				// If we know how many H2H point this won us, show the progress meter moving up
				var currentRank = SocialChallengeLeaderboardsService.Instance.GetCachedLocalPlayerRank();
				var challengeForCurrentRank = currentRank.Challenge;
				if (cachedValueCycleEarnings > cachedPrevCycleEarnings)
				{
					// The ratio is 1 when the earlier earnings are below the current rank's
					// challenge and 0 otherwise; for example, a challenge of 150 with 120 earned
					// gives 1.
					var ratio = cachedPrevCycleEarnings < challengeForCurrentRank ? 1f : 0;
					var waitingForRobotAnimation = true;
					PlayViewController.ApplyProgressToView(currentRank.Rank, cachedPrevCycleEarnings, cachedValueCycleEarnings, ratio, () =>
					{
						waitingForRobotAnimation = false;
					});
					while (waitingForRobotAnimation)
					{
						yield return null;
					}
				}
			}
			RemoveChild(blockerVC);
			
			UIService.Instance.ShowActivityIndicator("Saving results");
			// onComplete runs only after the leaderboard update calls back, so the ClaimPrizes
			// caller waits through the save as well.
			SocialChallengeLeaderboardsService.Instance.Update(true, () =>
			{
				UIService.Instance.HideActivityIndicator();
				onComplete.SafeCall();
			});	
		}
	}
}
