/*
 * Offers a one-time offer as a world tour menu prompt. GetPromptsReady preloads the offer's popup
 * image into a cache keyed by offer name, then ShowPrompt builds a main offer popup plus a hidden
 * cancellation popup that replaces it when the player declines. From either popup, buying plays a
 * sound and then requests the purchase, and only a successful purchase removes both popups and
 * continues. Declining the cancellation popup also removes both and continues. Continuing records
 * the offer as shown and reports the prompt result.
 */
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.OTO;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Services.OTO;
using MeldeVex.Client.Assets.Scripts.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebSocketSharp;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public class OTOManager : TorneVik.Common.Singleton<OTOManager>, Components.WorldTourMenu.NewMenu.IWorldTourMenuPromptProvider
    {
        #region Properties
 
        private OTOPopupViewController PopupVC { get; set; }

        private OTOPopupViewController CancellationPopupVC { get; set; }

        /// <summary>
        /// Popup images cached by offer name; the property below creates the dictionary on first
        /// use.
        /// </summary>
        private Dictionary<string, Texture2D> _loadedPopupTextures;
        private Dictionary<string, Texture2D> LoadedPopupTextures
        {
            get { return _loadedPopupTextures ?? (_loadedPopupTextures = new Dictionary<string, Texture2D>()); }
        }

        private MeldeVex.Client.Assets.Scripts.Models.Store.OneTimeOfferStoreListing OneTimeOfferToShow
        {
            get
            {
                // The box offer wins when both are available; null means there is no prompt to
                // show.
                if (OTOService.Instance.IsBoxOneTimeOfferAvailable) return OTOService.Instance.BoxOneTimeOffer;
                if (OTOService.Instance.IsHintsOneTimeOfferAvailable) return OTOService.Instance.HintsOneTimeOffer;
                return null;
            }
        }

        #endregion //Properties

        #region IWorldTourMenuPromptProvider
        public MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu.WorldTourMenuPromptProviderPriority Priority { get { return Components.WorldTourMenu.NewMenu.WorldTourMenuPromptProviderPriority.Major; } }

        #endregion //IWorldTourMenuPromptProvider

        #region One Time Offer Popup

        private void ShowOneTimeOfferPopup(MeldeVex.Client.Assets.Scripts.Models.Store.OneTimeOfferStoreListing oto, Action onComplete)
        {

            // The decline callback refers to CancellationPopupVC, which is assigned further down;
            // this works because that callback only runs after this method has returned.
            PopupVC = ViewManagement.ViewControllerExtensions.InstantiateUiViewController<OTOPopupViewController>();
            ViewManagement.ViewManager.Instance.AddViewController(PopupVC);

            // The texture is null when it was never loaded or its download failed, and the popup
            // is initialised with that null.
            var popupTexture = LoadedPopupTextures.ContainsKey(oto.Name) ? LoadedPopupTextures[oto.Name] : null;
            PopupVC.Init(oto, popupTexture, false, () =>
            {
                InitPurchase(oto, onComplete);
            },
            () =>
            {
                // A first decline swaps the main popup for the cancellation popup; only declining
                // that one (below) ends the prompt without a purchase.
                CancellationPopupVC.SetViewIsVisible(true);
                PopupVC.SetViewIsVisible(false);
            });

            CancellationPopupVC = ViewManagement.ViewControllerExtensions.InstantiateUiViewController<OTOPopupViewController>("OTOCancelPopupView");
            ViewManagement.ViewManager.Instance.AddViewController(CancellationPopupVC);

            CancellationPopupVC.Init(oto, popupTexture, true, () =>
            {
                InitPurchase(oto, onComplete);
            },
            () =>
            {
                CleanUpPopups();

                onComplete.SafeCall();
            });

            // The cancellation popup starts hidden so only the main offer popup is visible at
            // first.
            CancellationPopupVC.SetViewIsVisible(false, false);
        }

        private void LoadPopupTexture(MeldeVex.Client.Assets.Scripts.Models.Store.OneTimeOfferStoreListing oto, Action<Texture2D> onComplete)
        {
            // A cached texture is handed back at once with no new download.
            if (LoadedPopupTextures.ContainsKey(oto.Name))
            {
                onComplete.SafeCall<Texture2D>(LoadedPopupTextures[oto.Name]);

                return;
            }

            var textureUrl = oto.PopupImageUrl;
            // A missing URL still calls back, with null, so a caller waiting on the load is not
            // left hanging.
            if (textureUrl.IsNullOrEmpty())
            {
                WoFDebug.LogError("Game configurations doesn't contain url for download OTO popup image");
                onComplete.SafeCall<Texture2D>(null);
                return;
            }

            // The downloaded texture is stored under the offer name before the callback, so
            // ShowPrompt later finds it in the cache.
            CoEx.Instance.StartCoroutine(ImageService.GetImageFromUrl(textureUrl, texture =>
            {
                LoadedPopupTextures[oto.Name] = texture;

                onComplete.SafeCall<Texture2D>(texture);
            }));
        }

        private void InitPurchase(MeldeVex.Client.Assets.Scripts.Models.Store.OneTimeOfferStoreListing oto, Action onComplete)
        {
            // The indicator covers the button sound and is hidden when the sound's callback fires,
            // just before the purchase request is sent.
            Services.UI.UIService.Instance.ShowActivityIndicator("Purchasing");

            Action<AudioReference> onSoundPlayed = (AudioReference audioRef) =>
            {
                Services.UI.UIService.Instance.HideActivityIndicator();

                OTOService.Instance.PurchaseOneTimeOffer(oto, error =>
                {
                    // On a purchase error the popups stay open and onComplete is not called,
                    // leaving the player on the offer.
                    if (error != null) return;

                    CleanUpPopups();

                    onComplete.SafeCall();
                });
            };
            AudioManager.Instance.PlaySound(AudioClipName.Effects.IapBuyButton, false, 1F, onSoundPlayed);
        }
    
        #endregion //One Time Offer Popup

        #region Helper Methods

        public void ShowOTORewardMoment(MeldeVex.Client.Assets.Scripts.Models.Store.StoreListingSku storeListingSku, Action onComplete = null)
        {
            var otoRewardViewController = ViewManagement.ViewControllerExtensions.InstantiateUiViewController<Components.RewardMoments.PackPurchaseRewardViewController>(OTOConstants.RewardMoment.RewardMomentViewName);
            // Each credited item of the SKU becomes one Prize with that item's commodity key and
            // quantity.
            var prizes = storeListingSku.CreditedItems.Select(item => new MeldeVex.Common.Models.Game.Prize(item.CommodityKey, item.Quantity)).ToList();

            otoRewardViewController.Init(prizes, () =>
            {
                // Closing the reward view removes it first and passes onComplete on to that
                // removal.
                ViewManagement.ViewManager.Instance.RemoveViewController(otoRewardViewController, onComplete);
            });
            ViewManagement.ViewManager.Instance.AddViewController(otoRewardViewController);
        }

        private void CleanUpPopups()
        {
            // The null checks and resets let cleanup run more than once and give the next popup a
            // fresh start.
            if (PopupVC != null)
            {
                ViewManagement.ViewManager.Instance.RemoveViewController(PopupVC);
                PopupVC = null;
            }

            if (CancellationPopupVC != null)
            {
                ViewManagement.ViewManager.Instance.RemoveViewController(CancellationPopupVC);
                CancellationPopupVC = null;
            }
        }

        #endregion //Helper Methods

        #region WorldTourMenu.NewMenu.IWorldTourMenuPromptProvider

        public void GetPromptsReady(Action onComplete)
        {
            var oto = OneTimeOfferToShow;
            if (oto == null)
            {
                onComplete.SafeCall();
                return;
            }

            // An already cached image means nothing needs loading; otherwise readiness waits for
            // the download, whose texture is ignored here because it is already cached.
            if (LoadedPopupTextures.ContainsKey(oto.Name))
            {
                onComplete.SafeCall();

                return;
            }

            LoadPopupTexture(oto, texture =>
            {
                onComplete.SafeCall();
            });
        }

        public void ShowPrompt(Action<Components.WorldTourMenu.NewMenu.WorldTourMenuPromptProviderResults> onComplete)
        {
            var oto = OneTimeOfferToShow;
            if (oto == null)
            {
                // With no offer, the result's first flag is false, unlike the true reported after
                // an offer has been shown.
                onComplete.SafeCall(new Components.WorldTourMenu.NewMenu.WorldTourMenuPromptProviderResults(false, true, false));
                return;
            }

            ShowOneTimeOfferPopup(oto, () =>
            {
                // The offer is saved as shown only after the popups close, through either a
                // successful purchase or a second decline.
                OTOService.Instance.SaveShownOneTimeOffer(oto);

                onComplete.SafeCall(new Components.WorldTourMenu.NewMenu.WorldTourMenuPromptProviderResults(true, true, false));
            });
        }

        #endregion //WorldTourMenu.NewMenu.IWorldTourMenuPromptProvider
    }
}
