/*
 * Shows a commodity's icon on the attached UITexture, loading it asynchronously from an asset
 * helper chosen by commodity type. Setting Commodity starts a load at once when the texture is
 * present, and Start also loads if a commodity is already set, so assignment before or after Start
 * both show the icon. The stored tint is applied in Start, on each Color set and again whenever a
 * texture arrives.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;

using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
    [RequireComponent(typeof(UITexture))]
    public class CommodityUITextureAsset : MonoBehaviour
    {
        private WheelCommodity _commodity;
        private Color _color = Color.white;

        /// <summary>
        /// Looked up with GetComponent on every access; RequireComponent ensures one is attached.
        /// </summary>
        public UITexture UITexture
        {
            get
            {
                return GetComponent<UITexture>();
            }
        }
        public WheelCommodity Commodity
        {
            get
            {
                return _commodity;
            }
            set
            {
                _commodity = value;
                if (_commodity != null && UITexture != null)
                {
                    LoadAsset();
                }
            }
        }

        public Color Color
        {
            set
            {
                _color = value;

                // The bool cast uses Unity's object check, so a destroyed texture counts as
                // absent.
                if((bool)UITexture)
                {
                    UITexture.color = _color;
                }
            }
        }

        void Start()
        {
            UITexture.color = _color;

            if (Commodity != null)
            {
                LoadAsset();
            }
        }

        /// <summary>
        /// The checks run in order: vanity frames and crafting gachas by type, then gift boxes by
        /// key, and anything else goes to the location asset helper.
        /// </summary>
        void LoadAsset()
        {
            if (Commodity is VanityFrame)
            {
                var frame = (VanityFrame)Commodity;

                VanityAssetHelper.Instance.GetTexture(frame, OnAssetLoaded);
            }
            else if(Commodity is Models.Commodities.CraftingGacha)
            {
                var gacha = (Models.Commodities.CraftingGacha)Commodity;

                CraftingGachaAssetHelper.GetGachaClosedIconHigh(gacha, OnAssetLoaded);
            }
            else if(Commodity.Key.IsCommodityKeyGiftBox())
            {
                GiftBoxAssetHelper.GetIcon(Commodity.Key, OnAssetLoaded);
            }
            else
            {
                LocationAssetHelper.Instance.GetTexture(Commodity, OnAssetLoaded);
            }
        }

        /// <summary>
        /// Adapter for helpers whose callback also passes the commodity, which is ignored.
        /// </summary>
        void OnAssetLoaded(UnityEngine.Texture asset, WheelCommodity comm)
        {
            OnAssetLoaded(asset);
        }

        void OnAssetLoaded(UnityEngine.Texture asset)
        {
            // A load can finish after this object is destroyed or return no texture; such results
            // are dropped, and a kept texture gets the stored tint again.
            if (!this.IsInvalidOrDestroyed() && UITexture != null && asset != null)
            {
                UITexture.mainTexture = asset;
                UITexture.color = _color;
            }
        }
    }
}
