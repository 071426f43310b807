/*
 * Shows a price string and passes the commodity's button sprite name to SafeSetSpriteOrDeactivate,
 * for a cost cell.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class FrameCostCell : MonoBehaviour
    {
        [SerializeField]
        private UILabel _costLabel;

        [SerializeField]
        private UISprite _commoditySprite;

        internal void SetCost(string price, string commodityKey)
        {
            _costLabel.SafeSetText(price);
            _commoditySprite.SafeSetSpriteOrDeactivate(UISettings.CommoditySprites.GetButtonSpriteNameForCommodity(commodityKey));
        }

    }
}
