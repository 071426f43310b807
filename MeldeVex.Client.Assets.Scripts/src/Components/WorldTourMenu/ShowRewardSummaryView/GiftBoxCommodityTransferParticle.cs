/*
 * Sets up a gift box reward particle's graphic from the prize's commodity key, showing either a
 * commodity sprite or a vanity frame texture. Both visuals are hidden in Awake, so a key matching
 * neither category leaves no graphic. The completion callback runs synchronously once setup ends.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Crafting;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class GiftBoxCommodityTransferParticle : BaseGiftBoxRewardTransferParticle
    {
        #region Serialized public fields

        [SerializeField]
        private CommodityUITextureAsset _prizeVanityTexture;
        [SerializeField]
        private UISprite _particleSprite;

        #endregion

        protected override void Awake()
        {
            base.Awake();

            _particleSprite.SafeDeactivate();
            _prizeVanityTexture.SafeDeactivate();
        }

        /// <summary>
        /// The two checks are independent: a key passing both would show both visuals, and
        /// onComplete runs whether or not anything was shown.
        /// </summary>
        protected override void SetupGraphic(Reward prize, Action onComplete)
        {
            if (prize.Commodity.Key.IsCommodityKeyCommodity())
            {
                _particleSprite.SafeActivate();
                _particleSprite.spriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(prize.Commodity.Key);
            }

            if (prize.Commodity.Key.IsCommodityKeyVanityFrame())
            {
                _prizeVanityTexture.SafeActivate();
                _prizeVanityTexture.Commodity = prize.Commodity;
            }

            onComplete.SafeCall();
        }
    }
}
