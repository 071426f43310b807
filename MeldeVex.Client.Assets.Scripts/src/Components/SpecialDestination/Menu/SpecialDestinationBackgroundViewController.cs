/*
 * Loads the background for the current special location when the view loads. It reads the location
 * from SpecialDestinationManager, requests that location's background asset and passes the result
 * to the view, which ignores a null asset.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Menu
{
    using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Managers;
    using MeldeVex.Client.Assets.Scripts.Services.UI;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common;
    using MeldeVex.Common.Models.Locations;

    public class SpecialDestinationBackgroundViewController : ViewController
    {
        private SpecialLocation SpecialLocation { get; set; }

        protected override void ViewDidLoad()
        {
            SpecialLocation = SpecialDestinationManager.Instance.SpecialLocation;
            WoFDebug.Assert(SpecialLocation != null, "SpecialLocation should not be null.");

            LocationAssetHelper.Instance.GetSpecialLocationBackground(SpecialLocation, (asset, specialLocation) =>
            {
                SpecialDestinationBackgroundView specialDestinationBackgroundView = GetView<SpecialDestinationBackgroundView>();
                specialDestinationBackgroundView.Init(asset);
            });

            // Runs right after the request is issued rather than in its callback, so the camera is
            // reset whether or not the asset has arrived yet.
            UIService.Instance.WorldSpaceCamera.transform.ResetLocalTransform();
        }
    }
}
