/*
 * Groups the data behind one subscription banner: the store listing, the subscription, and the
 * user's subscription record. It can also point to a second description of the full subscription.
 */
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Models.Common;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;
using TorneVik.Common.Subscriptions;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public class SubscriptionBannerDescription
    {

        public SubscriptionStoreListing SubscriptionStoreListing { get; set; }
        public Subscription Subscription { get; set; }
        public UserSubscriptionDto UserSubscription { get; set; }
        public SubscriptionBannerDescription FullSubscriptionDescription { get; set; }
    }
}
