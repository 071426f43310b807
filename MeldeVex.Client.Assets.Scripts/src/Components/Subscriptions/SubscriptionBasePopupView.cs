/*
 * Base for subscription popups that list a subscription's grants in a fixed set of
 * sprite-and-label slots. Prizes fills the slots in order. Buff grants get their icon loaded
 * asynchronously through LoadAndSetBuffImage, while other commodities use a named sprite.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    using System.Collections.Generic;
    using UnityEngine;
    using static MeldeVex.Client.Assets.Scripts.Constants.UISettings;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.Components.Crafting;
    using MeldeVex.Client.Assets.Scripts.Models.Buffs;

    using TorneVik.Common;
    using TorneVik.Common.Subscriptions;

    public abstract class SubscriptionBasePopupView : View
    {
        [SerializeField]
        protected List<UISpriteAndLabel> _buffs;

        /// <summary>
        /// Slot i shows grant i, and slots without a grant are hidden. For example, with three
        /// slots and one grant, slots 1 and 2 are hidden; grants beyond the slot count are not
        /// shown.
        /// </summary>
        internal List<SubscriptionGrantDto> Prizes
        {
            set
            {
                for (var i = 0; i < _buffs.Count; i++)
                {
                    if (i < value.Count)
                    {
                        _buffs[i].SafeActivate();
                        if (value[i].CommodityKey.IsCommodityKeyBuff())
                        {
                            LoadAndSetBuffImage(_buffs[i], value[i].CommodityKey);
                        }
                        else
                        {
                            _buffs[i].SpriteName = CommoditySprites.GetSpriteNameForCommodity(value[i].CommodityKey);
                        }

                        _buffs[i].Text = value[i].ToBuffText();
                    }
                    else
                    {
                        _buffs[i].SafeDeactivate();
                    }
                }
            }
        }

        protected void LoadAndSetBuffImage(UISpriteAndLabel element, string commodityKey)
        {
            // The sprite name is cleared so the slot does not keep a previous icon while the
            // texture loads.
            element.SpriteName = null;

            var buffCommodity = Singleton<BuffInventoryService>.Instance.FindBuffCommodity(commodityKey);
            BuffAssetHelper.GetBuffIcon(buffCommodity, texture =>
            {
                // The callback can arrive after the popup or the slot has been destroyed, so the
                // result is dropped in that case, and also when no texture was returned.
                if (this.IsInvalidOrDestroyed() || element.IsInvalidOrDestroyed() || texture == null)
                {
                    return;
                }

                element.Texture = texture;
            });
        }
    }
}
