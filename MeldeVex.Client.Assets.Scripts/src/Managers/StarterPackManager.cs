/*
 * Offers the starter pack as a popup on the World Tour menu, acting as one of that menu's prompt
 * providers. GetPromptsReady preloads the banner texture, which is cached by pack name, and
 * ShowPrompt later shows the popup with an end time derived from the pack's Duration. The popup's
 * buy action plays a sound and then starts the purchase, closing the popup only on success; the
 * close action records analytics and closes it. After either path completes, the pack's StartTime
 * is set and a StarterPackPopUpDismissedEvent is raised. StarterPackPopupVC holds the single open
 * popup and blocks a second one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebSocketSharp;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Components.StarterPack;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Services.StarterPack;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Constants;
using Errors = MeldeVex.Common.Constants.Errors;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using TorneVik.Common.Subscriptions;
using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Managers
{

    /// <summary>
    /// Raised through DomainEvents after a popup opened by ShowPrompt has finished, once the pack's
    /// StartTime has been written.
    /// </summary>
    public class StarterPackPopUpDismissedEvent : IDomainEvent
    {
    }


    public class StarterPackManager : Singleton<StarterPackManager>, IWorldTourMenuPromptProvider
    {

        /// <summary>
        /// Null when no popup is open; while it is set, ShowStarterPackPopup logs and refuses to
        /// open another.
        /// </summary>
        private StarterPackPopupViewController StarterPackPopupVC { get; set; }

        private Dictionary<string, Texture2D> _loadedPopupTextures;
        /// <summary>
        /// Created lazily on first access and keyed by pack Name; nothing in this class removes
        /// entries.
        /// </summary>
        private Dictionary<string, Texture2D> LoadedPopupTextures { get { return _loadedPopupTextures ?? (_loadedPopupTextures = new Dictionary<string, Texture2D>()); } }
        public WorldTourMenuPromptProviderPriority Priority { get { return WorldTourMenuPromptProviderPriority.Major; } }

        public void GetPromptsReady(Action onComplete)
        {
            var starterPack = Singleton<StarterPackService>.Instance.StarterPackForPopup;
            // Preloads only when there is a pack to offer and the World Tour menu is active.
            // onComplete runs in every case, including after a failed download.
            if(starterPack != null && GameManager.Instance.WorldTourMenuUiActive)
            {
                LoadBannerImage(starterPack, (texture) => onComplete.SafeCall());
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        public void ShowPrompt(Action<WorldTourMenuPromptProviderResults> onComplete)
        {
            var starterPack = Singleton<StarterPackService>.Instance.StarterPackForPopup;
            // With no pack, the results differ from the shown case only in the first flag.
            if(starterPack == null)
            {
                onComplete.SafeCall(new WorldTourMenuPromptProviderResults(false, true, false));
                return;
            }
            // Both the displayed end time and the stored StartTime use this one timestamp; for
            // example, 10:00 UTC with a Duration of 3 gives an end time of 10:00 UTC three days
            // later.
            var startTime = DateTime.UtcNow;
            DateTime? endTime = ComputeEndTimeForStarterPack(startTime, starterPack.Duration); 
            ShowStarterPackPopup(starterPack, endTime, () =>
                {
					// StartTime is written only after the popup finishes, but the value is the
					// moment the prompt was shown, not the moment it was dismissed.
					starterPack.StartTime = startTime;
					
					// The Start time has been updated on the StarterPackStoreListing, now raise the event
					TorneVik.Client.Services.DomainEvents.Raise(new StarterPackPopUpDismissedEvent());

                    onComplete.SafeCall(new WorldTourMenuPromptProviderResults(true, true, false));
                });
        }

        /// <summary>
        /// Returns null for a missing pack or name, the cached texture when present, and null with
        /// an error log when there is no popup URL. Otherwise it downloads in a coroutine and
        /// caches only a non-null result, so a failed download is tried again on the next call.
        /// </summary>
        private void LoadBannerImage(StarterPackStoreListing starterPack, Action<Texture2D> onComplete)
        {
            if (starterPack == null || starterPack.Name == null)
            {
                onComplete.SafeCall(null);
                return;
            }
            if (LoadedPopupTextures.ContainsKey(starterPack.Name))
            {
                var popupTexture = LoadedPopupTextures[starterPack.Name];
                onComplete.SafeCall(popupTexture);
                return;
            }

            var popupImageUrl = starterPack.PopupImageUrl;
            if (popupImageUrl.IsNullOrEmpty())
            {
                WoFDebug.LogError("Game configurations doesn't contain url for download StarterPack popup image");
                onComplete.SafeCall(null);
                return;
            }

            CoEx.Instance.StartCoroutine(
                ImageService.GetImageFromUrl(popupImageUrl,
                    (texture) =>
                    {
                        if (texture == null)
                        {
                            WoFDebug.LogCommonError(Errors.Pictures.PictureDownloadFailed);
                        }
                        else
                        {
                            LoadedPopupTextures[starterPack.Name] = texture;
                        }
                        onComplete.SafeCall(texture);
                    }));
        }

        /// <summary>
        /// Duration counts days, so 1.5 adds 36 hours; a null duration means no end time.
        /// </summary>
        private DateTime? ComputeEndTimeForStarterPack(DateTime startTime, double? duration)
        {
            return (duration != null) ? startTime.AddDays((double)duration) : (DateTime?)null;
        }

        public void ShowStarterPackPopup(StarterPackStoreListing starterPack, DateTime? endTime, Action onComplete = null)
        {
            // The indicator stays up until the banner resolves, even when it resolves to null; the
            // popup then opens with a null texture.
            UIService.Instance.ShowActivityIndicator("Loading", true);

            LoadBannerImage(starterPack, (texture) =>
                {
                    UIService.Instance.HideActivityIndicator();
                    // A second request is dropped after logging, and its onComplete is never
                    // called.
                    if (StarterPackPopupVC != null)
                    {
                        WoFDebug.LogException(
                            new InvalidOperationException(
                                "StarterPackManager: trying to show a Starter Pack popup but there already is one"));
                        return;
                    }
                    StarterPackPopupVC = ViewControllerExtensions.InstantiateUiViewController<StarterPackPopupViewController>();
                    ViewManager.Instance.AddViewController(StarterPackPopupVC);
                    // The first callback is the buy action and the second is the close action;
                    // both report to analytics with a flag saying which one was chosen.
                    StarterPackPopupVC.Init(texture, starterPack, endTime,
                        () =>
                        {
                            AnalyticsService.Instance.TrackStarterPackPopup(true, starterPack);
                            InitPurchaseFromPopup(starterPack, onComplete);
                        },
                        () =>
                        {
                            AnalyticsService.Instance.TrackStarterPackPopup(false, starterPack);
                            CloseStarterPackPopup(onComplete);
                        });
                });
        }

        private void InitPurchaseFromPopup(StarterPackStoreListing starterPack, Action onComplete)
        {
            // The purchase starts only in the buy sound's callback, and the indicator is hidden
            // before the purchase request.
            UIService.Instance.ShowActivityIndicator("Purchasing", true, false);
            AudioManager.Instance.PlaySound(AudioClipName.Effects.IapBuyButton, false, 1f,
                (audioRef) =>
                {
                    UIService.Instance.HideActivityIndicator();
                    StarterPackService.Instance.PurchaseStarterPack(starterPack, (error) =>
                    {
                        // On error the popup stays open and onComplete is not called.
                        if (error == null)
                        {
                            // The popup is closed without onComplete, which is then called
                            // directly, so it runs once.
                            CloseStarterPackPopup();
                            onComplete.SafeCall();
                        }
                    });
                });
        }

        public void ShowStarterPackRewardMoment(StoreListingSku storeListingSku, Action onComplete = null)
        {
            var starterPackRewardViewController = ViewControllerExtensions.InstantiateUiViewController<PackPurchaseRewardViewController>("StarterPackPurchaseRewardView");
            // Builds one Prize per credited item of the purchased SKU.
            var prizes = storeListingSku.CreditedItems.Select(item => new Prize(item.CommodityKey, item.Quantity)).ToList();
            // When the reward view finishes, it removes itself and passes onComplete on to that
            // removal.
            starterPackRewardViewController.Init(prizes, () =>
                {
                    ViewManager.Instance.RemoveViewController(starterPackRewardViewController, onComplete);
                });
            ViewManager.Instance.AddViewController(starterPackRewardViewController);
        }

        private void CloseStarterPackPopup(Action onComplete = null)
        {
            // With no popup open, nothing happens and onComplete is not called.
            if (StarterPackPopupVC != null)
            {
                ViewManager.Instance.RemoveViewController(StarterPackPopupVC);
                StarterPackPopupVC = null;
                onComplete.SafeCall();
            }
        }
    }
}
