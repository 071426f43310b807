/*
 * Hosts the league rewards list. A hardware back press raises BackButtonPressed. The grid helpers
 * let the controller parent each row under the grid, pass the grid to each row for width
 * stretching, and lay out the grid once every row is added.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
	public class LeagueRewardsScrollView:View
	{
		[SerializeField]
		private Transform _refreshLoadingParent;

		[SerializeField]
		private UIScrollView _scrollView;

		[SerializeField]
		private UIPanel _scrollViewPanel;
		
		[SerializeField]
		private UIGrid _grid;
		
		public LeagueRewardsScrollView()
			: base()
		{
		}
		
		internal event EventHandler BackButtonPressed;

		/// <summary>
		/// Respond, unlike the row and leaderboards views, which ignore hardware back; the press
		/// arrives in OnBackButtonPressed.
		/// </summary>
		public override View.HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get
			{
				return View.HardwareBackButtonSupport.Respond;
			}
		}
		
		internal void Init()
		{
		}
		
		public override void OnBackButtonPressed()
		{
			ObjectExtensions.InvokeIfNotNull(BackButtonPressed, this);
		}

		/// <summary>
		/// Call after all rows are parented under the grid so the layout includes them.
		/// </summary>
		internal void GridReposition()
		{
			_grid.Reposition();
		}

		internal void SetParentToGrid(Transform item)
		{
			item.SetParent(_grid.transform);
		}

		internal void SetEntryViewControllerGrid(LeagueRewardsEntryViewController controller)
		{
			controller.Grid = _grid;
		}
	}
}
