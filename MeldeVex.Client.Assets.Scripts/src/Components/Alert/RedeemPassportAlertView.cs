/*
 * Fills the redeem-passport alert from its model's location: the passport name header, the
 * location icon and passport textures, and an optional vanity frame tied to that location. Texture
 * lookups answer through callbacks, and each callback returns early if the view has been
 * invalidated or destroyed by then. The frame icon is hidden up front and turned on only when an
 * unowned frame for the location exists and its texture loads.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert
{
    public class RedeemPassportAlertView : AlertView
    {
        #region Inspector Properties

        [SerializeField]
        private UITexture _locationIcon;

        [SerializeField]
        private UITexture _locationPassport;

        [SerializeField]
        private UILabel _locationHeader;

        [SerializeField]
        private GameObject _vanityFrameContainer;

        [SerializeField]
        private UITexture _vanityFrameIcon;

        #endregion

        #region Helper Properties

        /// <summary>
        /// Write-only; all the work happens on assignment, which SetAlertModel triggers.
        /// </summary>
        private LocationInfo Location
        {
            set
            {
                Location newLocation = value.LocationOrNull();
                _locationHeader.SafeSetText(Singleton<CollectionRewardsHelper>.Instance.GetPassportLocationName(newLocation));

                Singleton<LocationAssetHelper>.Instance.GetLocationIcon(
                    newLocation,
                    delegate(Texture texture, LocationKey location)
                    {
                        if(this.IsInvalidOrDestroyed())
                        {
                            return;
                        }
                        _locationIcon.SafeSetTexture(texture);
                    });

                Singleton<CollectionRewardsHelper>.Instance.GetLocationPassport(newLocation,
                    delegate(Texture texture, LocationKey location)
                    {
                        if (this.IsInvalidOrDestroyed())
                        {
                            return;
                        }
                        _locationPassport.SafeSetTexture(texture);
                    });

                // The frame callback below captures this local. If that callback runs before the
                // final SafeSetActive, the later call keeps the icon shown instead of hiding it.
                bool isVanityFrameActive = false;

                // Only frames the player doesn't own yet are searched, and the first one whose
                // LocationKey matches this location is used.
                if(!Singleton<InventoryService>.Instance.UnownedVanityFrames.IsNullOrEmpty())
                {
                    VanityFrame vanityFrame = Singleton<InventoryService>.Instance.UnownedVanityFrames.Find((VanityFrame frame) => frame.LocationKey == newLocation.Key);
                    if(vanityFrame != null)
                    {
                        Singleton<VanityAssetHelper>.Instance.GetTexture(vanityFrame, (Texture texture, WheelCommodity commodity) =>
                        {
                            if(this.IsInvalidOrDestroyed())
                            {
                                return;
                            }

                            // A null texture leaves the icon hidden.
                            if(texture != null)
                            {
                                _vanityFrameIcon.mainTexture = texture;
                                isVanityFrameActive = true;
                            }

                            _vanityFrameIcon.SafeSetActive(isVanityFrameActive);
                        });
                    }
                }

                // Hides the icon until the texture callback, if one was started, turns it on.
                _vanityFrameIcon.SafeSetActive(isVanityFrameActive);
            }
        }
        #endregion

        public override void SetAlertModel(AlertModel model)
        {
            base.SetAlertModel(model);

            RedeemPassportAlertModel redeemModel = model as RedeemPassportAlertModel;
            // Models of any other type keep the base alert content and show no location.
            if (redeemModel == null)
            {
                return;
            }
            Location = redeemModel.Location;
        }
    }
}
