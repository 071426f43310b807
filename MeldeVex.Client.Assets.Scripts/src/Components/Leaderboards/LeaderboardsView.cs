/*
 * A leaderboard screen view that holds inspector-assigned NGUI widgets for the scroll area, three
 * buttons, the local player's header and three promotion sprites. Controllers fill the header
 * through write-only properties that format values into labels. Init must run before any clicks
 * are forwarded: it clears the score and ranking and hooks each button's click to a private method
 * that re-raises it as an event. The two SetPromotion overloads show at most one of the three
 * sprites, one for World Tour types and one for social challenge types.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Leaderboards
{
	public class LeaderboardsView:View
	{
		/// <summary>
		/// Parent transform exposed to controllers as ScrollViewsSpawnContainer, where scroll views
		/// are placed.
		/// </summary>
		[SerializeField, Header("Common for all leaderboards")]
		private Transform _scrollViewsSpawnContainer;
		
		[SerializeField]
		private UIButton _rewardsButton;
		
		[SerializeField]
		private UILabel _scrollFrameTitleLabel;
		
		[SerializeField]
		private UIButton _leaderboardSubtypeButton;
		
		[SerializeField]
		private UIButton _leaderboardViewOptionButton;
		
		[SerializeField]
		private UILabel _leaderboardSubtypeButtonLabel;
		
		[SerializeField]
		private UILabel _leaderboardViewOptionButtonLabel;
		
		[SerializeField, Header("Common Player Info")]
		private Transform _playerViewContainer;
		
		/// <summary>
		/// Exposed to controllers under the name MyLeagueContainer.
		/// </summary>
		[SerializeField]
		private Transform _myScopeContainer;
		
		[SerializeField]
		private UILabel _myScopeLabel;
		
		[SerializeField]
		private UILabel _playerNameLabel;
		
		[SerializeField]
		private UILabel _playerScoreLabel;
		
		[SerializeField]
		private UILabel _playerRankingLabel;
		
		/// <summary>
		/// These three sprites are toggled together by SetPromotion, so at most one of them is
		/// active after either overload runs.
		/// </summary>
		[SerializeField]
		private UISprite _promotionSprite;
		
		[SerializeField]
		private UISprite _demotionSprite;
		
		[SerializeField]
		private UISprite _staySprite;		
		
		public LeaderboardsView()
			: base()
		{

		}

		/// <summary>
		/// Raised by a click on _rewardsButton.
		/// </summary>
		internal event EventHandler LeaguesButtonPressed;

		internal event EventHandler LeaderboardSubtypeButtonPressed;

		internal event EventHandler LeaderboardViewOptionButtonPressed;

		public override View.HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get
			{				
				return View.HardwareBackButtonSupport.Ignore;
			}
		}
		
		internal Transform ScrollViewsSpawnContainer
		{
			get
			{
				return _scrollViewsSpawnContainer;
			}
		}
		
		internal Transform MyLeagueContainer
		{
			get
			{
				return _myScopeContainer;
			}
		}
		
		internal UIButton LeaderboardSubtypeButton
		{
			get
			{
				return _leaderboardSubtypeButton;
			}
		}
		
		/// <summary>
		/// Returns the button itself, not its label; the label text is set through
		/// LeaderboardViewOptionButtonLabel.
		/// </summary>
		internal UIButton LeaderboardViewOption
		{
			get
			{
				return _leaderboardViewOptionButton;
			}
		}
		
		internal Transform PlayerViewContainer
		{
			get
			{
				return _playerViewContainer;
			}
		}
		
		internal string PlayerName
		{
			set
			{
				_playerNameLabel.SafeSetText(value);
			}
		}
		
		internal long? PlayerScore
		{
			set
			{
				// A null score writes an empty string rather than a formatted zero, which is how
				// Init blanks the label.
				_playerScoreLabel.SafeSetText(value.HasValue ? value.Value.CurrencyFormatForLong(DefaultScoreCurrencyFormatSettings) : string.Empty);
			}
		}
		
		/// <summary>
		/// Virtual so subclasses can choose a different score format. Each read builds a new
		/// settings object: medium length with a dollar sign.
		/// </summary>
		protected virtual DecimalExtensions.CurrencyFormatSettings DefaultScoreCurrencyFormatSettings
		{
			get
			{
				return new DecimalExtensions.CurrencyFormatSettings(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.DollarSign, true, 0, false, true, null);
			}
		}

		internal int? PlayerRanking
		{
			set
			{
				// A null ranking writes an empty string; otherwise the plain integer text, such as
				// 42 becoming "42".
				_playerRankingLabel.SafeSetText(value.HasValue ? value.Value.ToString() : string.Empty);
			}
		}
		
		internal string PlayerScope
		{
			set
			{
				_myScopeLabel.SafeSetText(value);
			}
		}
		
		internal string ScrollFrameTitle
		{
			set
			{
				_scrollFrameTitleLabel.SafeSetText(value);
			}
		}
		
		internal string LeaderboardSubtypeButtonLabel
		{
			set
			{
				_leaderboardSubtypeButtonLabel.SafeSetText(value);
			}
		}
		
		internal string LeaderboardViewOptionButtonLabel
		{
			set
			{
				_leaderboardViewOptionButtonLabel.SafeSetText(value);
			}
		}
		
		/// <summary>
		/// Resets BaseDepth to 0, blanks score and ranking, then registers the three click
		/// delegates; until this runs, button presses raise none of the events.
		/// </summary>
		internal void Init()
		{
			BaseDepth = 0;
			PlayerScore = null;
			PlayerRanking = null;
			_rewardsButton.RegisterOnClickDelegate(OnLeagueRewardsButtonPressed);
			_leaderboardSubtypeButton.RegisterOnClickDelegate(OnLeaderboardSubtypeButtonPressed);
			_leaderboardViewOptionButton.RegisterOnClickDelegate(OnLeaderboardViewOptionButtonPressed);
		}
		
		private void OnLeaderboardSubtypeButtonPressed()
		{
			ObjectExtensions.InvokeIfNotNull(LeaderboardSubtypeButtonPressed, this);
		}
		
		private void OnLeaderboardViewOptionButtonPressed()
		{
			ObjectExtensions.InvokeIfNotNull(LeaderboardViewOptionButtonPressed, this);
		}
		
		private void OnLeagueRewardsButtonPressed()
		{
			ObjectExtensions.InvokeIfNotNull(LeaguesButtonPressed, this);
		}
		
		/// <summary>
		/// When showPromotionIcon is false, all three sprites are hidden. Otherwise Promotion shows
		/// the promotion sprite, Demotion the demotion sprite and None the stay sprite. For
		/// example, (Demotion, true) activates only _demotionSprite, and (Demotion, false) hides
		/// all three.
		/// </summary>
		internal void SetPromotion(WorldTourLeaderboardsPromotionType promotionType, bool showPromotionIcon)
		{
			_promotionSprite.SafeSetActive(showPromotionIcon && (promotionType == WorldTourLeaderboardsPromotionType.Promotion));
			_demotionSprite.SafeSetActive(showPromotionIcon && (promotionType == WorldTourLeaderboardsPromotionType.Demotion));
			_staySprite.SafeSetActive(showPromotionIcon && (promotionType == WorldTourLeaderboardsPromotionType.None));
		}
		
		/// <summary>
		/// Has no visibility flag: Promotion, Demotion and Stay each show their matching sprite,
		/// and any other value hides all three.
		/// </summary>
		internal void SetPromotion(MeldeVex.Client.Assets.Scripts.Services.Social.SocialChallengeLeaderboardsPromotionType promotionType)
		{
			_promotionSprite.SafeSetActive(promotionType == MeldeVex.Client.Assets.Scripts.Services.Social.SocialChallengeLeaderboardsPromotionType.Promotion);
			_demotionSprite.SafeSetActive(promotionType == MeldeVex.Client.Assets.Scripts.Services.Social.SocialChallengeLeaderboardsPromotionType.Demotion);
			_staySprite.SafeSetActive(promotionType == MeldeVex.Client.Assets.Scripts.Services.Social.SocialChallengeLeaderboardsPromotionType.Stay);
		}
	}
}
