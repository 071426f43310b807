/*
 * Drives one achievement row: it pushes the tier list into its view, listens for progress and
 * completion domain events, and turns a claim press into either a sponsored-ad flow or a direct
 * claim. Handlers are registered in ViewWillAppear and removed in ViewDidDisappear, so events
 * reach the row only between those calls. A claim builds a Prize list from the achievement's
 * rewards. It then either queues the claim and shows the reward summary at once, or, when a vanity
 * frame is among the prizes or an ad was watched, waits for the service to send pending claims
 * first. Both paths end by marking the view claimed and raising
 * AchievementCompletedAndClaimedHandler.
 */
using System;
using System.Collections.Generic;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
	public class AchievementEntryViewController : ViewController, IDomainEventHandler,
		IDomainEventHandler<AchievementProgressMadeEvent>,
		IDomainEventHandler<AchievementCompleteEvent>
	{
		private List<Achievement> _achievementsForMetric;

		/// <summary>
		/// Raised with this controller as sender after a claim's rewards are shown and the view is
		/// marked claimed, on both the immediate path and the pending-claim path.
		/// </summary>
		internal EventHandler AchievementCompletedAndClaimedHandler;

		public List<Achievement> AchievementsForMetric
		{
			get { return _achievementsForMetric; }
			// Setting the list also hands it to the view's AchievementTier, keeping the two in
			// step; reading returns only the stored field.
			set
			{
				_achievementsForMetric = value;

				AchievementEntryView view = GetView<AchievementEntryView>();
				view.AchievementTier = _achievementsForMetric;
			}
		}

		protected override void ViewDidLoad()
		{
			GetView<AchievementEntryView>().Init();
		}

		protected override void ViewWillAppear()
		{
			DomainEvents.RegisterDomainEventHandler(this);

			GetView<AchievementEntryView>().ClaimAchievementHandler += ClaimPrizePressedHandler;
		}

		protected override void ViewDidDisappear()
		{
			DomainEvents.UnregisterDomainEventHandler(this);

			GetView<AchievementEntryView>().ClaimAchievementHandler -= ClaimPrizePressedHandler;
		}

		public void Handle(AchievementProgressMadeEvent evt)
		{
			// Only events for the achievement the view currently shows are applied, and the
			// displayed value is previous progress plus the increment, e.g. 3 + 2 shows 5.
			if (evt.Achievement.Id == GetView<AchievementEntryView>().ActiveAchievement.Id)
			{
				GetView<AchievementEntryView>().UpdateAchievementProgress(evt.PreviousProgress + evt.ProgressMade);
			}
		}

		public void Handle(AchievementCompleteEvent evt)
		{
			if (evt.Achievement.Id == GetView<AchievementEntryView>().ActiveAchievement.Id)
			{
				// The daily reward achievement is claimed automatically as soon as it completes,
				// unless its status is already Complete; any other achievement only switches the
				// view to ReadyForCompletion so the player can press claim.
				if (evt.Achievement.Id == Achievement.DailyRewardAchievementId &&
				    evt.Achievement.Status != AchievementStatus.Complete)
				{
					ClaimPrizePressedHandler(this, new ClaimAchievementEventArgs(evt.Achievement));
				}
				else
				{
					GetView<AchievementEntryView>().Status = AchievementStatus.ReadyForCompletion;
				}
			}
		}

		protected void ClaimPrizePressedHandler(object sender, ClaimAchievementEventArgs arg)
		{
			AchievementEntryView view = GetView<AchievementEntryView>();

			// Without connectivity the claim is dropped and the claim button is re-enabled, so the
			// player can press it again later.
			if (!NetworkService.HasNetworkConnectivity)
			{
				Singleton<AlertService>.Instance.AlertGenericNetworkError(Errors.General.NetworkingError);

				view.EnableClaimButton = true;
				return;
			}

			List<Prize> prizes = new List<Prize>();
			bool hasVanityFrame = false;

			// Each reward becomes a Prize with its quantity cast to int; if any rewarded commodity
			// resolves to a VanityFrame in inventory, the claim takes the pending-claim path.
			if (arg.Achievement.AchievementRewards.IsNullOrEmpty() == false)
			{
				foreach (AchievementReward reward in arg.Achievement.AchievementRewards)
				{
					Prize prize = new Prize(reward.CommodityKey, (int) reward.Quantity);
					prizes.Add(prize);

					VanityFrame vanityFrame = Singleton<InventoryService>.Instance.FindCommodity(prize.CommodityKey) as VanityFrame;
					if (vanityFrame != null)
					{
						hasVanityFrame = true;
					}
				}
			}

			if (arg.Achievement.IsWatchIncentAd())
			{
				WatchIncentAd(arg.Achievement, prizes);
			}
			else
			{
				ClaimAchievement(arg.Achievement, prizes, hasVanityFrame);
			}
		}

		private void WatchIncentAd(Achievement achievement, List<Prize> prizes)
		{
			// The service reports the ad result through the callback; failure shows an alert and
			// re-enables the claim button.
			Singleton<AchievementService>.Instance.WatchIncentAd(achievement, success =>
			{
				if (success)
				{
					AdCompletedSuccessfully(prizes);
				}
				else
				{
					AdFailed();
				}
			});
		}

		private void AdCompletedSuccessfully(List<Prize> prizes)
		{
			WoFDebug.Log("[ADS] AchievementEntryVC.AdCompletedSuccessfully(): ClaimPendingCallback");

			// After the ad, the claim is settled through the service; on error the player is
			// offered a retry, and accepting calls this method again with the same prizes.
			ClaimPendingAchievements(prizes, claimError =>
			{
				WoFDebug.Log($"[ADS] AchievementEntryVC.AdCompletedSuccessfully(): ClaimPendingCallback({claimError})");

				if (claimError != null)
				{
					Singleton<AlertService>.Instance.AlertGenericNetworkErrorWithRetryDecision(claimError,
						response =>
						{
							WoFDebug.Log($"[ADS] AchievementEntryVC.AdCompletedSuccessfully(): RetryDecision: {response.ButtonTypePressed})");

							if (response.ButtonTypePressed == AlertButtonType.Accept)
							{
								AdCompletedSuccessfully(prizes);
							}
						});
				}
			});
		}

		private void AdFailed()
		{
			AchievementEntryView view = GetView<AchievementEntryView>();

			// The alert only asks for acknowledgment; its empty response handler means the only
			// follow-up is re-enabling the button below.
			Singleton<AlertService>.Instance.AlertUser(
				type: AlertType.Acknowledgment,
				title: "Connection Error",
				body: AchievementMenuSettings.IncentAdFailedAlertBody,
				onAlertResponse: response => { },
				alertCategory: AlertCategory.Normal
			);

			view.EnableClaimButton = true;
		}

		private void ClaimAchievement(Achievement achievement, List<Prize> prizes, bool hasVanityFrame)
		{
			AchievementEntryView view = GetView<AchievementEntryView>();

			// With a vanity frame, the claim is queued and the reward summary waits until pending
			// claims are sent, and an error re-enables the button. Other prizes are shown at once:
			// sound, summary, queued claim, then the view is marked claimed without waiting for
			// the server.
			if (hasVanityFrame)
			{
				Singleton<AchievementService>.Instance.QueueClaimAchievement(achievement.Metric, achievement.Id);
				ClaimPendingAchievements(prizes, error =>
				{
					if (error != null)
					{
						Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
						view.EnableClaimButton = true;
					}
				});
			}
			else
			{
				PlayAchievementClaimedSound();

				GameManager.Instance.ShowQuickRewardSummary(prizes, view.RewardStartPosition, null);

				Singleton<AchievementService>.Instance.QueueClaimAchievement(achievement.Metric, achievement.Id);

				view.AchievementRewardsClaimed();

				AchievementCompletedAndClaimedHandler.InvokeIfNotNull(this);
			}
		}

		/// <summary>
		/// Shows an activity indicator, asks the service to send queued claims, and hides the
		/// indicator on either outcome. On success the sound and reward summary play, and the view
		/// is marked claimed only when the summary finishes; onComplete then gets null. On failure
		/// onComplete gets the error directly.
		/// </summary>
		private void ClaimPendingAchievements(List<Prize> prizes, Action<Error> onComplete = null)
		{
			AchievementEntryView view = GetView<AchievementEntryView>();

			Singleton<UIService>.Instance.ShowActivityIndicator("Claiming");

			Singleton<AchievementService>.Instance.ClaimPendingAchievements(error =>
			{
				if (error == null)
				{
					Singleton<UIService>.Instance.HideActivityIndicator();

					PlayAchievementClaimedSound();

					GameManager.Instance.ShowQuickRewardSummary(prizes, view.RewardStartPosition, () =>
					{
						// The summary finishes later, so the view is checked again; if it is gone,
						// the view update, the event and onComplete are all skipped.
						if (view != null)
						{
							view.AchievementRewardsClaimed();
							AchievementCompletedAndClaimedHandler.InvokeIfNotNull(this);
							onComplete?.SafeCall(null);
						}
					});
				}
				else
				{
					Singleton<UIService>.Instance.HideActivityIndicator();
					onComplete?.SafeCall(error);
				}
			});
		}

		private void PlayAchievementClaimedSound()
		{
			Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.AchievementClaimed);
		}
	}
}
