/*
 * Fills and runs the post-purchase subscription popup. Init stores the dismiss callback and defers
 * all view setup until the view is loaded. The setup fills the labels and starts async loads for
 * the subscription icon and the first granted vanity frame. It also picks the button and reward
 * texts from the grants. The action and back buttons reach BackButtonPressedHandler, which only
 * runs the stored callback; ViewDidAppear attaches that handler and ViewWillDisappear removes it.
 */
using System;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Common;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using TorneVik;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    public class SubscriptionAfterPurchasePopupViewController : ViewController
    {
        #region Setter / Getter Properties

        private Action OnDismiss { get; set; }

        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        #endregion

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(PlayerHeader.HeaderConfig.Hidden(), false);
        }

        public void Init(Subscription subscription, Action onDismiss)
        {
            OnDismiss = onDismiss;

            ExecuteWhenLoaded(() =>
            {
                var view = GetView<SubscriptionAfterPurchasePopupView>();
                view.Init();

                // Trial subscriptions get the trial title and an empty description; all others get
                // the subscriber title and the configured description text.
                view.Title = subscription.IsTrial ? "YOUR TRIAL IS STARTING NOW!" : "YOU'RE NOW A\nVIP SUBSCRIBER!";
                view.Description = subscription.IsTrial ? string.Empty : MenuUISettings.SubscriptionUI.SubscriptionAfterPurchaseDescriptionText;
                

                if (!subscription.ImageUrl.IsNullOrEmpty())
                {
                    // The image arrives later, so the callback returns early if the controller or
                    // its view has been destroyed in the meantime.
                    StartCoroutine(ImageService.GetImageFromUrl(subscription.ImageUrl, (texture) =>
                    {
                        if (this.IsInvalidOrDestroyed())
                        {
                            return;
                        }

                        var uiView = GetView<SubscriptionAfterPurchasePopupView>();

                        if (uiView.IsInvalidOrDestroyed())
                        {
                            return;
                        }

                        uiView.SubscriptionIcon = texture;
                    }));
                }

                // Cleared first, so the frame stays hidden unless a frame texture loads later.
                view.VanityFrameTexture = null;
                
                // Only the first grant whose key marks a vanity frame and whose commodity resolves
                // to a VanityFrame is loaded, and break ends the search there. A frame key that
                // resolves to another type is skipped and the search goes on.
                foreach(var item in subscription.Grants)
                {
                    if (item.CommodityKey.IsCommodityKeyVanityFrame())
                    {
                        var commodity = Singleton<InventoryService>.Instance.FindCommodity(item.CommodityKey);

                        if (commodity is VanityFrame)
                        {
                            // The texture callback ignores a null asset, and it also ignores the
                            // result if the controller or its view has been destroyed.
                            Singleton<VanityAssetHelper>.Instance.GetTexture((VanityFrame)commodity, (asset, model) =>
                            {
                                if (asset == null || this.IsInvalidOrDestroyed() || this.View.IsInvalidOrDestroyed())
                                {
                                    return;
                                }

                                var uiView = GetView<SubscriptionAfterPurchasePopupView>();

                                uiView.VanityFrameTexture = asset;
                            });

                            break;
                        }
                    }
                }

                var nonFrameGrants = new System.Collections.Generic.List<TorneVik.Common.Subscriptions.SubscriptionGrantDto>(subscription.Grants);
                // nonFrameGrants keeps only the non-frame grants. The flag is true when at least one frame
                // grant was removed, so it means a frame was granted.
                var hasFrameGrant = nonFrameGrants.RemoveAll(item => item.CommodityKey.IsCommodityKeyVanityFrame()) > 0;

                view.Prizes = subscription.Grants;
                // The label is chosen by the number of non-frame grants, so a frame grant never
                // affects it. For example, two currency grants plus one frame give a count of 2.
                view.ActionButtonLabelText = "COLLECT REWARD".Pluralize(nonFrameGrants.Count, "COLLECT REWARDS");

                // Text from the subscription is used whenever it is non-null, even if it is empty.
                // Otherwise, the frame message appears only when a frame grant was removed above.
                view.OneTimeRewardDescription = subscription.OneTimeRewardsDescription ?? (hasFrameGrant ? "PLUS YOU'VE EARNED AN EXCLUSIVE FRAME!" : string.Empty);
            });
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(1050);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SubscriptionAfterPurchasePopupView>();
            view.BackButtonPressed += BackButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SubscriptionAfterPurchasePopupView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
        }

        #region Helpers

        private void BackButtonPressedHandler(object sender, EventArgs e)
        {
            OnDismiss.SafeCall();
        }

        #endregion
    }
}
