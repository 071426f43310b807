using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Shows;
using TorneVik.Client.Services;
using TorneVik.Common;
using Error = TorneVik.Common.Error;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
	/// <summary>
	/// Contains all of the logic for the last routine, basically:
	/// 1. If requested, update the inventory and the achievements
	/// 2. Hide the reward UI and free the world tour map
	/// </summary>
	public class ShowRewardEndUpdateSequence: ShowRewardBaseSequence
	{
		public ShowRewardEndUpdateSequence(ShowRewardConfig config) : base(config)
		{
		}

		/// <summary>
		/// Ends the summary. If there is no connection, it hides the UI, frees the map and shows a
		/// network error without syncing anything.
		/// </summary>
		public IEnumerator Co_FinishRewardSequence()
		{
			// Fail gracefully and take the user back to the map if we don't have connectivity
			if (!NetworkService.HasNetworkConnectivity)
			{
				Config.RewardViewController.HideUI(null);
				if (Config.WorldTourManager != null)
				{
					Config.WorldTourManager.FreeScrollMap();
				}
				AlertService.Instance.AlertGenericNetworkError(TorneVik.Common.Errors.General.NetworkingError, null);
				yield break;
			}

			// Fired before the optional sync, so listeners see the state as it is locally.
			AchievementService.Instance.FireAchievementsUpdatedEvent();

			// Determine how many callbacks we need to wait for
			var callbacks = Config.UpdateInventoryOnComplete ? 2 : 1; // There's always at least one: the onComplete() passed into HideUI

			WoFDebug.Log("***** finishing reward sequence");

			// if we didn't do this from a show, but we still want to update inventory
			if (Config.UpdateInventoryOnComplete)
			{
				// Hides the activity indicator that HideUI may have shown while the save was still
				// pending.
				UpdateInventory(() =>
				{
					callbacks--;
					UIService.Instance.HideActivityIndicator();
				});
			}

			// Hide the UI
			Config.RewardViewController.HideUI(() =>
			{
				callbacks--;
				// The counter is above zero only if the inventory update has not finished yet, so
				// the indicator appears only while it is still saving.
				if (callbacks > 0)
				{
					UIService.Instance.ShowActivityIndicator("Saving Your Rewards", true, false);
				}
			});

			// Wait for callbacks to complete
			while (callbacks > 0)
			{
				yield return null;
			}

			// The map is freed only after the UI is hidden and any sync has finished.
			if (Config.WorldTourManager != null)
			{
				Config.WorldTourManager.FreeScrollMap();
			}
		}

		// Even if we didn't do a show this time, we might have lost a prize and don't want to wait until the next show to learn about it
		private void UpdateInventory(Action onComplete)
		{
			WoFDebug.Log("***** Making update inventory and update achievements calls");
			Error responseError = null;

			// The inventory request is passed to the achievements call, and the error check
			// happens only in the achievements callback.
			WheelNetworkRequest updateInventoryRequest = InventoryService.Instance.UpdateInventory(error =>
			{
				responseError = error;
			});
			AchievementService.Instance.UpdateAchievements(error =>
			{
				// An inventory error wins over an achievements error, so only one alert is shown.
				responseError = responseError ?? error;
				if (responseError != null)
				{
					// onComplete is handed to the alert, so the callback counter is released
					// through the alert.
					AlertService.Instance.AlertGenericNetworkError(responseError, onComplete);
				}
				else
				{
					onComplete();
				}
			}, updateInventoryRequest);
		}
	}
}
