/*
 * Renders one reward entry as an icon plus a text label. SetPrize records the prize's commodity
 * key, then picks a Configure method by commodity kind. Passports are checked on the raw prize;
 * every other kind is checked after converting the prize to a Reward, and anything unmatched falls
 * through to currency. Each Configure method that sets visuals shows one of three (texture, sprite
 * or letter-tile cell), hides the other two and fills the label. Textures arrive through
 * asset-helper callbacks, so the label can be set before the icon appears, and GetIconPosition
 * later reads whichever icon is active.
 */
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Components.Crafting;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using Cymetec = MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using System;
using Collections = System.Collections.Generic;

using UISettings = MeldeVex.Client.Assets.Scripts.Constants.UISettings;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Enums;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class GeneralRewardViewItem : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] UITexture _rewardTexture;
        [UnityEngine.SerializeField] UISprite _rewardSprite;
        /// <summary>
        /// Parent for the letter tile cells instantiated from _letterCellPrefab; it is the third
        /// visual that the Configure methods switch on or off.
        /// </summary>
        [UnityEngine.SerializeField] UnityEngine.Transform _letterTileCellTransform;
        [UnityEngine.SerializeField] LetterTileCell _letterCellPrefab;
        [UnityEngine.SerializeField] UILabel _label;
        /// <summary>
        /// Exposed through AnimaticCollection so a list view can add it as a sub-collection and
        /// play this item's intros and outros with its own.
        /// </summary>
        [UnityEngine.SerializeField] AnimaticCollection _animaticCollection;

        public AnimaticCollection AnimaticCollection { 
            get { 
                return _animaticCollection;
            } 
        }

        /// <summary>
        /// Set before any branch in SetPrize, so a list can find this item by key and reuse it for
        /// a later prize of the same commodity.
        /// </summary>
        public string CommodityKey { get; private set; }

        /// <summary>
        /// isLimitedTextSize matters only in the currency branch, where false always appends the
        /// pluralized name.
        /// </summary>
        public void SetPrize(Prize prize, bool isLimitedTextSize = true)
        {
            this.CommodityKey = prize.CommodityKey;            

            // Passports are detected on the prize itself and return before ToReward is called.
            if (PrizeExtensions.IsPassport(prize)) {
                ConfigureAsPassport(prize);
                return;
            }
            
            var reward = PrizeExtensions.ToReward(prize);

            // The checks run in this order, and a commodity matching none of the five types is
            // shown as currency.
            if (reward.Commodity is Collectible) {
                ConfigureAsCollectible(reward);
            } else if (reward.Commodity is GiftBox) {
                ConfigureAsGiftBox(prize);
            }
            else if (reward.Commodity is Ingredient) {
                ConfigureAsLetterIngredient(reward);
            }
            else if (reward.Commodity is VanityFrame) {
                ConfigureAsVanityFrame(reward);
            }
            else if (reward.Commodity is MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha) {
                ConfigureAsGacha(reward);
            } else {
                ConfigureAsCurrency(prize, isLimitedTextSize);
            }
        }

        void ConfigureAsCurrency(Prize prize, bool isLimitedTextSize)
        {
            this._rewardTexture.SafeDeactivate();
            this._rewardSprite.SafeActivate();
            this._letterTileCellTransform.SafeDeactivate();

            // The sprite name comes from the commodity key alone; the money test, symbol and name
            // come from the inventory lookup below.
            var spriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(prize.CommodityKey);
            this._rewardSprite.spriteName = spriteName;
            
            var commodity = TorneVik.Common.Singleton<InventoryService>.Instance.FindCommodity(prize.CommodityKey);
            // Money-format commodities never get their name appended while the text size is
            // limited.
            var isMoney = commodity.Key.IsCommodityKeyMoneyFormat();

            var symbolType = commodity.Key.GetCurrencySymbolTypeForCommodityKey();
            var prizeQuantity = prize.Quantity.CurrencyFormat(
                DecimalExtensions.CurrencyFormatLength.Medium, symbolType, true);

            // Pluralization attempt, but ignore when the text is too long (to show the symbol).
            if((prize.Quantity < 100 && !isMoney) || !isLimitedTextSize) {
                // For example, 50 of a non-money commodity becomes the formatted quantity, a space
                // and the name pluralized for 50, while 250 with limited text keeps only the
                // formatted quantity.
                prizeQuantity = string.Format("{0} {1}", prizeQuantity, commodity.Name.Pluralize(prize.Quantity));
            }

            this._label.text = prizeQuantity;
        }

        void ConfigureAsGiftBox(Prize prize)
        {
            this._rewardTexture.SafeActivate();
            this._rewardSprite.SafeDeactivate();
            this._letterTileCellTransform.SafeDeactivate();

            // The icon loads through a callback, which skips the assignment if this item has
            // become invalid or destroyed by the time it fires.
            GiftBoxAssetHelper.GetIcon(prize.CommodityKey, delegate(UnityEngine.Texture asset) {
                if (this.IsInvalidOrDestroyed()) return;
                
                this._rewardTexture.mainTexture = asset;           
            });

            // Gift boxes show only the raw quantity, with no name or currency formatting.
            var prizeQuantity =  prize.Quantity.ToString();
        
            this._label.text = prizeQuantity;
        }
        
        void ConfigureAsCollectible(Reward collectible)
        {
            ConfigureTextureForCommodity(collectible.Commodity);

            var quantity = collectible.Count;
            // A single collectible shows just its name; any other count, for example 3, shows "3"
            // followed by the name pluralized for 3.
            this._label.text = quantity == 1 ? 
                collectible.Commodity.Name : 
                string.Format("{0} {1}", quantity, collectible.Commodity.Name.Pluralize(quantity));
        }

        void ConfigureAsVanityFrame(Reward vanityFrame)
        {
            ConfigureTextureForCommodity(vanityFrame.Commodity);

            // Only the frame's name is shown; the reward count is not used.
            this._label.text = vanityFrame.Commodity.Name;
        }

        void ConfigureAsPassport(Prize prize) {
            LocationKey locationKey;
            // If the commodity key yields no location key, nothing is configured and the item
            // keeps its current visuals and label.
            if(Passport.TryGetLocationKey(prize.CommodityKey, out locationKey)) {
                var location = TorneVik.Common.Singleton<LocationService>.Instance.GetLocation(locationKey, true);
                this.ConfigureAsPassport(location);
            }
        }
        void ConfigureAsPassport(Location location)
        {
            this._rewardSprite.SafeDeactivate();
            this._rewardTexture.SafeActivate();
            this._letterTileCellTransform.SafeDeactivate();

            // The passport shown is for the location after the given one, as returned by
            // InventoryManager; both the texture request and the label use that next location.
            var extraLocation = TorneVik.Common.Singleton<InventoryManager>.Instance.GetNextLocationForLocationOrNullIfLast(location).LocationOrNull();
            TorneVik.Common.Singleton<CollectionRewardsHelper>.Instance.GetLocationPassport(extraLocation, (UnityEngine.Texture asset, LocationKey model) =>
            {
                // The callback can arrive after configuration, so the texture reference is checked
                // before use.
                if (_rewardTexture != null)
                {
                    _rewardTexture.mainTexture = asset;
                }
            });
            var locationName = TorneVik.Common.Singleton< CollectionRewardsHelper >.Instance.GetPassportLocationName(extraLocation);
            this._label.text = string.Format("{0} Passport", locationName);
        }

        void ConfigureAsLetterIngredient(Reward reward)
        {
            this._rewardSprite.SafeDeactivate();
            this._rewardTexture.SafeDeactivate();
            this._letterTileCellTransform.SafeActivate();
            
            // The guarded defaults give an empty letter and Common rarity rather than throwing if
            // the commodity is not an Ingredient.
            var ingredient = reward.Commodity as Ingredient;
            WoFDebug.Assert(ingredient != null, "Ingredient is null");

            // Each call instantiates a new cell under the letter-tile transform.
            var cell = this._letterCellPrefab.InstantiateWithParent(this._letterTileCellTransform, true);
            cell.Letter = ingredient != null ? ingredient.Name : string.Empty;
            cell.Rarity = ingredient != null ? ingredient.Rarity : IngredientRarity.Common;
           
            // Only the count is shown beside the tile.
            this._label.text = reward.Count.ToString();
        }

        void ConfigureAsGacha(Reward reward)
        {
            this._rewardSprite.SafeDeactivate();
            this._rewardTexture.SafeActivate();
            this._letterTileCellTransform.SafeDeactivate();
            
            var gacha = reward.Commodity as MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha;
            WoFDebug.Assert(gacha != null, "Crafting gacha is null");

            // The texture arrives through a callback; the label below is set without waiting for
            // it.
            MeldeVex.Client.Assets.Scripts.Components.CraftingGacha.CraftingGachaAssetHelper.GetGachaClosedIconHigh(gacha, delegate(UnityEngine.Texture2D texture) {
                this._rewardTexture.mainTexture = texture;
            });

            // Same pattern as collectibles: a count of 1 shows the bare name, any other count
            // shows the number and the pluralized name.
            this._label.text =  reward.Count == 1 ? 
                gacha.Name :
                string.Format("{0} {1}", reward.Count, gacha.Name.Pluralize(reward.Count));
        }

        /// <summary>
        /// Shared by collectibles and vanity frames: it switches to the texture visual and sends
        /// vanity frames to VanityAssetHelper and every other commodity to LocationAssetHelper,
        /// both reporting to OnAssetLoaded.
        /// </summary>
        void ConfigureTextureForCommodity(WheelCommodity commodity) {
            this._rewardSprite.SafeDeactivate();
            this._rewardTexture.SafeActivate();
            this._letterTileCellTransform.SafeDeactivate();

            var vanityFrame = commodity as VanityFrame;

            if (vanityFrame != null) {
                TorneVik.Common.Singleton< MeldeVex.Client.Assets.Scripts.Components.PlayerProfile.VanityAssetHelper >.Instance.GetTexture(
                    vanityFrame, OnAssetLoaded);
            } else {
                TorneVik.Common.Singleton< MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations.LocationAssetHelper >.Instance.GetTexture(
                    commodity, OnAssetLoaded);
            }
        }
        /// <summary>
        /// The commodity argument is ignored; the texture is applied only if this item is still
        /// valid, because a load can complete after the item is gone.
        /// </summary>
        void OnAssetLoaded(UnityEngine.Texture texture, WheelCommodity commodity) {
            if (!this.IsInvalidOrDestroyed()) {
                this._rewardTexture.SafeSetTexture(texture);
            }
        }

        public UnityEngine.Vector3 GetIconPosition()
        {
            // When the texture is inactive, as for currency and letter-tile items, the sprite's
            // transform position is returned.
            return this._rewardTexture.gameObject.activeSelf ?
                this._rewardTexture.transform.position :
                this._rewardSprite.transform.position;
        }
    }
}
