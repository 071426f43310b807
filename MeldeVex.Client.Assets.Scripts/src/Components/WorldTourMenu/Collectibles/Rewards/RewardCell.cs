/*
 * Cell that shows one reward. Assigning a commodity picks a reward item prefab by commodity type
 * and creates it under the reward container; assigning a quantity sets or hides the quantity
 * label. Both setters do nothing once the component is invalid or destroyed.
 */
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class RewardCell : MonoBehaviour
    {
        [SerializeField]
        private UILabel _quantityLabel;

        [SerializeField]
        private Transform _rewardContainer;

        [SerializeField]
        private RewardItem _commodityRewardItemPrefab;

        [SerializeField]
        private RewardItem _vanityRewardItemPrefab;

        [SerializeField]
        private RewardItem _gachaRewardItemPrefab;

        public WheelCommodity Commodity
        {
            set
            {
                if (this.IsInvalidOrDestroyed())
                {
                    return;
                }
                RewardItem prefab;

                // Vanity frames and crafting gachas get their own prefabs; any other commodity
                // uses the generic commodity prefab.
                if (value is VanityFrame)
                {
                    prefab = _vanityRewardItemPrefab;
                }
                else if(value is Models.Commodities.CraftingGacha)
                {
                    prefab = _gachaRewardItemPrefab;
                }
                else
                {
                    prefab = _commodityRewardItemPrefab;
                }
                // Each assignment creates another item under the container, and the new item then
                // renders the commodity itself.
                RewardItem item = prefab.InstantiateWithParent<RewardItem>(_rewardContainer);
                item.InventoryItem = value;
            }
        }

        public string Quantity
        {
            set
            {
                if (this.IsInvalidOrDestroyed())
                {
                    return;
                }
                _quantityLabel.SafeSetTextOrDeactivate(value);
            }
        }
    }
}
