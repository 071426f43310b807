/*
 * Displays one reward in a special-destination popup. Assigning Commodity instantiates a reward
 * item from one of three prefabs, chosen by the commodity's runtime type, and assigning
 * Description sets the cell's label. Both setters return without doing anything when
 * IsInvalidOrDestroyed reports true.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public class SpecialDestinationRewardCell : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        private UILabel _descriptionLabel;
        [UnityEngine.SerializeField]
        private UnityEngine.Transform _rewardContainer;
        [UnityEngine.SerializeField]
        private RewardItem _commodityRewardItemPrefab;
        [UnityEngine.SerializeField]
        private RewardItem _vanityRewardItemPrefab;
        [UnityEngine.SerializeField]
        private RewardItem _gachaRewardItemPrefab;
		
		public WheelCommodity Commodity
        {
            set
            {
                if (this.IsInvalidOrDestroyed())
                {
                    return;
                }
                // Type order matters: a VanityFrame gets the vanity prefab, a CraftingGacha gets
                // the gacha prefab, and every other commodity gets the generic one.
                var prefab = (value is VanityFrame) 
                    ? _vanityRewardItemPrefab
                    : ((value is MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha)
                        ? _gachaRewardItemPrefab
                        : _commodityRewardItemPrefab);								
				// Each assignment adds a new item under the container; nothing here removes items
				// created by earlier assignments.
				var rewardItem = prefab.InstantiateWithParent(_rewardContainer);
                rewardItem.AddWidgetDepth(1);
				rewardItem.InventoryItem = value;
            }
        }

        public string Description
        {
            set
            {
                if (this.IsInvalidOrDestroyed())
                {
                    return;
                }
                _descriptionLabel.SafeSetTextOrDeactivate(value);
            }
        }
    }
}
