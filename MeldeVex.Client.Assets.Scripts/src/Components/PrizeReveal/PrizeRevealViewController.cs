/*
 * Fills a PrizeRevealView from a prize. The prize's commodity key is looked up in inventory, and
 * the commodity type decides whether the view shows a letter tile or a texture loaded through a
 * callback, along with a caption. Texture callbacks from both loaders lead into
 * PrizeTextureLoaded, which writes to the view through the private PrizeTexture setter.
 * IsBuffPrize is forwarded to the view separately.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;

namespace MeldeVex.Client.Assets.Scripts.Components.PrizeReveal
{
    public class PrizeRevealViewController : ViewController
    {
        public PrizeRevealViewController()
        {
        }
        public Prize Prize
        {
            set
            {
                // A null prize or an unavailable view leaves the reveal as it is.
                if(value == null)
                {
                    return;
                }

                PrizeRevealView view = GetView<PrizeRevealView>();
                if(view == null)
                {
                    return;
                }

                // The commodity type found in inventory picks the branch; a commodity the
                // inventory does not hold leaves the reveal unchanged too.
                WheelCommodity prize = Singleton<InventoryService>.Instance.FindCommodity(value.CommodityKey);
                if(prize == null)
                {
                    return;
                }

                // Ingredients appear as a letter tile with a fixed caption; no texture is loaded
                // for them.
                if(prize is Ingredient)
                {
                    view.Letter = prize as Ingredient;
                    view.Text = "Vanna's Showcase\nletter";
                }
                else if (prize is MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha)
                {
                    // The texture arrives later through PrizeTextureLoaded, but the caption is set
                    // at once from the prize's quantity and the commodity's name.
                    Components.CraftingGacha.CraftingGachaAssetHelper.GetGachaClosedIconHigh(prize as MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha, PrizeTextureLoaded);
                    view.Text = UISettings.QuantityString(value.Quantity, prize.Name);
                }
                else
                {
                    // Any other commodity type takes its texture from the location asset helper,
                    // with the same caption rule.
                    Singleton<LocationAssetHelper>.Instance.GetTexture(prize, PrizeTextureLoaded);
                    view.Text = UISettings.QuantityString(value.Quantity, prize.Name);
                }
            }
        }
        public bool IsBuffPrize
        {
            set
            {
                PrizeRevealView view = GetView<PrizeRevealView>();
                if(view != null)
                {
                    view.IsBuffPrize = value;
                }
            }
        }

        /// <summary>
        /// Fetches the view when the texture arrives and does nothing if there is none.
        /// </summary>
        private Texture PrizeTexture
        {
            set
            {
                PrizeRevealView view = GetView<PrizeRevealView>();
                if(view != null)
                {
                    view.PrizeTexture = value;
                }
            }
        }

        /// <summary>
        /// Adapter for loaders that also pass the commodity; the commodity is ignored.
        /// </summary>
        private void PrizeTextureLoaded(Texture texture, WheelCommodity commodity)
        {
            PrizeTextureLoaded(texture);
        }

        private void PrizeTextureLoaded(Texture texture)
        {
            PrizeTexture = texture;
        }

        public static string GetPrizeRevealViewName(Prize prize)
        {
            return null;
        }
    }
}
