/*
 * Shows one gift box as a reusable cell with either a purchase button or an open button. The owner
 * assigns a BoxSku listing, which fills the icon, cost, name and commodity key. It then calls
 * SetupButtons with the stored count to choose which button appears. Clicks are wired once in
 * Awake and re-raised as events carrying the name or key read at click time, so the listing has to
 * be set before a click.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
    public class GiftBoxPurchaseCell : MonoBehaviour
    {
        #pragma warning disable 649

        [SerializeField]
        UISprite _boxSprite;

        [SerializeField]
        PurchaseButton _purchaseButton;

        [SerializeField]
        UIButton _openButton;

        [SerializeField]
        UILabel _openButtonLabel;

        #pragma warning restore 649

        public event EventHandler<GiftBoxPurchaseButtonPressedArgs> PurchaseButtonPressed;

        public event EventHandler<GiftBoxOpenButtonPressedArgs> OpenButtonPressed;

        public string BoxSkuName { get; private set; }

        public string BoxCommodityKey { get; private set; }

        /// <summary>
        /// Only value.FirstCreditedItem feeds BoxCommodityKey, so the open event reports that first
        /// item's key.
        /// </summary>
        public GiftBoxStoreListing BoxSku { set
        {
            BoxSkuName = value.Name;
            BoxCommodityKey = value.FirstCreditedItem.CommodityKey;
            _boxSprite.spriteName = value.IconName;
            _purchaseButton.Cost = value.Cost;
        } }

        public void SetupButtons(int storedQuantity = 0)
        {
            // E.g. storedQuantity 3 shows the open button labelled "x 3", while 0 or any negative
            // value shows the purchase button.
            bool isGiftBoxInInventory = storedQuantity > 0;
            _openButton.SafeSetActive(isGiftBoxInInventory);
            _purchaseButton.SafeSetActive(!isGiftBoxInInventory);

            if (isGiftBoxInInventory)
            {
                _openButtonLabel.text = string.Format("x {0}", storedQuantity);
            }
            else
            {
                // When the purchase button has no sprite for its current commodity, the error
                // names the box key and the whole cell is hidden instead of showing that button.
                if (!_purchaseButton.HasSpriteForCurrentCommodity)
                {
                    WoFDebug.LogError("Unsupported commodity key for gift box purchase: " + BoxCommodityKey);
                    gameObject.SetActive(false);
                }
            }
        }

        void Awake()
        {
            _purchaseButton.RegisterOnClickDelegateIfButtonNotNull(OnPurchaseButtonPressed);
            _openButton.RegisterOnClickDelegateIfButtonNotNull(OnOpenButtonPressed);
        }

        void OnPurchaseButtonPressed()
        {
            PurchaseButtonPressed.InvokeIfNotNull(this, new GiftBoxPurchaseButtonPressedArgs(BoxSkuName));
        }

        void OnOpenButtonPressed()
        {
            OpenButtonPressed.InvokeIfNotNull(this, new GiftBoxOpenButtonPressedArgs(BoxCommodityKey));
        }
    }
}
