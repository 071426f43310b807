/*
 * Keeps a swipeable rewards view in step with how far the player has got through one location's
 * collection. Completion count and current tier are read from the CollectionRewardsHelper
 * singleton using the collection's LocationKey, so Init must run before any other method.
 * OpenCurrentCollectionPage either announces the page already on screen or scrolls to the current
 * tier's page, then runs its callback once the view raises ScrollingFinishedEvent.
 * CollectionPageHasChanged classifies a page as completed, current or future, raises
 * CollectibleRewardsPageChanged and asks the view to redraw its tiers.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SwipeableRewardsPanel
{
    using System;

    using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
    using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common.Models.Locations;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using TorneVik.Common;

    public abstract class SwipeableRewardsViewControllerBase : ViewController
    {
        /// <summary>
        /// Raised only from CollectionPageHasChanged; it carries the page index, its completion
        /// state and, for future pages only, the reward found at the previous index.
        /// </summary>
        internal event EventHandler<RewardsPageChangedEventArgs> CollectibleRewardsPageChanged;

        protected CollectibleCollection CollectibleCollection { get; set; }

        /// <summary>
        /// Holds the callback for one scroll at a time; the handler below runs it once and then
        /// sets it back to null.
        /// </summary>
        private Action ScrollingToCurrentCollectionPageCompleted { get; set; }

        /// <summary>
        /// Valid page indexes run from 0 to RewardsPagesCount - 1; the checks below compare against
        /// the last of these.
        /// </summary>
        protected int RewardsPagesCount { get; set; }

        public virtual void Init(CollectibleCollection collection, int rewardsPagesCount)
        {
            this.CollectibleCollection = collection;
            this.RewardsPagesCount = rewardsPagesCount;
        }

        public virtual void OpenCurrentCollectionPage(Action onComplete = null)
        {
            if (this.IsCurrentCollectionPageOpened())
            {
                // The page is already the right one, so it is announced again to give listeners
                // and the view's tiers a refresh without any scrolling.
                int newPageIndex = this.GetView<SwipeableRewardsViewBase>().CurrentPageIndex;
                this.CollectionPageHasChanged(newPageIndex);
                onComplete.SafeCall();
            }
            else
            {
                // we need to update the current page and open it
                this.ScrollingToCurrentCollectionPageCompleted = onComplete;
                var view = this.GetView<SwipeableRewardsViewBase>();
                // The handler is attached before scrolling starts, so it is in place even if the
                // view finishes scrolling during ScrollToCurrentPage.
                view.ScrollingFinishedEvent += this.ScrollingToCurrentCollectionPageCompletedHandler;
                // Scrolls to the page whose index equals the current tier, not the completion
                // count.
                this.ScrollToCurrentPage();
            }
        }

        /// <summary>
        /// Works as a one-shot: it runs the stored callback, clears it and detaches itself, so
        /// later scrolls such as user swipes do not run the callback again.
        /// </summary>
        private void ScrollingToCurrentCollectionPageCompletedHandler(object sender, EventArgs args)
        {
            this.ScrollingToCurrentCollectionPageCompleted.SafeCall();
            this.ScrollingToCurrentCollectionPageCompleted = null;
            this.GetView<SwipeableRewardsViewBase>().ScrollingFinishedEvent -= this.ScrollingToCurrentCollectionPageCompletedHandler;
        }

        /// <summary>
        /// With 4 pages and 2 completions, only page 2 counts as opened. With 4 or more completions
        /// the last page, index 3, counts as opened as well.
        /// </summary>
        protected bool IsCurrentCollectionPageOpened()
        {
            var view = this.GetView<SwipeableRewardsViewBase>();
            // A missing or destroyed view counts as not opened, which sends
            // OpenCurrentCollectionPage down the scrolling branch.
            if (view.IsInvalidOrDestroyed())
            {
                return false;
            }

            int currentPageIndex = view.CurrentPageIndex;

            // if all collections are completed, we still can open the last collection page to navigate over tiers
            if (this.AllCollectionsCompleted() && currentPageIndex == this.RewardsPagesCount - 1)
            {
                return true;
            }

            // An index past the last page can never be the current page.
            if (currentPageIndex >= this.RewardsPagesCount)
            {
                return false;
            }

            int completionsCount = this.GetCompletionsCount();
            return currentPageIndex == completionsCount;
        }

        /// <summary>
        /// With 4 pages, 4 or more completions count as all completed. Extra completions beyond the
        /// page count do not change the result.
        /// </summary>
        protected bool AllCollectionsCompleted()
        {
            var locationKey = this.CollectibleCollection.LocationKey;
            int completionsCount = Singleton<CollectionRewardsHelper>.Instance.GetNumberCompletions(locationKey);
            return completionsCount >= this.RewardsPagesCount;
        }

        public virtual void UpdateCollectionCompletion()
        {
            this.UpdateCollectionTiers();
        }

        protected virtual void UpdateCollectionTiers()
        {
            int currentCollectionTier = this.GetCurrentTier();
            int completionsCount = this.GetCompletionsCount();
            this.GetView<SwipeableRewardsViewBase>().UpdateCollectionTiers(currentCollectionTier, completionsCount);
        }

        protected void ScrollToCurrentPage()
        {
            int currentCollectionTier = this.GetCurrentTier();
            this.GetView<SwipeableRewardsViewBase>().ScrollToPage(currentCollectionTier);
        }

        protected int GetCurrentTier()
        {
            var locationKey = this.CollectibleCollection.LocationKey;
            return Singleton<CollectionRewardsHelper>.Instance.GetCurrentCollectionTier(locationKey);
        }

        protected int GetCompletionsCount()
        {
            var locationKey = this.CollectibleCollection.LocationKey;
            return Singleton<CollectionRewardsHelper>.Instance.GetNumberCompletions(locationKey);
        }

        /// <summary>
        /// With 4 pages and 2 completions, pages 0 and 1 are Completed, page 2 is Current, and page
        /// 3 is Future, carrying the reward at index 2.
        /// </summary>
        protected virtual void CollectionPageHasChanged(int newPageIndex)
        {
            int completionsCount = this.GetCompletionsCount();

            // Ignore: 
            // if all the collections are completed, then the last collection page we should show on the map
            // we will not increase the completionCount value, as we only need to navigate over tiers
            bool ignoreCompletionCount = completionsCount > this.RewardsPagesCount - 1 && newPageIndex == this.RewardsPagesCount - 1;

            var completionType = CollectibleRewardCompletionState.Completed;
            if (ignoreCompletionCount || newPageIndex == completionsCount)
            {
                completionType = CollectibleRewardCompletionState.Current;
            }
            else if (newPageIndex > completionsCount)
            {
                completionType = CollectibleRewardCompletionState.Future;
            }

            var rewardToBeUnlocked = completionType == CollectibleRewardCompletionState.Future
                    ? this.CollectibleCollection.Rewards.Get(newPageIndex - 1, null)
                    : null;

            this.CollectibleRewardsPageChanged.InvokeIfNotNull(this, new RewardsPageChangedEventArgs(newPageIndex, completionType, rewardToBeUnlocked));

            var swipeView = this.GetView<SwipeableRewardsViewBase>();
            // The tiers are redrawn from the page the view is showing, whereas
            // UpdateCollectionTiers uses the current tier from the helper.
            swipeView.UpdateCollectionTiers(swipeView.CurrentPageIndex, completionsCount);
        }
    }
}
