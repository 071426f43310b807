/*
 * One reward card in the tier rewards list. It shows the score required, formatted as dollars, and
 * a medal cell built on first use. It also shows an achieved marker, a progress slider, an
 * optional passive bonus label and a row of reward slots paired by index across two arrays. Slots
 * are filled with SetCommodityForIndex or hidden with DisableIndex; the rewards group hides itself
 * once no slot texture remains active.
 */
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Tournaments.Leagues;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class TierRewardCardView : View
    {
        [SerializeField]
        UILabel _requiredCashLabel;

        [SerializeField]
        UISprite _achievedSprite;

        [SerializeField]
        UISlider _progressSlider;

        [SerializeField]
        UILabel _passiveBonusLabel;

        [SerializeField]
        GameObject _passiveBonus;

        [SerializeField]
        GameObject _rewards;

        [SerializeField]
        Transform _medalCellTransform;

        /// <summary>
        /// Reward textures and quantity labels pair up by index, so both arrays must be at least as
        /// long as any slot index used.
        /// </summary>
        [SerializeField]
        CommodityUITextureAsset[] _rewardTextures;

        [SerializeField]
        UILabel[] _rewardQuantityLabels;

        /// <summary>
        /// Stays null until Medal is first set; later sets reuse the same cell.
        /// </summary>
        TournamentLeagueMedalCell LeagueMedalCell { get; set; }

        internal string Name { set { gameObject.name = value; } }
        internal int RequiredCash { set { _requiredCashLabel.text = value.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.DollarSign, true, 2); } }

        internal TournamentLeagueMedal Medal
        {
            set
            {
                if (LeagueMedalCell == null)
                {
                    // The medal cell prefab is loaded from Resources and parented under the medal
                    // slot only on the first assignment; later assignments just update its medal.
                    GameObject go = Instantiate(Resources.Load("Views/TournamentLeagueMedalCell")) as GameObject;
                    LeagueMedalCell = go.GetComponent<TournamentLeagueMedalCell>();
                    go.InitTransform(_medalCellTransform);
                }
                LeagueMedalCell.Medal = value;
            }
        }

        internal bool Achieved { set { _achievedSprite.gameObject.SetActive(value); } }
        internal float TierProgress { set { _progressSlider.value = value; } }
        internal bool ProgressEnabled { set { _progressSlider.gameObject.SetActive(value); } }

        internal ScoreBonus PassiveBonus
        {
            set
            {
                // A null bonus, or one with a zero or negative amount, hides the bonus object and
                // leaves the label text untouched.
                if (value == null || value.Amount <= 0)
                {
                    _passiveBonus.gameObject.SetActive(false);
                    return;
                }

                string bonusText = string.Empty;
                // Fixed bonuses show the amount in medium currency format with no symbol and no
                // decimals, followed by " bonus". Percentage bonuses show the amount's own text
                // followed by "%". Any other type leaves the label empty.
                switch (value.BonusType)
                {
                    case ScoreBonusType.Fixed:
                        bonusText = string.Format("{0} bonus", value.Amount.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.None, true, 0));
                        break;
                    case ScoreBonusType.Percentage:
                        bonusText = value.Amount + "%";
                        break;
                }
                _passiveBonusLabel.text = bonusText;
            }
        }

        internal void SetCommodityForIndex(Models.Commodities.WheelCommodity commodity, int quantity, int index)
        {
            // A quantity of 1 or less shows no number, so single rewards display only their
            // texture.
            if (quantity <= 1)
            {
                _rewardQuantityLabels[index].text = string.Empty;
            }
            else if (commodity.Key.IsCommodityKeyDollarSign())
            {
                _rewardQuantityLabels[index].text = quantity.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.DollarSign, true, 2);
            }
            else
            {
                _rewardQuantityLabels[index].text = quantity.ToString();
            }

            // The texture is set for every quantity, including those with a blank label.
            _rewardTextures[index].Commodity = commodity;
        }

        internal void DisableIndex(int index)
        {
            _rewardTextures[index].gameObject.SetActive(false);
            _rewardQuantityLabels[index].gameObject.SetActive(false);
            // After hiding a slot, the rewards group stays active only while at least one slot
            // texture is itself active. With all slots hidden, the whole group is hidden.
            _rewards.SetActive(_rewardTextures.Count(tex => tex.gameObject.activeSelf) > 0);
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }
    }
}
