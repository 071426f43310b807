/*
 * Shows one prize tier of a tournament leaderboard: a rank label, the score needed to reach it,
 * and the quantity and icon of the tier's first prize. SetRankRange builds the rank text from this
 * tier's threshold and the previous tier's threshold, for either absolute places or percentiles.
 * EnableHighLightedBackground marks the tier.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Models.Tournaments;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboardRewards
{
    public class TournamentLeaderboardRewardCell : MonoBehaviour
    {
        [SerializeField]
        private UILabel _rankLabel;

        [SerializeField]
        private UILabel _requiredRankScoreLabel;

        [SerializeField]
        private UILabel _quantityLabel;

        [SerializeField]
        private UISprite _rewardCommoditySprite;

        [SerializeField]
        private GameObject _highlightedBackground;

        private TournamentRankPrize _tournamentRankPrize;
        public TournamentRankPrize TournamentRankPrize
        {
            get
            {
                return _tournamentRankPrize;
            }
            // The assigned value must not be null, because the setter reads its Prizes right away.
            set
            {
                _tournamentRankPrize = value;
                // Only the first prize is shown; with a null or empty prize list, the quantity and
                // icon labels keep their previous content.
                if (!_tournamentRankPrize.Prizes.IsNullOrEmpty())
                {
                    SetPrize(_tournamentRankPrize.Prizes[0]);
                }
            }
        }

        private void SetPrize(Common.Models.Game.Prize prize)
        {
            CurrencySymbolType symbolType = prize.CommodityKey.GetCurrencySymbolTypeForCommodityKey();
            bool isMoneyFormat = prize.CommodityKey.IsCommodityKeyMoneyFormat();
            // Money-format commodities pass 2 instead of 1 to the formatter, and the symbol type
            // comes from the commodity key.
            _quantityLabel.text = prize.Quantity.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, symbolType, true, isMoneyFormat ? 2 : 1, true);
            _rewardCommoditySprite.spriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(prize.CommodityKey);
        }

        public void SetRankRange(int rankThreshold, int? previousRank, TournamentRankType rankType, long rankScore)
        {
            // The required score is cast to int and formatted with a dollar sign.
            string rankScoreString = ((int)rankScore).CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.DollarSign, true, 0);
            if (rankType == TournamentRankType.Absolute)
            {
                // A null previousRank marks the top tier, so the label shows only its own
                // threshold.
                if (previousRank == null)
                {
                    _rankLabel.text = rankThreshold.RankFormat() + " PLACE";
                }
                else if (previousRank.Value + 1 == rankThreshold)
                {
                    // When the previous tier ends just before this one (previous 3, threshold 4),
                    // the tier is a single place and shows only the threshold.
                    _rankLabel.text = string.Format("{0} {1}", new object[]
                    {
                        rankThreshold.RankFormat(),
                        " PLACE"
                    });
                }
                else
                {
                    // Otherwise the tier covers a range starting one place after the previous
                    // tier: previous 3 and threshold 10 show places 4 to 10.
                    _rankLabel.text = string.Format("{0} - {1} {2}", new object[]
                    {
                        (previousRank.Value + 1).RankFormat(),
                        rankThreshold.RankFormat(),
                        " PLACE"
                    });
                }

                _requiredRankScoreLabel.text = string.Format("{0}{1}", new object[]
                {
                    "REQUIRE ",
                    rankScoreString
                });
            }
            else if (rankType == TournamentRankType.Percentile)
            {
                // In percentile mode previousRank is ignored; a threshold of 10 gives "TOP10%",
                // and the required score gets a trailing "+". Any other rank type leaves both
                // labels unchanged.
                _rankLabel.text = "TOP" + rankThreshold + "%";
                _requiredRankScoreLabel.text = string.Format("{0}{1}{2}", new object[]
                {
                    "REQUIRE ",
                    rankScoreString,
                    "+"
                });
            }
        }

        /// <summary>
        /// The highlight is only switched on here; nothing in this class turns it off.
        /// </summary>
        internal void EnableHighLightedBackground()
        {
            _highlightedBackground.SafeActivate();
        }
    }
}
