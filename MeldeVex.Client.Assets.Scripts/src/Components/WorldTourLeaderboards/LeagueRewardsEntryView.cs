/*
 * A single row in the league rewards list. It has a name label, a reward item built from a prefab,
 * an optional highlight, a league icon and a wedge icon. A controller fills it through small
 * setters.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
	public class LeagueRewardsEntryView:View
	{
		[SerializeField]
		private UILabel _leagueNameLabel;
		
		[SerializeField]
		private UILabel _leagueWedgeBonusLabel;
		
		[SerializeField]
		private UISprite _background;
		
		[SerializeField]
		private GameObject _highlightBackground;
		
		[SerializeField]
		private GeneralRewardViewItem _rewardItemPrefab;

		[SerializeField]
		private UIWidget _rewardContainer;
		
		[SerializeField]
		private UISprite _leagueIcon;
		
		[SerializeField]
		private UISprite _wedgeIcon;
		
		public LeagueRewardsEntryView()
			: base()
		{
		}

		public override View.HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get
			{
				return View.HardwareBackButtonSupport.Ignore;
			}
		}

		/// <summary>
		/// Writes the given string to the league name label, despite the parameter's name.
		/// </summary>
		internal void SetLeagueName(string playerName)
		{
			_leagueNameLabel.SafeSetText(playerName);
		}
		
		internal void SetPrize(Prize prize)
		{
			// Creates a new reward item under the container on every call, so calling it twice
			// leaves two items in the row.
			GeneralRewardViewItem generalRewardView = _rewardItemPrefab.InstantiateWithParent(_rewardContainer.transform, false);
			generalRewardView.transform.ResetLocalTransform(true, true, true);
			generalRewardView.SetPrize(prize, true);
		}
		
		internal void HighlightBackground()
		{
			// Nothing here turns the highlight off again.
			_highlightBackground.SafeActivate();
		}
		
		internal void SetLeagueIconTexture(string leagueIconTextureName)
		{
			// Assigns the sprite name directly; the wedge icon instead goes through
			// SafeSetSpriteOrDeactivate.
			_leagueIcon.spriteName = leagueIconTextureName;
		}
		
		internal void SetWedgeIconSprite(string spriteName)
		{
			_wedgeIcon.SafeSetSpriteOrDeactivate(spriteName);
		}
	}
}
