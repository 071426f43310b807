/*
 * Reward item that shows a location's passport texture, requested through CollectionRewardsHelper.
 * Tint is applied to the texture color.
 */
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class PassportRewardItem : RewardItem
    {
        [SerializeField]
        private UITexture _texture;

        public override WheelCommodity InventoryItem
        {
            set
            {
                // Passport items are driven by Location, not by a commodity, so this setter only
                // logs an error.
                WoFDebug.LogError("PassportRewardItem doesn't support InventoryItems");
            }
        }

        private Texture PassportTexture
        {
            set
            {
                if (_texture != null)
                {
                    _texture.mainTexture = value;
                }
            }
        }

        public Location Location
        {
            // The texture is fetched asynchronously and assigned when the callback runs; the
            // location passed back to the callback is ignored.
            set
            {
                CollectionRewardsHelper.Instance.GetLocationPassport(value, (texture, location) =>
                {
                    PassportTexture = texture;
                });
            }
        }

        public override Color Tint
        {
            set
            {
                _texture.color = value;
            }
        }
    }
}
