/*
 * Commodity reward item for gift box contents. It shows either a vanity frame texture or a
 * commodity sprite, plus a formatted quantity label. Everything starts hidden in Awake, and the
 * Commodity and Quantity setters switch on the parts they fill. The intro, outro and skip
 * animations are passed to serialized animation components.
 */
using System;
using System.Timers;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class GiftBoxCommodityRewardItem : CommodityRewardItem
    {
        [SerializeField]
        private UILabel _itemQuantityLabel;

        [SerializeField]
        private CommodityUITextureAsset _prizeVanityTexture;

        [SerializeField]
        private UIAnimation _uiAnimation;

        [SerializeField]
        private SingleAnimation _skipAnimation;

        private WheelCommodity _commodity;

        private int _quantity;

        /// <summary>
        /// Hides the sprite, vanity texture and quantity label so nothing shows until Commodity or
        /// Quantity is assigned.
        /// </summary>
        private void Awake()
        {
            _itemSprite.SafeDeactivate();
            _prizeVanityTexture.SafeDeactivate();
            _itemQuantityLabel.SafeDeactivate();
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
                // Vanity frames go to the texture and every other commodity goes to the sprite;
                // the part not chosen keeps its current active state.
                if (value is VanityFrame)
                {
                    _prizeVanityTexture.SafeActivate();
                    _prizeVanityTexture.Commodity = value;
                }
                else
                {
                    _itemSprite.SafeActivate();
                    _itemSprite.spriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(value.Key);
                }
            }
        }

        public int Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                _quantity = value;
                _itemQuantityLabel.SafeActivate();
                // Formatted with the long currency format and no currency symbol.
                _itemQuantityLabel.text = value.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Long, CurrencySymbolType.None);
            }
        }

        public void SafeSetVisible(bool visible)
        {
            // Whether a vanity frame was assigned decides which of the sprite or texture shows, so
            // only one of them is visible at a time.
            bool vanityTextureSet = _prizeVanityTexture.Commodity != null;
            _itemSprite.SafeSetActive(visible && !vanityTextureSet);
            _prizeVanityTexture.SafeSetActive(visible && vanityTextureSet);
            _itemQuantityLabel.SafeSetActive(visible);
        }

        public void PlayIntro(Action onComplete = null)
        {
            _uiAnimation.PlayIntro(onComplete);
        }

        public void PlayOutro(Action onComplete = null)
        {
            _uiAnimation.PlayOutro(onComplete);
        }

        public void PlaySkippedAnimation(Action onComplete)
        {
            _skipAnimation.PlayIfNotNull(onComplete);
        }
    }
 }
