/*
 * Fills one row with an amount range label, used as given, and a commodity icon whose button
 * sprite name Setup looks up in UISettings by commodity key.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;


namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
    public class CommodityChanceCell : MonoBehaviour
    {
        #region Inspector
        [SerializeField] UILabel _amountLabel;
        [SerializeField] UISprite _commoditySprite;
        #endregion

        internal void Setup(string amountRange, string commodityKey)
        {
            _amountLabel.text = amountRange;
            _commoditySprite.spriteName = UISettings.CommoditySprites.GetButtonSpriteNameForCommodity(commodityKey);
        }
    }
}
