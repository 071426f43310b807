/*
 * Controls one league rewards row. LeaderboardEntry must be set before the view appears.
 * ViewWillAppear copies the entry into the view, builds a Prize from its commodity key and
 * quantity, highlights the row when it matches the player's current league and maps the badge URI
 * to sprites. The Grid setter stretches the row to the grid's width.
 */
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.WorldTourLeague;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
	public class LeagueRewardsEntryViewController:ViewController
	{
		public LeagueRewardsEntryViewController()
			: base()
		{
		}
		
		/// <summary>
		/// Read in ViewWillAppear without a null check, so it has to be assigned first.
		/// </summary>
		public LeagueReward LeaderboardEntry
		{
			get;
			set;
		}
		
		/// <summary>
		/// Write-only. It looks up GridCellStretch on the row's view object and stretches to the
		/// given grid's transform, so both the component and the grid must be non-null.
		/// </summary>
		internal UIGrid Grid
		{
			set
			{
				GridCellStretch gridStretch = GetView<LeagueRewardsEntryView>().GetComponent<GridCellStretch>();
				gridStretch.StretchToWidth(value.transform);
			}
		}
		
		protected override void ViewDidLoad()
		{
			ResizeChildren = true;
		}
		
		protected override void ViewWillAppear()
		{
			LeagueRewardsEntryView view = GetView<LeagueRewardsEntryView>();
			view.SetLeagueName(LeaderboardEntry.LeagueName);
			// This runs on each appearance, and SetPrize adds another reward item every time it is
			// called.
			view.SetPrize(new Prize(LeaderboardEntry.CommodityKey, LeaderboardEntry.Quantity));
			HighlightLeague();
			SetLeagueIcons(view, LeaderboardEntry.LeagueIcon);
		}
		
		private void HighlightLeague()
		{
			// No current league means no highlight. Otherwise the badge name is compared with the
			// entry's league name using ordinal, case-sensitive string equality.
			WorldTourLeague league = WorldTourLeaderboardsService.Instance.GetCurrentWorldTourLeague();
			if (league != null)
			{
				string leagueName = league.Badge.Name;
				if (leagueName == LeaderboardEntry.LeagueName)
				{
					GetView<LeagueRewardsEntryView>().HighlightBackground();
				}
			}
		}
		
		public void SetLeagueIcons(LeagueRewardsEntryView view, string leagueIconName)
		{
			// Both sprite names come from the same badge URI through the constants' lookups.
			string spriteName = WorldTourLeaderboardsConstants.GetBadgeSpriteNameByLeagueBadgeUri(leagueIconName);
			view.SetLeagueIconTexture(spriteName);
			string wedgeName = WorldTourLeaderboardsConstants.GetWedgeSpriteNameByLeagueBadgeUri(leagueIconName);
			view.SetWedgeIconSprite(wedgeName);
		}
	}
}
