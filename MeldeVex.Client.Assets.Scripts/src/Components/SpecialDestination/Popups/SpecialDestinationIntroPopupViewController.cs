/*
 * Fills the intro popup when its view loads: after the base setup, it builds the reward display
 * through SetupRewards and then copies the location's IntroPopupTitle and IntroPopupDescription
 * metadata entries into the view's title and description labels.
 */
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public class SpecialDestinationIntroPopupViewController : SpecialDestinationBasePopupViewController
    {
        #region ViewController

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            SetupRewards();

            SpecialDestinationIntroPopupView view = GetView<SpecialDestinationIntroPopupView>();

            view.Title = SpecialLocation.GetMetadataItem("IntroPopupTitle");
            view.Description = SpecialLocation.GetMetadataItem("IntroPopupDescription");
        }
        #endregion
    }
}
