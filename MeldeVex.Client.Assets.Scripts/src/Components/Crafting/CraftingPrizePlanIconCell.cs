/*
 * Chooses what an icon shows from a wheel commodity, a buff, a commodity key or a prize plan. Each
 * input ends up as an assignment to one of the two texture components. A key is looked up as a
 * buff first and then as a wheel commodity. A prize plan is reduced to the commodity key of its
 * first reward adjustment. Showing one kind of icon does not clear the other component.
 */
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Common.Models.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingPrizePlanIconCell : MonoBehaviour
    {
        #region Unity Inspector Variables
        [SerializeField] private CommodityUITextureAsset _commodityIcon;
        [SerializeField] private BuffUITextureAsset _buffIcon;
        #endregion

        #region Custom Methods
        public void SetIcon(WheelCommodity commodity)
        {
            // A missing inspector reference skips the call rather than throwing.
            if(_commodityIcon != null)
            {
                _commodityIcon.Commodity = commodity;
            }
        }

        public void SetIcon(BuffCommodity buff)
        {
            if(_buffIcon != null)
            {
                _buffIcon.Buff = buff;
            }
        }

        public void SetIcon(string commodityKey)
        {
            // Buffs take priority: a key found in both inventories shows as a buff, and the return
            // skips the wheel lookup.
            BuffCommodity buff = BuffInventoryService.Instance.FindBuffCommodity(commodityKey);
            if(buff != null)
            {
                SetIcon(buff);
                return;
            }

            WheelCommodity wheel = InventoryService.Instance.FindCommodity(commodityKey);
            // A key found in neither inventory leaves both icons unchanged.
            if(wheel != null)
            {
                SetIcon(wheel);
            }
        }

        public void SetIcon(PrizePlanDto prizePlan)
        {
            // Only the first reward adjustment decides the icon. With no adjustments, nothing
            // changes. Recipe, Rewards and Adjustments must all be non-null for this line not to
            // throw.
            var adjustment = prizePlan.Recipe.Rewards.Adjustments.FirstOrDefault();
            if(adjustment != null)
            {
                SetIcon(adjustment.CommodityKey);
            }
        }
        #endregion
    }
}
