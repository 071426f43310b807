/*
 * Alert data for unlocking a new city. It holds a fixed acknowledgment title with no body text,
 * the REDEEM PASSPORT button text, the RedeemPassportAlertView resource name and the location that
 * view displays.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert
{
    public class RedeemPassportAlertModel : AlertModel
    {
        public LocationInfo Location { get; private set; }

        public RedeemPassportAlertModel(LocationInfo location) : base(AlertType.Acknowledgment, "NEW CITY UNLOCKED!", string.Empty)
        {
            Location = location;
            ViewResourceName = "RedeemPassportAlertView";
            DismissButtonText = "REDEEM PASSPORT";
        }
    }
}
