/*
 * Shows a tournament result: the reward sprite and quantity text for the prize, if there is one,
 * and the player's finishing place. Both come from TournamentEndAlertModel after the base class
 * has applied the common alert fields.
 */
using UnityEngine;
using static MeldeVex.Client.Assets.Scripts.Constants.UISettings;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert
{
    public class TournamentEndAlertView : AlertView
    {
        [SerializeField]
        private UISprite _rewardCommoditySprite;

        [SerializeField]
        private UILabel _rewardQuantityLabel;

        [SerializeField]
        private UILabel _rankLabel;

        public override void SetAlertModel(AlertModel model)
        {
            base.SetAlertModel(model);

            TournamentEndAlertModel tournamentEndModel = model as TournamentEndAlertModel;

            // Other model types get only the base fields.
            if(tournamentEndModel != null)
            { 
                // Prize is null when no prize was won, so the reward is set only when one is present.
                if(tournamentEndModel.Prize != null)
                    SetReward(tournamentEndModel.Prize.CommodityKey, tournamentEndModel.Prize.Quantity);
                SetRank(tournamentEndModel.Rank);
            }
        }

        /// <summary>
        /// The sprite name and the commodity's display name both come from commodityKey. The
        /// quantity is formatted at the medium currency length and followed by a space and that
        /// name.
        /// </summary>
        private void SetReward(string commodityKey, int quantity)
        {
            _rewardCommoditySprite.spriteName = CommoditySprites.GetSpriteNameForCommodity(commodityKey);

            WheelCommodity commodity = Singleton<InventoryService>.Instance.FindCommodity(commodityKey);
            _rewardQuantityLabel.text = quantity.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium) + " " + commodity.Name;
        }

        private void SetRank(long? rank)
        {
            // A rank is formatted and followed by two spaces and "Place"; a null rank shows "..."
            // instead.
            _rankLabel.text = rank.HasValue ? rank.Value.RankFormat() + "  Place" : "...";
        }
    }
}
