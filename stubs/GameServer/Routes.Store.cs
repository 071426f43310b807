// Stand-in for the game's server: the store's routes. The store's listings come from StoreContent with the player's
// purchase counts (sent again only when the game's version of them is out of date); a listing priced in a commodity is
// bought from the inventory; one priced in real money needs a store receipt, which cannot be checked here, so nothing
// is paid for with money.
using System.Collections.Generic;
using System.Linq;
using Errors = TorneVik.Common.Errors;
using TorneVik.Common;
using TorneVik.Common.Subscriptions;

namespace GameServer
{
    internal sealed partial class Routes
    {
        private void StoreRoutes()
        {
            foreach (var setting in StoreContent.Configuration) Content.Configuration[setting.Key] = setting.Value;
            // The store's version names its content and the player's purchase counts. Asked with the version the player
            // already holds, the store sends nothing new: the game keeps its cached store and raises no store update.
            On("GET", "store", c =>
            {
                var version = Content.Version + "." + c.User.Purchases.Values.Sum();
                if (c.QueryValue("Version") == version) return new StoreResponseDto();
                return new StoreResponseDto
                {
                    Store = new StoreDto
                    {
                        StoreFronts = StoreContent.Fronts.ToDictionary(kv => kv.Key, kv => new StoreFrontMappingDto { StoreFront = new StoreFrontDto { Name = kv.Key, Listings = kv.Value } }),
                        Version = version
                    },
                    PurchaseCounts = new PurchaseCountsDto { UserStoreListingPurchaseCounts = new Dictionary<string, int>(c.User.Purchases) }
                };
            });
            On<PurchaseResponse>("POST", "store/purchase", c => { c.Read<PurchaseRequest>(); throw Fail(Errors.Purchases.CannotVerifyReceipt); });
            On<PurchaseResponse>("POST", "store/subscription/purchase", c => { c.Read<SubscriptionPurchaseRequest>(); throw Fail(Errors.Purchases.CannotVerifyReceipt); });
            // A listing bought with a commodity: its price debited and its credit given together, within its limit.
            On("POST", "store/internal/purchase", c =>
            {
                var listing = StoreContent.Find(c.QueryValue("storeListingName")) ?? throw Fail(Errors.Purchases.CannotFindSku);
                if (listing.Debit.Adjustments.Any(a => a.CommodityKey == StoreContent.Pennies)) throw Fail(Errors.Economy.ExternalTransactionRequiredForThisPurchase);
                c.User.Purchases.TryGetValue(listing.Name, out var bought);
                if (bought >= listing.PurchaseLimitPerCustomer) throw Fail(Errors.Economy.TransactionRejectedByPolicy);
                var debit = listing.Debit.Adjustments.Select(a => new LineItemAdjustmentDto { CommodityKey = a.CommodityKey, Quantity = -a.Quantity });
                var transaction = c.User.Adjust(debit.Concat(listing.Credit.Adjustments));
                c.User.Purchases[listing.Name] = bought + 1;
                return new PurchaseResponse { TransactionResponse = transaction, PurchasedStoreListing = listing };
            });
            On("GET", "subscriptions/manifest", c => new SubscriptionsManifest { Subscriptions = StoreContent.Subscriptions, Version = Content.Version });
            // Nothing is ever paid for with money, so no player holds a subscription.
            On("GET", "subscriptions/me", c => new List<UserSubscriptionDto>());
            On("GET", "subscriptions/{id}", c => StoreContent.Subscriptions.Values.FirstOrDefault(s => s.Id == c.Arg(0)) ?? throw NotFound("Subscription " + c.Arg(0)));
        }

        public const string ExperimentsPrefix = "leanplum/";

        /// <summary>Answers a call to the experiment service's host (the Leanplum stand-in's): its variables, as JSON.</summary>
        public PlatformReply Experiments(string verb, string path, Dictionary<string, string> query)
        {
            if (verb != "GET" || path != "vars") return PlatformFailure(404, "Not Found", "unknown route");
            return new PlatformReply
            {
                Body = System.Text.Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(StoreContent.Variables)),
                ContentType = "application/json",
                Note = "variables for user " + (query.TryGetValue("userId", out var user) ? user : "")
            };
        }
    }
}
