/*
 * Builds the expire popup by running the base setup, then filling the ended label with the
 * location's name followed by "event has ended."
 */
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public class SpecialDestinationExpirePopupViewController : SpecialDestinationBasePopupViewController
    {
        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            var view = GetView<SpecialDestinationExpirePopupView>();

            view.EventHasEndedText = string.Format("{0} event has ended.", SpecialLocation.Name);
        }
    }
}
