/*
 * Shows a crafting gacha the player owns but cannot buy here, reusing the store item view.
 * ViewDidLoad fills it from the gacha model and sets the owned-count badge. The open button asks
 * the gacha service to open one and plays the opening animation. Between ViewDidAppear and
 * ViewWillDisappear, owned-count events refresh the badge, and LastItemOpened is raised whenever
 * the count reads zero.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.UI;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    using CraftingGacha = MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha;

    public class CraftingGachaNonPurchasableItemViewController :
        ViewController,
        IDomainEventHandler<OwnedCraftingGachasCountUpdatedEvent>
    {
        /// <summary>
        /// Raised on every badge update that reads a count of zero, including the first one in
        /// ViewDidLoad, so it can fire more than once.
        /// </summary>
        public event EventHandler LastItemOpened;

        /// <summary>
        /// Set by Init and read for the key, name, description and icon; Init must run before the
        /// view loads.
        /// </summary>
        private CraftingGacha Gacha { get; set; }

        public void Init(CraftingGacha gachaItem)
        {
            Gacha = gachaItem;
        }

        #region View events

        protected override void ViewDidLoad()
        {
            var view = GetView<CraftingGachaItemView>();
            view.Title = Gacha.Name;
            view.Info = Gacha.Description;
            // Only the primary buy button is shown; no footer text.
            view.SetupButtons(enableOpenButton: false, primaryBuyButtonActive: true, secondaryBuyButtonActive: false);
            view.FooterText = null;

            CraftingGachaAssetHelper.GetGachaClosedIconHigh(Gacha, (asset) =>
            {
                // The icon loads through a callback, so writes are skipped if the view was
                // destroyed first.
                if (view.IsInvalidOrDestroyed()) return;
                view.IconTexture = asset;
            });
            UpdateBadge();

        }

        protected override void ViewDidAppear()
        {
            DomainEvents.RegisterDomainEventHandler(this);

            var view = GetView<CraftingGachaItemView>();
            view.CraftingGachaOpenButtonPressed += OpenButtonHandler;
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler(this);

            var view = GetView<CraftingGachaItemView>();
            view.CraftingGachaOpenButtonPressed -= OpenButtonHandler;
        }

        #endregion

        private void UpdateBadge()
        {
            var quantity = Singleton<CraftingGachaService>.Instance.GetPlayerCraftingGachaCountByCommodityKey(Gacha.Key);

            var view = GetView<CraftingGachaItemView>();
            view.GachasToOpenCountBadge = quantity;
            // A zero count tells the owner that no more of this gacha remain to open.
            if (quantity == 0)
                LastItemOpened.InvokeIfNotNull(this);
        }

        private void OpenButtonHandler()
        {
            Singleton<UIService>.Instance.ShowActivityIndicator("Opening", true);
            // Opens one gacha by its key; the activity indicator is hidden in the callback whether
            // or not an error came back.
            Singleton<CraftingGachaService>.Instance.OpenGacha(Gacha.Key, (error, adjustment) =>
            {
                Singleton<UIService>.Instance.HideActivityIndicator();
                if (error == null)
                {
                    // Passes null as the finish callback, so this tile does nothing when the
                    // animation ends.
                    Singleton<CraftingGachaManager>.Instance.PlayGachaPackOpeningAnimation(Gacha, adjustment.ConvertElementToList(), null);
                }
            });
        }

        #region IDomainEventHandler

        public void Handle(OwnedCraftingGachasCountUpdatedEvent evt)
        {
            UpdateBadge();
        }

        #endregion
    }
}
