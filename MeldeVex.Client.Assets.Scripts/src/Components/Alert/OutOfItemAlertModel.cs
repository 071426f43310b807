/*
 * Builds a ButtonList alert for a player who lacks a commodity, shown with the OutOfItemAlertView
 * resource. It reads the store listing's first credited item for the commodity key and quantity.
 * The first list entry is BUY NOW, and a second entry quoting quantity and price is added only
 * when the game configuration flag is on. The title, body and sprite are chosen from the commodity
 * key.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert {
    public class OutOfItemAlertModel : AlertModel {
        public OutOfItemAlertModel(StoreListingSku directPurchaseCommodity)
            : base(AlertType.ButtonList, string.Empty, string.Empty) {
            ViewResourceName = "OutOfItemAlertView";
            SetLabels(directPurchaseCommodity);
        }

        /// <summary>
        /// Entries map by index to AlertView's list labels, so with the flag off AlertView hides
        /// and nulls every list button after the first.
        /// </summary>
        private void SetLabels(StoreListingSku directPurchaseCommodity) {
            ListText = new List<string> {
                "BUY NOW"
            };
            var item = directPurchaseCommodity.FirstCreditedItem;

            if (GameConfigurations.ShowDirectBuySKUInOutOfItemPopup) {
                // For example, quantity 5 gives BUY 5, then the upper-cased plural display name of
                // the commodity, then FOR and the listing's formatted price.
                ListText.Add( string.Format( "BUY {0} {1} FOR {2}", item.Quantity,
                    item.CommodityKey.GetDisplayTextForCommodityKey( 1 ).Pluralize( item.Quantity ).ToUpper(),
                    directPurchaseCommodity.GetDisplayPriceFormatted( true ) ) );
            }
            TitleText = GetHeaderText( item.CommodityKey );
            BodyText = GetBodyText( item.CommodityKey );
            SpriteNames = GetSpriteName( item.CommodityKey );
        }

        /// <summary>
        /// Three keys get fixed headers; any other key falls back to OUT OF plus its upper-cased
        /// singular display name.
        /// </summary>
        private static string GetHeaderText(string commodityKey) {
            switch (commodityKey) {
                case "Diamonds":
                    return "OUT OF DIAMONDS";
                case "Coins":
                    return "OUT OF DOLLARS";
                case "Energy":
                    return "OUT OF TICKETS";
                default:
                    return "OUT OF " + commodityKey.GetDisplayTextForCommodityKey( 1 ).ToUpper();
            }
        }

        /// <summary>
        /// Works like the header lookup, except the fallback keeps the display name's original
        /// casing.
        /// </summary>
        private static string GetBodyText(string commodityKey) {
            switch (commodityKey) {
                case "Diamonds":
                    return "Be a Wheel Champion\nand get some Diamonds!";
                case "Coins":
                    return "You don't have enough dollars for that!";
                case "Energy":
                    return "You're out of tickets!";
                default:
                    return "Not Enough " + commodityKey.GetDisplayTextForCommodityKey( 1 );
            }
        }

        /// <summary>
        /// Holds exactly one name, so AlertView fills the first sprite slot and hides any later
        /// ones.
        /// </summary>
        private static List<string> GetSpriteName(string commodityKey) {
            return new List<string> { UISettings.CommoditySprites.GetSpriteNameForCommodity( commodityKey ) };
        }
    }
}
