/*
 * Shows one reward tier of a collectible collection as a page: the tier's reward, a title and a
 * description that depends on how many times the collection has been completed. Init stores the
 * collection and tier and works out the state and rewards at once, then builds the reward item,
 * description and title once the view has loaded. UpdateOnCollectionCompletion re-runs the same
 * calculation and refreshes only the description and tier markers. The completion count comes from
 * CollectionRewardsHelper, and the next location comes from the location and inventory managers.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Client.Assets.Scripts.Managers;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class CollectibleRewardsEntryViewController : ViewController
    {
        public CollectibleRewardsEntryViewController()
        {
        }

        #region properties

        /// <summary>
        /// Reward for this entry's own tier; null when the collection has none at this index, which
        /// stops all view setup in Init.
        /// </summary>
        private Reward Reward
        {
            get;
            set;
        }

        /// <summary>
        /// Reward of the tier below, shown in the description while this tier is still Future;
        /// always null for tier 0.
        /// </summary>
        private Reward PreviousReward
        {
            get;
            set;
        }

        public CollectibleRewardCompletionState State
        {
            get;
            private set;
        }

        public int Tier
        {
            get;
            private set;
        }

        private int CompletionsCount
        {
            get;
            set;
        }

        private CollectibleCollection CollectibleCollection
        {
            get;
            set;
        }

        public OrientationInfo RewardDisplayOrientation
        {
            get
            {
                var walletView = GetView<CollectibleRewardsEntryView>();
                return walletView != null ? walletView.RewardOrientation : null;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Call order matters: data is computed right away, but view work waits in
        /// ExecuteWhenLoaded because GetView needs the loaded view.
        /// </summary>
        public void Init(CollectibleCollection collectibleCollection, int tier)
        {
            CollectibleCollection = collectibleCollection;
            Tier = tier;
            UpdateCollectionData();

            ExecuteWhenLoaded(() =>
            {
                var view = GetView<CollectibleRewardsEntryView>();
                // With no reward for this tier, only the description is cleared, and
                // SetViewIsVisible(true) is never reached.
                if (Reward == null)
                {
                    view.Description = string.Empty;
                    return;
                }
                SetupRewardContainer();
                SetupRewardDescription();
                SetupRewardTitle();

                view.Init(State, tier, CompletionsCount);

                SetViewIsVisible(true);
            });
        }

        #endregion

        #region private methods

        /// <summary>
        /// A null collection leaves every computed property at its previous value.
        /// </summary>
        private void UpdateCollectionData()
        {
            if (CollectibleCollection == null)
            {
                return;
            }
            CompletionsCount = GetCompletionsCount();
            State = GetStateFromCompletionCount(Tier, CompletionsCount);
            // Passes null as the fallback for a tier index that has no reward.
            Reward = CollectibleCollection.Rewards.Get(Tier, null);
            PreviousReward = Tier > 0 ? CollectibleCollection.Rewards.Get(Tier - 1, null) : null;
        }

        private int GetCompletionsCount()
        {
            var locationKey = CollectibleCollection.LocationKey;
            return Singleton<CollectionRewardsHelper>.Instance.GetNumberCompletions(locationKey);
        }

        private Location GetLocation()
        {
            var locationKey = CollectibleCollection.LocationKey;
            return Singleton<LocationService>.Instance.GetLocation(locationKey);
        }

        /// <summary>
        /// Feeds both the passport reward item and the reward title; SetupRewardTitle allows a null
        /// result and uses an empty name for it.
        /// </summary>
        private Location GetNextLocation()
        {
            Location location = GetLocation();
            return Singleton<InventoryManager>.Instance.GetNextLocationForLocationOrNullIfLast(location).LocationOrNull();
        }

        /// <summary>
        /// Rebuilds neither the reward item nor the title, so only the state-driven text and tier
        /// markers follow a new completion.
        /// </summary>
        public void UpdateOnCollectionCompletion()
        {
            UpdateCollectionData();
            SetupRewardDescription();
            var view = GetView<CollectibleRewardsEntryView>();
            view.UpdateCollectionTiers(State, Tier, CompletionsCount);
        }

        /// <summary>
        /// Compares completions with the tier index. With 1 completion, tier 0 is Completed, tier 1
        /// is Current and tier 2 is Future.
        /// </summary>
        private CollectibleRewardCompletionState GetStateFromCompletionCount(int pageIndex, int completions)
        {
            if (completions > pageIndex)
            {
                return CollectibleRewardCompletionState.Completed;
            }
            if (completions == pageIndex)
            {
                return CollectibleRewardCompletionState.Current;
            }
            return CollectibleRewardCompletionState.Future;
        }

        /// <summary>
        /// Passport rewards show the next destination's passport rather than the commodity itself;
        /// every other commodity is handed to the view unchanged.
        /// </summary>
        private void SetupRewardContainer()
        {
            var view = GetView<CollectibleRewardsEntryView>();
            if (Reward.Commodity is Passport)
            {
                view.CreatePassportRewardItem(GetNextLocation());
            }
            else
            {
                view.CreateRewardItem(Reward.Commodity);
            }
        }

        private void SetupRewardDescription()
        {
            if (Reward == null)
            {
                return;
            }
            // A Future tier describes the reward that unlocks it, which lives on the previous
            // tier; without one there is nothing to say, so the description is left as is.
            if (State == CollectibleRewardCompletionState.Future && PreviousReward == null)
            {
                return;
            }
            // Example: tier 2 with 1 completion is Future, so the previous tier's reward text
            // fills "Earn your {0} to unlock this collection."
            string rewardRichText = State == CollectibleRewardCompletionState.Future ? PreviousReward.GetRewardDisplayText(false) : Reward.GetRewardDisplayText(false);
            string formatForRewardAgainstState = GetRewardTextFormat();
            GetView<CollectibleRewardsEntryView>().Description = string.Format(formatForRewardAgainstState, rewardRichText);
        }

        private void SetupRewardTitle()
        {
            var location = GetNextLocation();
            var name = location != null ? location.Name : string.Empty;
            GetView<CollectibleRewardsEntryView>().Title = Reward.GetRewardDisplayText(false, false, name);
        }

        private string GetRewardTextFormat()
        {
            // The Current tier 0 text has no placeholder, so string.Format drops the reward text
            // for it. Completed tiers 0 and 1 read "{0} obtained!", and higher tiers reuse the
            // additional-rewards text.
            switch (State)
            {
                case CollectibleRewardCompletionState.Completed:
                    return Tier < 2 ? "{0} obtained!" : "Additional collection completion rewards {0}";
                case CollectibleRewardCompletionState.Current:
                    switch (Tier)
                    {
                        case 0:
                            return "Collect all souvenirs to unlock next destination!";
                        case 1:
                            return "Complete the collection again to earn a {0}!";
                        case 2:
                            return "Complete the collection again to collect {0}!";
                        default:
                            return "Additional collection completion rewards {0}";
                    }
                case CollectibleRewardCompletionState.Future:
                    return "Earn your {0} to unlock this collection.";
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// When the view has no completion animation, onComplete is still invoked, so callers
        /// waiting on it always continue.
        /// </summary>
        public void AnimateCompletion(Action onComplete = null)
        {
            var rewardsEntryView = GetView<CollectibleRewardsEntryView>();
            if (rewardsEntryView.HasCompletionAnimation)
            {
                rewardsEntryView.AnimateCompletion(onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }
        
        #endregion
    }
}
