/*
 * Keeps the client's crafting state: the prize plans fetched from the server, the subset the
 * current inventory can pay for, and the prizes already redeemed. It also keeps disk-cached sets
 * of plan and recipe ids that drive "new" and "unseen" flags. Network calls are queued on
 * WheelNetworkService. Their callbacks replace the lists and raise crafting domain events, and
 * redeemability is recomputed after each plan fetch and whenever inventory events arrive.
 * Initialize must run once so the inventory handlers are registered. The plan and redeemed-prize
 * fetches do nothing until the achievement level reaches the crafting unlock level.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Constants;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Crafting;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Crafting
{
    /// <summary>
    /// Singleton that also listens for two inventory events; both handlers end in
    /// UpdateRedeemablePrizePlans once the feature is unlocked.
    /// </summary>
    public class CraftingService : Singleton<CraftingService>,
        IDomainEventHandler<EntireInventoryUpdatedEvent>,
        IDomainEventHandler<InventoryItemUpdatedEvent>
    {
        /// <summary>
        /// Replaced wholesale by each successful UpdateRedeemedPrizes; a null payload becomes an
        /// empty list.
        /// </summary>
        public List<PrizePlanPrizesDto> PrizePlanPrizes { get; private set; }
        /// <summary>
        /// Replaced, not mutated, on each successful plan fetch, so a list reference held elsewhere
        /// keeps the older contents.
        /// </summary>
        public List<PrizePlanDto> AvailablePrizePlans { get; private set; }
        /// <summary>
        /// Cleared and refilled in place by UpdateRedeemablePrizePlans, and always a subset of
        /// AvailablePrizePlans.
        /// </summary>
        public List<PrizePlanDto> RedeemablePrizePlans { get; private set; }

        /// <summary>
        /// Builds a fresh list on every read: the available plans whose id has not yet been stored
        /// in UnlockedPrizePlans.
        /// </summary>
        public List<PrizePlanDto> NewlyUnlockedPrizePlans
        {
            get
            {
                return AvailablePrizePlans.FindAll(prizePlan => !UnlockedPrizePlans.Contains(prizePlan.Id));
            }
        }

        /// <summary>
        /// Same pattern as above, checked against ShownPrizePlans; each read allocates a new list.
        /// </summary>
        public List<PrizePlanDto> UnseenPrizePlans
        {
            get
            {
                return AvailablePrizePlans.FindAll(prizePlan => !ShownPrizePlans.Contains(prizePlan.Id));
            }
        }

        public List<PrizePlanDto> UnseenRedeemablePrizePlans
        {
            get
            {
                // filter out the prize plans that are also unseen. whichever is shown first, we should not show the other one
                List<PrizePlanDto> unseenPrizePlans= UnseenPrizePlans;
                // UnseenPrizePlans is read once into a local so it is not rebuilt for every plan
                // in the filter. The result excludes recipes already marked as shown.
                return RedeemablePrizePlans.FindAll(prizePlan => !ShownRedeemablePrizePlansRecipes.Contains(prizePlan.Recipe.Id) && !unseenPrizePlans.Contains(prizePlan));
            }
        }

        public bool FeatureUnlocked
        {
            get
            {
                // Inclusive comparison: with an unlock level of 10, a player at level 10 already
                // has crafting.
                return Singleton<AchievementService>.Instance.AchievementData.Level >= GameConfigurations.Crafting.UnlockLevel;
            }
        }

        /// <summary>
        /// These three sets are loaded from disk in the constructor, changed in place, and written
        /// back with DiskBasedCache.Set after each change.
        /// </summary>
        private HashSet<string> ShownPrizePlans { get; set; }
        private HashSet<string> UnlockedPrizePlans { get; set; }
        private HashSet<string> ShownRedeemablePrizePlansRecipes { get; set; }

        /// <summary>
        /// The `true` argument makes any direct `new CraftingService()` a compile error.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public CraftingService()
        {
            PrizePlanPrizes = new List<PrizePlanPrizesDto>();
            AvailablePrizePlans = new List<PrizePlanDto>();
            RedeemablePrizePlans = new List<PrizePlanDto>();
            // GetOrCreate supplies the empty set from the factory when nothing is cached under the
            // key.
            UnlockedPrizePlans = DiskBasedCache.GetOrCreate(
                WheelCacheKeys.UnlockedPrizePlans,
                () => new HashSet<string>());
            ShownPrizePlans = DiskBasedCache.GetOrCreate(
                WheelCacheKeys.ShownPrizePlans,
                () => new HashSet<string>());
            ShownRedeemablePrizePlansRecipes = DiskBasedCache.GetOrCreate(
                WheelCacheKeys.ShownRedeemablePrizePlansRecipes,
                () => new HashSet<string>());
        }

        public void Initialize()
        {
            // Without this registration neither Handle method is called, and redeemability only
            // updates after plan fetches.
            DomainEvents.RegisterDomainEventHandler(this);
        }

        #region Data Update
        public void RefreshData(Action<Error> onComplete = null)
        {
            // Both fetches take their callbacks from the collector before SetReady is called, so
            // onComplete is tied to the two requests queued below.
            CallbackCollector collector = new CallbackCollector();
            UpdateAvailablePrizePlans(collector.AddNetworkCallback(error =>
            {
                // Per-request errors are only logged here; the outcome reaches the caller through
                // the collector's SetReady callback.
                if (error != null)
                {
                    WoFDebug.LogError("CraftingService: Error updating available prize plans: " + error, null);
                    return;
                }

                WoFDebug.Log("CraftingService: Available prize plans have been updated.", null);

            }), priority: NetworkRequestPriority.High);

            UpdateRedeemedPrizes(collector.AddNetworkCallback(error =>
            {
                if (error != null)
                {
                    WoFDebug.LogError("CraftingService: Error updating redeemed prizes: " + error, null);
                    return;
                }

                WoFDebug.Log("CraftingService: Redeemed prizes have been updated.", null);
            }), priority: NetworkRequestPriority.High);

            collector.SetReady(error => CoEx.SafeCall(onComplete, error));
        }

        public void UpdateAvailablePrizePlans(
            Action<Error> onComplete = null,
            WheelNetworkRequest dependsOnRequest = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // While locked, the method completes immediately with a null error, queues nothing and
            // leaves the existing lists unchanged.
            if (!FeatureUnlocked)
            {
                CoEx.SafeCall(onComplete, null);
                return;
            }

            WheelNetworkRequest request = WheelNetworkRequestFactory.GetAvailablePrizePlans(
                delegate(Response<List<PrizePlanDto>> response)
                {
                    // On failure the lists keep their previous contents. LogError runs either way
                    // and does nothing when the error is null.
                    if (response.IsSuccess)
                    {
                        UpdateAvailablePrizePlansFromResponseData(response.Data);
                    }
                    LogError(response.Error);
                    CoEx.SafeCall(onComplete, response.Error);
                }, 
                priority);
            // A null dependsOnRequest is assigned as-is.
            request.DependsOn = dependsOnRequest;

            WheelNetworkService.QueueNetworkRequest(request);
        }

        private void UpdateAvailablePrizePlansFromResponseData(List<PrizePlanDto> responseData)
        {
            // A null payload is normalised to an empty list, so the FindAll-based properties never
            // see null.
            List<PrizePlanDto> localAvailablePrizePlans = responseData ?? new List<PrizePlanDto>();
            AvailablePrizePlans = localAvailablePrizePlans;
            // Redeemable plans are recomputed before the event is raised, so handlers read lists
            // that match each other.
            UpdateRedeemablePrizePlans();
            DomainEvents.Raise(new CraftingPrizePlansUpdatedEvent());
        }

        /// <summary>
        /// Each plan is checked on its own against the full inventory, because quantities are not
        /// reserved between plans. With 3 of key A in stock, two plans each needing 2 A are both
        /// redeemable. A plan that can no longer be afforded loses its shown-recipe flag, so it
        /// counts as unseen when it becomes affordable again.
        /// </summary>
        private void UpdateRedeemablePrizePlans()
        {
            RedeemablePrizePlans.Clear();
            bool hasChanges = false;
            Dictionary<string, int> lettersByKey = new Dictionary<string, int>();
            foreach (PrizePlanDto prizePlan in AvailablePrizePlans)
            {
                bool redeemable = true;
                // A null ingredient list yields an empty dictionary, so a plan with no ingredients
                // is always redeemable. Recipe itself must not be null.
                foreach (KeyValuePair<string, int> ingredient in ConvertToStackedIngredients(prizePlan.Recipe.Ingredients == null ? null : prizePlan.Recipe.Ingredients.Adjustments))
                {
                    var commodityKey = ingredient.Key;
                    if (!lettersByKey.ContainsKey(commodityKey))
                    {
                        // Inventory quantity is fetched at most once per commodity key during this
                        // pass, and the cached value is shared across all plans.
                        lettersByKey.Add(commodityKey, InventoryService.Instance.GetInventoryItemQuantity(commodityKey));
                    }

                    // Example: the recipe needs 3 of key B and the inventory holds 2. Since 2 < 3,
                    // the plan is not redeemable and the remaining ingredients are skipped.
                    if (lettersByKey[commodityKey] < ingredient.Value)
                    {
                        redeemable = false;
                        break;
                    }
                }

                if (redeemable)
                {
                    RedeemablePrizePlans.Add(prizePlan);
                }
                else if (ShownRedeemablePrizePlansRecipes.Contains(prizePlan.Recipe.Id))
                {
                    ShownRedeemablePrizePlansRecipes.Remove(prizePlan.Recipe.Id);
                    hasChanges = true;
                }
            }

            // The shown-recipes set is written to disk only when an entry was actually removed.
            if (hasChanges)
            {
                DiskBasedCache.Set(WheelCacheKeys.ShownRedeemablePrizePlansRecipes, ShownRedeemablePrizePlansRecipes);
            }
        }

        /// <summary>
        /// Repeated keys are summed, so [A×1, B×2, A×1] becomes {A:2, B:2}. A null list gives an
        /// empty dictionary.
        /// </summary>
        private Dictionary<string, int> ConvertToStackedIngredients(List<LineItemAdjustmentDto> ingredients)
        {
            Dictionary<string, int> stackedIngredients = new Dictionary<string, int>();
            foreach (var ingredient in ingredients ?? new List<LineItemAdjustmentDto>())
            {
                var commodityKey = ingredient.CommodityKey;
                var quantity = ingredient.Quantity;
                if (stackedIngredients.ContainsKey(commodityKey))
                {
                    stackedIngredients[commodityKey] += quantity;
                }
                else
                {
                    stackedIngredients.Add(commodityKey, quantity);    
                }
            }
            return stackedIngredients;
        }

        /// <summary>
        /// Marks every currently available plan as unlocked and persists the set. The early return
        /// avoids a disk write when nothing is new.
        /// </summary>
        public void ResetUnlockedPrizePlans()
        {
            if (NewlyUnlockedPrizePlans.IsNullOrEmpty())
            {
                return;
            }
            // NewlyUnlockedPrizePlans is rebuilt here, a second time after the check above.
            foreach (var prizePlan in NewlyUnlockedPrizePlans)
            {
                UnlockedPrizePlans.Add(prizePlan.Id);
            }

            DiskBasedCache.Set(WheelCacheKeys.UnlockedPrizePlans, UnlockedPrizePlans);
        }

        /// <summary>
        /// Marks all available plans as seen and persists the set, with the same early return as
        /// above.
        /// </summary>
        public void ResetUnseenPrizePlans()
        {
            if (UnseenPrizePlans.IsNullOrEmpty())
            {
                return;
            }

            foreach (var prizePlan in UnseenPrizePlans)
            {
                ShownPrizePlans.Add(prizePlan.Id);
            }

            DiskBasedCache.Set(WheelCacheKeys.ShownPrizePlans, ShownPrizePlans);
        }

        /// <summary>
        /// Stores recipe ids rather than plan ids, because UnseenRedeemablePrizePlans filters on
        /// Recipe.Id.
        /// </summary>
        public void ResetUnseenRedeemablePrizePlansRecipes()
        {
            if (UnseenRedeemablePrizePlans.IsNullOrEmpty())
            {
                return;
            }
            
            foreach (var prizePlan in UnseenRedeemablePrizePlans)
            {
                ShownRedeemablePrizePlansRecipes.Add(prizePlan.Recipe.Id);
            }

            DiskBasedCache.Set(WheelCacheKeys.ShownRedeemablePrizePlansRecipes, ShownRedeemablePrizePlansRecipes);
        }

        public void UpdateRedeemedPrizes(
            Action<Error> onComplete = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            if (!FeatureUnlocked)
            {
                CoEx.SafeCall(onComplete, null);
                return;
            }

            WheelNetworkRequest request = WheelNetworkRequestFactory.GetRedeemedPrizes(
                response =>
                {
                    if (response.IsSuccess)
                    {
                        // A null payload becomes an empty list. The event is raised only on
                        // success.
                        PrizePlanPrizes = response.Data ?? new List<PrizePlanPrizesDto>();
                        DomainEvents.Raise(new CraftingPrizePlanPrizesUpdatedEvent());
                    }

                    LogError(response.Error);
                    CoEx.SafeCall(onComplete, response.Error);
                }, 
                priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void UpdatePrizePlansAndBuffs(Action<Error> onComplete = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            CallbackCollector collector = new CallbackCollector();

            // Both plan fetches always run at High priority. The priority argument applies
            // only to the buff inventory request.
            UpdateAvailablePrizePlans(collector.AddNetworkCallback(null), null, NetworkRequestPriority.High);

            UpdateRedeemedPrizes(collector.AddNetworkCallback(null), NetworkRequestPriority.High);

            // Buff inventory is fetched through the same collector, so onComplete is tied to all
            // three requests.
            BuffInventoryService.Instance.UpdateBuffInventory(collector.AddNetworkCallback(null), priority);

            collector.SetReady((error) => CoEx.SafeCall(onComplete, error));
        }
        #endregion
        public void RedeemRecipe(
            string prizePlanId,
            string recipeId,
            Action<Error> onComplete = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Invalid ids trigger a debug assertion and complete with ParameterValidationFailed;
            // no request is queued.
            if (prizePlanId.NullOrEmpty() || recipeId.NullOrEmpty())
            {
                WoFDebug.Assert(false, "Cannot redeem recipe. Prize Plan Id or Recipe Id is empty.");
                CoEx.SafeCall(onComplete, TorneVik.Common.Errors.General.ParameterValidationFailed);
                return;
            }

            WheelNetworkRequest request = WheelNetworkRequestFactory.RedeemRecipe(
                prizePlanId,
                recipeId,
                response =>
                {
                    // Analytics is keyed on a null error, separately from the IsSuccess check
                    // below. A plan missing from AvailablePrizePlans is not tracked.
                    if (response.Error == null)
                    {
                        TrackRecipeCrafted(prizePlanId);
                    }

                    if (response.IsSuccess && response.Data != null)
                    {
                        // The response's owned items are handed to InventoryService.
                        InventoryService.Instance.UpdateInventory(response.Data.Inventory.OwnedItems);
                    }

                    LogError(response.Error);
                    CoEx.SafeCall(onComplete, response.Error);
                }, 
                priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public bool IsPrizePlanRedeemable(string id)
        {
            // Linear search by id. It returns false before the first successful plan fetch,
            // because the list starts empty.
            return (RedeemablePrizePlans.Find(item => item.Id == id) != null);
        }

        /// <summary>
        /// Returns only the adjustments whose commodity resolves to an Ingredient. Others are
        /// dropped, and repeated keys appear once per adjustment rather than being stacked.
        /// </summary>
        public List<Ingredient> GetRecipeIngredients(PrizePlanDto prizePlan)
        {
            List<Ingredient> recipeIngredients = new List<Ingredient>();

            if (prizePlan.Recipe.Ingredients == null ||
                prizePlan.Recipe.Ingredients.Adjustments.IsNullOrEmpty())
            {
                return recipeIngredients;
            }

            foreach (var adjustment in prizePlan.Recipe.Ingredients.Adjustments)
            {
                var ingredient = InventoryService.Instance.FindCommodity(adjustment.CommodityKey) as Ingredient;
                if (ingredient != null)
                {
                    recipeIngredients.Add(ingredient);
                }
            }

            return recipeIngredients;
        }

        /// <summary>
        /// Returns the queued request, so a caller can keep it, for example to pass as
        /// dependsOnRequest to UpdateAvailablePrizePlans.
        /// </summary>
        public WheelNetworkRequest GetTutorialIngredients(
            Action<InventoryTransactionResponse, Error> onComplete = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            WheelNetworkRequest request = WheelNetworkRequestFactory.GetTutorialIngredients(
                delegate (Response<InventoryTransactionResponse> response)
                {
                    // A null response completes with both arguments null.
                    if (response == null)
                    {
                        CoEx.SafeCall(onComplete, null, null);
                        return;
                    }

                    // FtueRecipeAlreadyRedeemed is not logged, but it is still passed to
                    // onComplete for the caller to handle.
                    if (response.Error != null &&
                        response.Error.ErrorCode != MeldeVex.Common.Constants.Errors.Crafting.FtueRecipeAlreadyRedeemed.ErrorCode)
                    {
                        LogError(response.Error);
                    }

                    CoEx.SafeCall(onComplete, response.Data, response.Error);
                },
                NetworkRequestPriority.High);

            WheelNetworkService.QueueNetworkRequest(request);

            return request;
        }

        /// <summary>
        /// Returns the queued request. A null response completes with (null, null); any other
        /// response passes its data and error through.
        /// </summary>
        public WheelNetworkRequest GetTutorialPrizePlan(
            Action<PrizePlanDto, Error> onComplete = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            WheelNetworkRequest request = WheelNetworkRequestFactory.GetTutorialPrizePlan(
                delegate (Response<PrizePlanDto> response)
                {
                    if (response == null)
                    {
                        CoEx.SafeCall(onComplete, null, null);
                        return;
                    }

                    LogError(response.Error);
                    CoEx.SafeCall(onComplete, response.Data, response.Error);
                },
                NetworkRequestPriority.High);

            WheelNetworkService.QueueNetworkRequest(request);

            return request;
        }

        private void TrackRecipeCrafted(string prizePlanId)
        {
            // Finds the plan in the currently cached available list to get the recipe for
            // analytics.
            var prizePlan = AvailablePrizePlans.Find(plan => plan.Id.Equals(prizePlanId));
            if (prizePlan != null)
            {
                Singleton<AnalyticsService>.Instance.TrackRecipeCrafted(prizePlan.Recipe);
            }
        }

        /// <summary>
        /// No-op for a null error, so callers can pass response.Error unconditionally.
        /// </summary>
        private void LogError(Error error)
        {
            if (error != null)
            {
                WoFDebug.LogError(error.Message + " " + error.StackTrace, null);
            }
        }

        /// <summary>
        /// A whole-inventory update can change any ingredient count, so every plan is re-evaluated.
        /// </summary>
        public void Handle(EntireInventoryUpdatedEvent evt)
        {
            if (FeatureUnlocked)
            {
                UpdateRedeemablePrizePlans();
            }
        }

        public void Handle(InventoryItemUpdatedEvent evt)
        {
            // Item events flagged as part of a whole-inventory update are skipped here, so only
            // single-item changes reach the check below.
            if (evt.EntireInventoryUpdated)
            {
                return;
            }

            // Only letter commodity keys trigger a recompute; changes to other items leave
            // RedeemablePrizePlans as it is.
            if (FeatureUnlocked && evt.CommodityKey.IsCommodityKeyLetter())
            {
                UpdateRedeemablePrizePlans();
            }
        }
    }
}
