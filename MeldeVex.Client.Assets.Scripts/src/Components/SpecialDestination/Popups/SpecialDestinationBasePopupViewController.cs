/*
 * Base controller for special-destination popups. Init looks up the special location by key.
 * ViewDidLoad builds the panel, requests the background and title textures through callbacks, and
 * initializes the view. The cancel event is forwarded to the DismissView action supplied by the
 * owner. SetupRewards fills the rewards grid from the location's collectible collection and is
 * left for derived controllers to call.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public class SpecialDestinationBasePopupViewController : ViewController
    {
        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        protected SpecialLocation SpecialLocation { get; set; }
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Hidden());
        }

        /// <summary>
        /// Set by whoever presents the popup; invoked when cancel or back is pressed.
        /// </summary>
        public Action DismissView { get; set; }

        /// <summary>
        /// Must run before ViewDidLoad, because SetupBackground and SetupTitle read
        /// SpecialLocation.
        /// </summary>
        public void Init(LocationKey specialLocationKey)
        {
            SpecialLocation = LocationService.Instance.GetSpecialLocation(specialLocationKey);
            WoFDebug.Assert(SpecialLocation != null, "SpecialLocation should not be null.");
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(900);
            SetupBackground();
            SetupTitle();

            var baseView = GetView<SpecialDestinationBasePopupView>();
            baseView.Init();
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SpecialDestinationBasePopupView>();

            view.CancelButtonPressed += CancelButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SpecialDestinationBasePopupView>();
            view.CancelButtonPressed -= CancelButtonPressedHandler;
        }

        protected void SetupBackground()
        {
            // The texture arrives through a callback, which fetches the view again when it runs
            // before assigning the background.
            LocationAssetHelper.Instance.GetSpecialLocationBackgroundTexture(SpecialLocation, 
                (background, specialLocation) =>
                {
                    var view = GetView<SpecialDestinationBasePopupView>();
                    view.Background = background; 
                }
            );
        }

        protected void SetupTitle()
        {
            LocationAssetHelper.Instance.GetSpecialLocationTitleTexture(SpecialLocation,
                (title, specialLocation) =>
                {
                    var view = GetView<SpecialDestinationBasePopupView>();
                    view.Title = title;
                }
            );
        }

        /// <summary>
        /// Numbers the cells from 1 in reward order, so the third reward is labelled as the third
        /// completion. With three or fewer rewards (for example 2) dragging is turned off, while
        /// with 4 or more the grid stays scrollable. The grid is repositioned last, after all cells
        /// exist.
        /// </summary>
        protected void SetupRewards()
        {
            var view = GetView<SpecialDestinationBasePopupView>();
            var collection = InventoryManager.Instance.GetCollectibleCollection(SpecialLocation.Key);
            var index = 0;

            foreach (var commodity in collection.Rewards)
            {
                index++;
                view.CreateRewardItemAndAddToGrid(commodity.Commodity, index);
            }

            if(index <= 3)
            {
                view.DeactivateDragScrollView();
            }
            view.RepositionFramesGrid();
        }

        protected void CancelButtonPressedHandler(object sender, EventArgs args)
        {
            DismissView.SafeCall();
        }
    }
}
