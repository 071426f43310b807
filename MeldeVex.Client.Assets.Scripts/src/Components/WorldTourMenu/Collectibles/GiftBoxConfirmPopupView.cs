/*
 * Shows a confirmation popup for buying a gift box. The controller hands the store listing to the
 * view and asks GiftBoxService for the box's loot table. It then fills the view with a collectible
 * range, one chance cell per plain commodity and a vanity frame preview. The view keeps the
 * commodity and vanity sections hidden until a loot entry of that kind is set up, and Reposition
 * then lays everything out. Button presses travel from GiftBoxPurchaseCell through the view's
 * events to the controller, which dismisses the popup and, for a purchase, forwards the args
 * through PurchasedGiftBox; the controller needs its listing through Init before the view loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.NGUICustomClasses;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.GiftBox;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
    /// <summary>
    /// Passive view that keeps no data beyond its widgets and turns button presses into events for
    /// GiftBoxConfirmPopupViewController.
    /// </summary>
    public class GiftBoxConfirmPopupView : View
    {
        #pragma warning disable 649

        [SerializeField]
        [Header("Header")]
        UIButton _closeButton;

        [SerializeField]
        GiftBoxPurchaseCell _giftBoxPurchaseCell;

        [SerializeField]
        [Header("Control")]
        EnvelopContent _envelopContent;

        [SerializeField]
        UITable _table;

        [SerializeField]
        UIGrid _chanceItemsGrid;

        [SerializeField]
        GameObject _commodityItemsRoot;

        [SerializeField]
        GameObject _vanityFrameRoot;

        [SerializeField]
        [Header("Content")]
        UILabel _collectibeRangeLabel;

        [SerializeField]
        UILabel _vanityFrameTitle;

        [SerializeField]
        UILabel _vanityFrameDescription;

        [SerializeField]
        UITexturePadded _vanityFrameTexturePadded;

        [SerializeField]
        [Header("Prefab")]
        CommodityChanceCell _commodityChanceCellPrefab;

        #pragma warning restore 649

        internal event EventHandler CloseButtonClicked;

        internal event EventHandler<GiftBoxPurchaseButtonPressedArgs> PurchaseButtonClicked;

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }

        internal void Init(GiftBoxStoreListing giftBoxSku)
        {
            BasePanelDepth = 1000;
            // Both loot sections stay hidden until SetupCommoditys or SetupVanityFrame runs, so a
            // box whose loot table has neither kind shows no empty section.
            _commodityItemsRoot.SafeDeactivate();
            _vanityFrameRoot.SafeDeactivate();

            _closeButton.RegisterOnClickDelegateIfButtonNotNull(OnBackButtonPressed);

            SetupGiftBoxPurchaseButton(giftBoxSku);
        }

        private void SetupGiftBoxPurchaseButton(GiftBoxStoreListing giftBoxSku)
        {
            // Removing the handler first keeps a second Init from subscribing it twice, which
            // would raise PurchaseButtonClicked twice per tap.
            _giftBoxPurchaseCell.PurchaseButtonPressed -= GiftBoxPurchaseButtonPressedHandler;

            _giftBoxPurchaseCell.BoxSku = giftBoxSku;
            _giftBoxPurchaseCell.PurchaseButtonPressed += GiftBoxPurchaseButtonPressedHandler;

            _giftBoxPurchaseCell.SafeActivate();
        }

        internal void SetupCollectible(GiftBoxConfigDto giftBox)
        {
            _collectibeRangeLabel.text = GetDisplayRangeText(giftBox);
        }

        internal void SetupCommoditys(LootCommodity lootCommodity, int rollCount)
        {
            _commodityItemsRoot.SafeActivate();

            // Each call adds a new cell under the grid with no check for repeats, so a commodity
            // key listed twice yields two cells.
            var cell = _commodityChanceCellPrefab.InstantiateThis();
            cell.gameObject.InitTransform(transform);
            cell.Setup(GetDisplayRangeText(lootCommodity, rollCount), lootCommodity.CommodityKey);
            _chanceItemsGrid.AddChild(cell.transform);
        }

        internal void SetupVanityFrame(VanityFrame commodity, string title, string description)
        {
            // The texture arrives through a callback, possibly after the labels below are set;
            // every call writes the same title, description and texture slots, so with several
            // vanity frames the labels show the last one passed in.
            Singleton<VanityAssetHelper>.Instance.GetTexture(commodity, (texture, commodityBase) =>
            {
                _vanityFrameTexturePadded.mainTexture = texture;
            });

            _vanityFrameTitle.text = title;
            _vanityFrameDescription.text = description;
            _vanityFrameRoot.SafeActivate();
        }

        internal void Reposition()
        {
            // The grid is laid out now, while the table and envelope wait until the end of the
            // frame so they measure rows after this frame's grid layout and newly activated
            // sections.
            _chanceItemsGrid.Reposition();

            GameManager.Instance.DeferToEndOfFrame(() =>
            {
                _table.Reposition();
                _envelopContent.Execute();
            });
        }

        private string GetDisplayRangeText(GiftBoxConfigDto giftBox)
        {
            // Shows the box's collectible quantity bounds, e.g. a minimum of 2 and a maximum of 5
            // give "2-5".
            return string.Format("{0}-{1}", giftBox.MinCollectibleQuantity, giftBox.MaxCollectibleQuantity);
        }

        private string GetDisplayRangeText(LootCommodity lootCommodity, int rollCount)
        {
            // The range always starts at 0, and the top is the per-roll maximum times the
            // multiplier times the roll count, e.g. MaximumDrop 5, Multiplier 2 and RollCount 3
            // give "0-30".
            var max = lootCommodity.MaximumDrop * lootCommodity.Multiplier * rollCount;

            return string.Format("{0}-{1}", 0, max);
        }

        private void GiftBoxPurchaseButtonPressedHandler(object sender, GiftBoxPurchaseButtonPressedArgs args)
        {
            // Re-raises the cell's args unchanged, so BoxSkuName is the listing name set in
            // SetupGiftBoxPurchaseButton.
            PurchaseButtonClicked.InvokeIfNotNull(this, args);
        }

        public override void OnBackButtonPressed()
        {
            // Both the close button and the hardware back button, which this view answers, end
            // here.
            CloseButtonClicked.InvokeIfNotNull(this);
        }
    }

    public class GiftBoxConfirmPopupViewController : ViewController
    {
        /// <summary>
        /// Set by the owner to remove the popup; it is called through SafeCall on close, on
        /// purchase and when the loot lookup returns no gift box.
        /// </summary>
        internal Action DismissView;

        internal event EventHandler<GiftBoxPurchaseButtonPressedArgs> PurchasedGiftBox;

        GiftBoxStoreListing GiftBoxSku { get; set; }

        public void Init(GiftBoxStoreListing giftBoxSku)
        {
            GiftBoxSku = giftBoxSku;
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(10000, true);
            var view = GetView<GiftBoxConfirmPopupView>();
            view.Init(GiftBoxSku);

            // The loot lookup is keyed by the listing's first credited item, the same key
            // GiftBoxPurchaseCell stores as BoxCommodityKey.
            string commodityKey = GiftBoxSku.FirstCreditedItem.CommodityKey;
            Singleton<GiftBoxService>.Instance.GetLootTableData(commodityKey, (lootCategory, giftbox) =>
            {
                // A null gift box config closes the popup instead of showing an empty range.
                if (giftbox != null)
                {
                    SetupLootCommodities(lootCategory, giftbox);
                }
                else
                {
                    DismissView.SafeCall();
                }
            });
        }

        protected override void ViewWillAppear()
        {
            var view = GetView<GiftBoxConfirmPopupView>();

            // Subscribed on each appearance and removed in ViewDidDisappear, so repeated show
            // cycles never stack handlers.
            view.CloseButtonClicked += CloseButtonClickedHandler;
            view.PurchaseButtonClicked += PurchaseButtonPressedHandler;
        }

        protected override void ViewDidDisappear()
        {
            var view = GetView<GiftBoxConfirmPopupView>();
            
            view.CloseButtonClicked -= CloseButtonClickedHandler;
            view.PurchaseButtonClicked -= PurchaseButtonPressedHandler;
        }

        private void SetupLootCommodities(LootCategory lootCategory, GiftBoxConfigDto giftBox)
        {
            var view = GetView<GiftBoxConfirmPopupView>();
            view.SetupCollectible(giftBox);

            // A null loot category still shows the collectible range and repositions, just without
            // loot rows.
            if (lootCategory != null)
            {
                List<LootCommodity> lootCommodities = lootCategory.LootCommodities;
                foreach (var lootCommodity in lootCommodities)
                {
                    // Keys that are neither plain commodities nor vanity frames are skipped, and
                    // so is a vanity frame the inventory service cannot find.
                    if (lootCommodity.CommodityKey.IsCommodityKeyCommodity())
                    {
                        view.SetupCommoditys(lootCommodity, lootCategory.RollCount);
                    }
                    else if (lootCommodity.CommodityKey.IsCommodityKeyVanityFrame())
                    {
                        var vanityframe = Singleton<InventoryService>.Instance.FindCommodity(lootCommodity.CommodityKey) as VanityFrame;
                        if (vanityframe != null)
                        {
                            view.SetupVanityFrame(vanityframe, vanityframe.Name, vanityframe.Description);
                        }
                    }
                }
            }

            view.Reposition();
        }

        private void CloseButtonClickedHandler(object sender, EventArgs eventArgs)
        {
            DismissView.SafeCall();
        }

        private void PurchaseButtonPressedHandler(object sender, GiftBoxPurchaseButtonPressedArgs eventArgs)
        {
            // Dismissal is requested before PurchasedGiftBox fires, so listeners start the
            // purchase with the popup already closing.
            DismissView.SafeCall();
            PurchasedGiftBox.InvokeIfNotNull(this, eventArgs);
        }
    }

    /// <summary>
    /// Carries the listing name of the box whose purchase button was pressed.
    /// </summary>
    public class GiftBoxPurchaseButtonPressedArgs : EventArgs
    {
        public GiftBoxPurchaseButtonPressedArgs(string boxSkuName)
        {
            BoxSkuName = boxSkuName;
        }

        public string BoxSkuName { get; private set; }
    }
}
