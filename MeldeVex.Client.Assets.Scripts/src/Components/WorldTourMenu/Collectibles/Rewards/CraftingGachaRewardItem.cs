/*
 * Reward item for crafting gacha commodities. It loads the gacha's closed icon texture
 * asynchronously and shows it, and tint is applied to the texture color.
 */
using System.Timers;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
using MeldeVex.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class CraftingGachaRewardItem : RewardItem
    {
        [SerializeField]
        private UITexture _texture;

        public override WheelCommodity InventoryItem
        {
            set
            {
                // Any other commodity type only logs an error and leaves the texture unchanged.
                var craftingGacha = value as Models.Commodities.CraftingGacha;
                if (craftingGacha != null)
                {
                    // The texture is assigned inside the callback, so the icon appears only when
                    // loading finishes, not during this setter.
                    CraftingGachaAssetHelper.GetGachaClosedIconHigh(craftingGacha, (Texture2D texture) =>
                        {
                            _texture.mainTexture = texture;
                        });
                }
                else
                {
                    WoFDebug.LogError("Crafting gacha reward has not gacha commodity");
                }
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
