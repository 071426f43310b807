/*
 * Controls one tier entry of a special destination's rewards. Init stores the collectible
 * collection and tier, then derives the completion count, the state, this tier's reward and the
 * previous tier's reward. Once the view has loaded, it builds the reward item, applies the state's
 * look and shows the entry. Clicks on the view are re-raised as RewardClicked carrying the tier.
 * UpdateOnCollectionCompletion recomputes the data after another completion and restyles the view,
 * and AnimateCompletion plays the view's completion animation or simply calls back when there is
 * none.
 */
using System;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Rewards
{
    public class SpecialDestinationRewardsEntryViewController : ViewController
    {
        internal event EventHandler<RewardsEntryPressedEventArgs> RewardClicked;

        #region Properties
        private CollectibleCollection CollectibleCollection
        {
            get;
            set;
        }

        private MeldeVex.Client.Assets.Scripts.Models.Commodities.Reward Reward
        {
            get;
            set;
        }

        private MeldeVex.Client.Assets.Scripts.Models.Commodities.Reward PreviousReward
        {
            get;
            set;
        }

        /// <summary>
        /// Completed, Current or Future, derived by comparing the completion count with Tier.
        /// </summary>
        public CollectibleRewardCompletionState State { get; private set; }

        /// <summary>
        /// Zero-based tier index; it is also the number of completions needed before this tier
        /// becomes Current.
        /// </summary>
        public int Tier { get; private set; }

        int CompletionsCount { get; set; }

        public OrientationInfo RewardDisplayOrientation
        {
            get
            {
                SpecialDestinationRewardsEntryView view = GetView<SpecialDestinationRewardsEntryView>();
                // Null while no view is attached, so callers must handle a missing orientation.
                return view != null ? view.RewardOrientation : null;
            }
        }
        #endregion
        #region Functionality
        public void Init(CollectibleCollection collectibleCollection, int tier)
        {
            CollectibleCollection = collectibleCollection;
            Tier = tier;
            UpdateCollectionData();
            // LoadedInit is handed to ExecuteWhenLoaded because it needs the view, while the data
            // derived above does not.
            ExecuteWhenLoaded(LoadedInit);
        }

        protected override void ViewWillDisappear()
        {
            SpecialDestinationRewardsEntryView view = GetView<SpecialDestinationRewardsEntryView>();
            // Removing a handler that LoadedInit never added, as happens when Reward is null, is
            // harmless for a C# event.
            view.RewardClicked -= OnEntryClicked;
        }

        void UpdateCollectionData()
        {
            if (CollectibleCollection == null)
            {
                return;
            }
            CompletionsCount = GetCompletionsCount();
			State = GetStateFromCompletionCount(Tier, CompletionsCount);
            // A tier missing from the collection's rewards gets null, which is passed here as the
            // fallback.
            Reward = CollectibleCollection.Rewards.Get(Tier, null);
            // Tier 0 has no earlier tier; for other tiers the previous reward feeds the Future
            // text, which names what must be earned first.
            PreviousReward = Tier > 0 ? CollectibleCollection.Rewards.Get(Tier - 1, null) : null;
           
            ExecuteWhenLoaded(() =>
            {
                // A tier with no reward stays hidden, so its header is left unset.
                if (Reward != null)
                {
                    GetView<SpecialDestinationRewardsEntryView>().HeaderText = Reward.GetRewardDisplayText();
                }
                UpdateRewardDescription();
            });
        }

        int GetCompletionsCount()
        {
            var locationKey = CollectibleCollection.LocationKey;
            return CollectionRewardsHelper.Instance.GetNumberCompletions(locationKey);
        }

        public void UpdateOnCollectionCompletion()
        {
            UpdateCollectionData();
            SpecialDestinationRewardsEntryView view = GetView<SpecialDestinationRewardsEntryView>();
            // Restyles the view with the recomputed state; the reward item itself is not rebuilt.
            view.UpdateCollectionTiers(State, CompletionsCount);
        }

        public void UpdateRewardDescription()
        {
            SpecialDestinationRewardsEntryView view = GetView<SpecialDestinationRewardsEntryView>();
            if (view != null)
            {
                view.RewardDescription = GetRewardDescriptionText(Reward, PreviousReward, State, Tier, CompletionsCount);
            }
        }

        static CollectibleRewardCompletionState GetStateFromCompletionCount(int pageIndex, int completions)
        {
            // With 2 completions, tier 1 is Completed, tier 2 is Current and tier 3 is Future.
            if (completions > pageIndex)
            {
                return CollectibleRewardCompletionState.Completed;;
            }
            else if (completions == pageIndex)
            {
                return CollectibleRewardCompletionState.Current;
            }
            else
            {
                return CollectibleRewardCompletionState.Future;
            }
        }

        void LoadedInit()
        {
            // A tier without a reward never builds an item, never subscribes to clicks and never
            // becomes visible.
            if (Reward == null)
            {
                // no reward to display
                return;
            }
            SpecialDestinationRewardsEntryView view = GetView<SpecialDestinationRewardsEntryView>();

            // The item must exist before view.Init so that the first applied config can tint it.
            SetupRewardContainer();
            view.Init(State, CompletionsCount);
            view.RewardClicked += OnEntryClicked;

            SetViewIsVisible(true);
        }

        private void SetupRewardContainer()
        {
            SpecialDestinationRewardsEntryView view = GetView<SpecialDestinationRewardsEntryView>();

            view.CreateRewardItem(Reward.Commodity);
            view.RewardQuantity = Reward.Count;
        }
        #endregion Functionality

        #region event handling
        private void OnEntryClicked(object sender, System.EventArgs args)
        {
            // Adds the tier so that a listener handling several entries knows which one was
            // pressed.
            RewardClicked.InvokeIfNotNull(this, new RewardsEntryPressedEventArgs(Tier));
        }
        #endregion event handling

        #region public functionality

        public void UpdateAnimationAlpha(float alpha)
        {
            SpecialDestinationRewardsEntryView view = GetView<SpecialDestinationRewardsEntryView>();
            view.UpdateAnimationAlpha(alpha);
        }

        static string GetRewardDescriptionText(MeldeVex.Client.Assets.Scripts.Models.Commodities.Reward reward, MeldeVex.Client.Assets.Scripts.Models.Commodities.Reward previousReward, CollectibleRewardCompletionState state, int tier, int completions)
        {
            if (reward == null)
            {
                return null;
            }

            string rewardText = reward.GetRewardDisplayText();

            switch (state)
            {

                case CollectibleRewardCompletionState.Completed:
                    // Completed implies completions > tier, so only tier 2 selects the
                    // additional-rewards text; any other completed tier reads "<reward>
                    // obtained!".
                    return tier == 2 && completions > tier ? string.Format("Additional collection completion rewards {0}", rewardText) :
                            string.Format("{0} obtained!", rewardText);
                case CollectibleRewardCompletionState.Future:
                {
                    // Future means completions < tier, so with a non-negative count the tier is at
                    // least 1 and the previous tier's reward was looked up; a Diamond previous
                    // reward gets generic wording instead of its name.
                    if (previousReward.Commodity is MeldeVex.Client.Assets.Scripts.Models.Commodities.Diamond)
                    {
                        return string.Format("Earn previous reward to unlock this collection.");
                    }
                    else
                    {
                            return string.Format("Earn {0} to unlock this collection.", previousReward.GetRewardDisplayText());
                    }
                }
                case CollectibleRewardCompletionState.Current:
                {
                    // Tiers 1 and 2 share the same repeat-completion text; a Current tier above 2
                    // falls through to null.
                    switch (tier)
                    {
                        case 0:
                            return string.Format("Complete this souvenir collection to earn a {0}", rewardText);
                        case 1:
                            return string.Format("Complete the collection again to collect {0}", rewardText);

                        case 2:
                            return string.Format("Complete the collection again to collect {0}", rewardText);
                    }
                    break;
                }
            }

            // Reached for a Current tier outside 0 to 2 or for any state value outside the three
            // handled cases, and yields no description.
            return null;

        }
        

        public void AnimateCompletion(Action onComplete = null)
        {
            SpecialDestinationRewardsEntryView view = GetView<SpecialDestinationRewardsEntryView>();
            // Checked first because the view's AnimateCompletion uses its animation without a null
            // check; when there is no animation, onComplete runs immediately so callers still get
            // their callback.
            if (view.HasCompletionAnimation)
            {
                view.AnimateCompletion(onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        #endregion

        #region classes
        /// <summary>
        /// Event data for RewardClicked, holding the tier index of the pressed entry.
        /// </summary>
        internal class RewardsEntryPressedEventArgs : EventArgs
        {
            internal RewardsEntryPressedEventArgs(int tier)
            {
                Tier = tier;
            }

            internal int Tier
            {
                get;
                set;
            }
        }
        #endregion
    }
      
}
