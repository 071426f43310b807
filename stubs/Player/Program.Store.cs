// Stand-in for the Unity player: what the game's code needs of the store's prefabs, whose content no file holds.
using System.Collections.Generic;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Program
    {
        /// <summary>
        /// The store's shell holds a tab button for each store tab, in the order of the tab categories (the diamonds
        /// store, then the gachas), each with its label and a badge whose label sits on the badge's own object.
        /// </summary>
        private static void DescribeStore()
        {
            var store = Resources.Load<GameObject>("Views/StoreContainerView").GetComponent<StoreContainerView>();
            var tabs = new List<UIButton>();
            var badges = new List<UILabel>();
            foreach (var name in new[] { "DIAMONDS", "GACHAS" })
            {
                var tab = new GameObject("Tab " + name, typeof(UIButton), typeof(BoxCollider));
                tab.transform.SetParent(store.transform, false);
                new GameObject("Label", typeof(UILabel)).transform.SetParent(tab.transform, false);
                tab.GetComponentInChildren<UILabel>().text = name;
                var badge = new GameObject("Badge");
                badge.transform.SetParent(tab.transform, false);
                var badgeLabel = new GameObject("BadgeLabel", typeof(UILabel));
                badgeLabel.transform.SetParent(badge.transform, false);
                tabs.Add(tab.GetComponent<UIButton>());
                badges.Add(badgeLabel.GetComponent<UILabel>());
            }
            typeof(StoreContainerView).GetField("_tabs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(store, tabs);
            typeof(StoreContainerView).GetField("_tabBadgeLabels", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(store, badges);

            // A store item's price labels (in money or a commodity, at its price or on sale) sit on its buy button.
            var item = Resources.Load<GameObject>("Views/StoreItemView").GetComponent<StoreItemView>();
            var buy = ((Component)Field(item, "_buyButton")).transform;
            foreach (var price in new[] { "_currencyPriceLabel", "_saleCurrencyPriceLabel", "_commodityPriceLabel", "_saleCommodityPriceLabel" })
                ((Component)Field(item, price)).transform.SetParent(buy, false);

            // The out-of-tickets popup offers one price, the refill's, on its refill button, with its price label there.
            var outOfTickets = Resources.Load<GameObject>("Views/OutOfTicketPopupView").GetComponent<MeldeVex.Client.Assets.Scripts.Components.Store.OutOfTicket.OutOfTicketPopupView>();
            var refill = (UIButton)Field(outOfTickets, "_refillButton");
            refill.gameObject.AddComponent<BoxCollider>();
            var display = typeof(MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase.ConfirmPurchasePopupView).GetNestedType("PriceOptionDisplay", BindingFlags.NonPublic);
            var option = System.Activator.CreateInstance(display, true);
            display.GetField("_priceButton", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(option, refill);
            foreach (var (field, type) in new[] { ("_priceIconSprite", typeof(UISprite)), ("_priceLabel", typeof(UILabel)), ("_rewardDescriptionLabel", typeof(UILabel)), ("_rewardNumberLabel", typeof(UILabel)) })
            {
                var part = new GameObject(field, type);
                part.transform.SetParent(refill.transform, false);
                display.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(option, part.GetComponent(type));
            }
            // Its watch-ads button (a rewarded ad for tickets) is a sprite, sized to its container, with its label on it.
            var watchAds = Resources.Load<GameObject>("Views/WatchAdsButtonView").GetComponent<MeldeVex.Client.Assets.Scripts.Components.Ads.WatchAdsButtonView>();
            var watch = (UIButton)Field(watchAds, "_watchAdsButton");
            watch.gameObject.AddComponent<UISprite>();
            ((Component)Field(watchAds, "_watchAdsButtonLabel")).transform.SetParent(watch.transform, false);
            var options = System.Array.CreateInstance(display, 1);
            options.SetValue(option, 0);
            outOfTickets.GetType().BaseType.GetField("_priceOptionDisplays", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(outOfTickets, options);

            // The store's marquee shows a starter pack on a page made from its starter pack banner, whose cell is the banner's.
            Engine.PrefabContents[typeof(StoreMarqueeView)] = view => typeof(StoreMarqueeView).GetField("_starterPackPrefab", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(view, Resources.Load<GameObject>("Views/StarterPackBannerCell").transform);
        }
    }
}
