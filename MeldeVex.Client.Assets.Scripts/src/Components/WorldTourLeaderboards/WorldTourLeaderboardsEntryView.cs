/*
 * Builds one row of the World Tour leaderboard: rank, name, score, league badge, promotion border,
 * reward and an optional goal label. The row's controller pushes data in through
 * SetLeaderboardEntryData, SetPlayerReward and the LeagueBadge and MyGoal setters. The row also
 * reads the local player's id from the profile service to decide whether to highlight itself.
 * Every setter writes straight into serialized widgets, so those fields must be wired in the
 * prefab before any of them run.
 */
using System.Collections.Generic;
using UnityEngine;
using static MeldeVex.Client.Assets.Scripts.Constants.UISettings;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Leaderboards;
using MeldeVex.Common.Models.Tournaments;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsEntryView : View
    {
        [SerializeField] private UISprite _background;

        [Header("Player Info")]
        [SerializeField] private UILabel _playerRank;
        [SerializeField] private List<UIWidget> _topRanks;

        /// <summary>
        /// Parent transform that the controller uses to spawn the child player avatar controller.
        /// </summary>
        [SerializeField] private Transform _playerViewContainer;
        [SerializeField] private UISprite _leagueBadge;
        [SerializeField] private UILabel _playerName;
        [SerializeField] private UILabel _playerScore;

        [Header("Promotions")]
        [SerializeField] private UISprite _promotionBorderSprite;
        [SerializeField] private UISprite _demotionBorderSprite;
        [SerializeField] private UISprite _stayBorderSprite;

        [SerializeField] [Header("Rewards")] private GameObject _rewardContainer;
        [SerializeField] private GameObject _rewardRoot;
        [SerializeField] private GameObject _noRewardAnchor;
        [SerializeField] private UISprite _rewardSprite;
        [SerializeField] private UILabel _rewardAmount;
        [SerializeField] private UILabel _noRewardLabel;

        [Header("MyGoal")]
        [SerializeField] private GameObject _myGoalLabelContainer;
        [SerializeField] private UILabel _myGoalLabel;
        
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
	        get { return HardwareBackButtonSupport.Ignore; }
        }

        internal Transform PlayerViewContainer
        {
	        get { return _playerViewContainer; }
        }

        /// <summary>
        /// Ranks above 3 show as plain text, and ranks 1 to 3 show as icons instead.
        /// </summary>
        private long Rank
        {
            set
            {
                _playerRank.SafeSetActive(value > 3);
                _playerRank.text = value.ToString();

                // The icon at index i lights only when i equals rank minus one. For rank 2, only
                // _topRanks[1] is active and the label is hidden. With three icons, rank 5 shows
                // the label "5" and turns every icon off. Rank 0 or below hides the label and
                // matches no icon, so nothing is shown.
                for (int i = 0; i < _topRanks.Count; i++)
                {
                    var icon = _topRanks[i];
                    icon.SafeSetActive(i == value - 1);
                }
            }
        }

        private string Name
        {
            set
            {
                _playerName.text = value;
            }
        }

        private long Score
        {
            set
            {
                // Score is formatted as currency through the settings below rather than with a
                // plain ToString.
                _playerScore.text = value.CurrencyFormatForLong(DefaultScoreCurrencyFormatSettings);
            }
        }

        
        internal bool MyGoalLabelActive
        {
            // Reads the container's own active flag, not the label's.
            get { return _myGoalLabelContainer.activeSelf; }
            set { _myGoalLabelContainer.SafeSetActive(value); }
        }

        internal string MyGoalLabelText
        {
            set { _myGoalLabel.SafeSetText(value);}
        }

        /// <summary>
        /// A fresh settings instance is built on every read. Its arguments are positional, so their
        /// meaning comes from the CurrencyFormatSettings constructor order.
        /// </summary>
        private global::MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.DecimalExtensions.CurrencyFormatSettings DefaultScoreCurrencyFormatSettings
        {
            get
            {
                return new global::MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.DecimalExtensions.CurrencyFormatSettings(global::MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.DecimalExtensions.CurrencyFormatLength.Medium, global::MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.CurrencySymbolType.DollarSign, true, 0, false, true, null);
            }
        }

        internal string LeagueBadge
        {
            // Null hides the badge. A non-null value only swaps the sprite name and does not
            // reactivate it, so a badge hidden earlier stays hidden.
            set
            {
                if (value != null)
                {
                    _leagueBadge.spriteName = value;
                }
                else
                {
                    _leagueBadge.SafeSetActive(false);
                }
            }
        }

        /// <summary>
        /// With showRewards true, exactly one of the reward root and the "no reward" label is
        /// visible, depending on whether a prize was found.
        /// </summary>
        internal void SetPlayerReward(bool showRewards, TournamentRankPrize rankPrize = null)
        {
            if (showRewards)
            {
                _rewardRoot.SafeSetActive(rankPrize != null);
                _noRewardLabel.SafeSetActive(rankPrize == null);
                if (rankPrize != null)
                {
                    // Only the first entry of Prizes is displayed, so a non-null rankPrize is
                    // expected to carry at least one prize.
                    var prize = rankPrize.Prizes[0];
                    _rewardAmount.text = prize.Quantity.ToString();
                    _rewardSprite.SetSpriteName(CommoditySprites.GetSpriteNameForCommodity(prize.CommodityKey));
                }
            }
            else
            {
                _rewardRoot.SafeDeactivate();
                _noRewardLabel.SafeDeactivate();
                // With rewards off, both reward parts are hidden and the container snaps to the
                // anchor's world position.
                _rewardContainer.transform.position = _noRewardAnchor.transform.position;
            }
        }

        /// <summary>
        /// The order of these setters does not matter: each one touches its own widgets.
        /// </summary>
        internal void SetLeaderboardEntryData(LeaderboardEntry entry, WorldTourLeaderboardsPromotionType promotionType, bool showPromotionIcon)
        {
            Rank = entry.Rank;
            Name = entry.Player.TruncatedDisplayName();
            Score = entry.Score;
            SetGlowBackgroundIfUser(entry.Player);
            SetPromotion(promotionType, showPromotionIcon);
        }

        /// <summary>
        /// This method only ever sets the highlighted sprite and never restores the default, so a
        /// row must start from its prefab background.
        /// </summary>
        private void SetGlowBackgroundIfUser(Player entryPlayer)
        {
	        var playerId = Singleton<PlayerProfileService>.Instance.LocalPlayerProfile.Player.UserId;
	        if (entryPlayer.UserId == playerId)
	        {
		        _background.spriteName = "panel_list_sml_highlighted";
	        }
        }

        private void SetPromotion(WorldTourLeaderboardsPromotionType promotionType, bool showPromotionIcon)
        {
            // When showPromotionIcon is false, all three borders are hidden. Otherwise the
            // promotion type picks one border, and None maps to the "stay" border.
            _promotionBorderSprite.SafeSetActive(showPromotionIcon && promotionType == WorldTourLeaderboardsPromotionType.Promotion);
            _demotionBorderSprite.SafeSetActive(showPromotionIcon && promotionType == WorldTourLeaderboardsPromotionType.Demotion);
            _stayBorderSprite.SafeSetActive(showPromotionIcon && promotionType == WorldTourLeaderboardsPromotionType.None);
        }
    }
}
