/*
 * Runs the league rewards screen. On load, it builds the reward list from the active season and
 * sorts it by wedge payout, highest first. It then gives the controller a panel at depth 702 and
 * creates one row controller per reward under the view's grid before repositioning the grid. While
 * the view is visible, a back press calls DismissView. Each appearance also calls the service's
 * tracking.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.WorldTourLeague;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
	internal class LeagueRewardsScrollViewController:ViewController
	{
		public LeagueRewardsScrollViewController()
			: base()
		{
		}
		
		/// <summary>
		/// Supplied by the owner and called through SafeCall when back is pressed.
		/// </summary>
		public Action DismissView
		{
			get;
			set;
		}
		
		private List<LeagueReward> LeagueRewardsList
		{
			get;
			set;
		}

		public override NavigationContentType NavigationContentType
		{
			get
			{
				return NavigationContentType.ClaimControl;
			}
		}
		
		public override NavigationHeaderStateRequest GetHeaderStateRequest()
		{
			return new NavigationHeaderStateRequest(HeaderConfig.MinimizedCurrencies(), false);
		}

		protected override void ViewDidLoad()
		{
			LeagueRewardsScrollView view = GetView<LeagueRewardsScrollView>();
			view.Init();
			// The list must be built before AddLeagueRewards iterates it.
			SetLeagueRewardsList();
			SetPanelDepth(702);
			AddLeagueRewards();
		}
		
		protected override void ViewDidAppear()
		{
			LeagueRewardsScrollView view = GetView<LeagueRewardsScrollView>();
			view.BackButtonPressed += BackButtonPressedHandler;
			WorldTourLeaderboardsService.Instance.TrackWorldTourLeaderboards("rewards", 0);
		}

		protected override void ViewWillDisappear()
		{
			LeagueRewardsScrollView view = GetView<LeagueRewardsScrollView>();
			view.BackButtonPressed -= BackButtonPressedHandler;
		}
		
		/// <summary>
		/// Adds a controller panel at the given depth if none exists, or else changes the existing
		/// panel's depth. In both cases it records the depth as BasePanelDepth; for example, the
		/// first call with 702 creates a panel at 702.
		/// </summary>
		public void SetPanelDepth(int depth)
		{
			if (ControllerPanel == null)
			{
				AddViewControllerPanel(depth, true);
			}
			else
			{
				ControllerPanel.depth = depth;
			}
			
			BasePanelDepth = depth;
		}
		
		private void AddLeagueRewards()
		{
			LeagueRewardsScrollView view = GetView<LeagueRewardsScrollView>();
			// An empty or null list creates no rows, but the grid is still repositioned.
			if (!LeagueRewardsList.IsNullOrEmpty())
			{
				foreach (var entry in LeagueRewardsList)
				{
					CreateLeaderboardEntryChild(entry);
				}
			}
			view.GridReposition();
		}
		
		private void BackButtonPressedHandler(object sender, EventArgs args)
		{
			DismissView.SafeCall();
		}
		
		/// <summary>
		/// The row controller is created without a parent and named after its league, so leagues
		/// with the same name give objects with duplicate names. It is then moved under the grid.
		/// Its entry is assigned before it is added as a child, because its ViewWillAppear reads
		/// the entry without a check.
		/// </summary>
		private void CreateLeaderboardEntryChild(LeagueReward entry)
		{
			LeagueRewardsScrollView view = GetView<LeagueRewardsScrollView>();
			
			LeagueRewardsEntryViewController entryController;
			entryController = ViewControllerExtensions.InstantiateUiViewController<LeagueRewardsEntryViewController>(null, true);
			entryController.gameObject.name = entry.LeagueName;
			view.SetParentToGrid(entryController.transform);
			entryController.LeaderboardEntry = entry;
			AddChild(entryController, entryController.transform, false);
			view.SetEntryViewControllerGrid(entryController);
			// Each row gets the same BaseDepth of 20.
			entryController.BaseDepth = 20;
		}

		private void SetLeagueRewardsList() 
		{
			// Starts a fresh list each call. With no active season, or a season without leagues,
			// the list stays empty.
			LeagueRewardsList = new List<LeagueReward>();
			WorldTourLeagueSeason season = WorldTourLeaderboardsService.Instance.ActiveSeason;
			if (season != null) 
			{
				if (season.Leagues.Count > 0) 
				{
					foreach (var entry in season.Leagues) 
					{
						// Leagues with null or empty Prizes are skipped, and only the first prize
						// is used. A league with prizes [A, B] gives one reward built from A.
						if (!entry.Prizes.IsNullOrEmpty()) 
						{
							Prize prize = entry.Prizes[0];
							WoFDebug.LogFormatted("Id: {0} uri: {1} demotion threshold: {2} promotion threshold: {3} key: {4} quantity: {5}", new object[]
							{
								entry.Badge.Name, entry.Badge.ImageUri, entry.DemotionThreshold, entry.PromotionThreshold, prize.CommodityKey, prize.Quantity
							});
							LeagueRewardsList.Add(new LeagueReward(entry.Badge.Name, entry.Badge.ImageUri, entry.LeagueWedgePayout, prize.CommodityKey, prize.Quantity));
						}
					}
				}
			}
			// Comparing y to x sorts in descending order, so payouts 10, 50 and 25 become 50, 25,
			// 10. List.Sort is not stable, so leagues with equal payouts may change order.
			LeagueRewardsList.Sort((LeagueReward x, LeagueReward y) => { return y.LeagueWedgePayout.CompareTo(x.LeagueWedgePayout); });
		}
	}
}
