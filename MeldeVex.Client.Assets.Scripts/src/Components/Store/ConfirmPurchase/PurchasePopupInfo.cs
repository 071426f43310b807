using System;

namespace MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase
{
    /// <summary>
    /// Everything the popup needs from its caller. Required members are read without null checks.
    /// </summary>
    public class PurchasePopupInfo
    {
        // create a new instance of this class to represent data that is required by the popup to layout a purchase view

        public PurchaseInfo PurchaseInfo { get; set; } // required
        /// <summary>
        /// CurrentAmounts[i] is shown with PriceCategories[i]'s icon, so both arrays must line up.
        /// </summary>
        public int[] CurrentAmounts { get; set; } // required
        public string[] PriceCategories { get; set; } // required
        public Action<PurchaseInfo.PriceOption, bool> PurchaseAction { get; set; } // required
        public Action QuitAction { get; set; } // required
        public Action<PurchaseInfo.PriceOption> PopupClosedAction { get; set; } // optional 
    }
}
