/*
 * Setter-only properties that pass strings straight to the prize cell's quantity label text and
 * commodity sprite name.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    using UnityEngine;
    public class TournamentDetailPrizeCell : MonoBehaviour
    {
        [SerializeField] private UILabel _quantityLabel;
        [SerializeField] private UISprite _commoditySprite;

        internal string Quantity { set { this._quantityLabel.text = value; } }
        internal string CommoditySprite { set { this._commoditySprite.spriteName = value;} }
    }
}
