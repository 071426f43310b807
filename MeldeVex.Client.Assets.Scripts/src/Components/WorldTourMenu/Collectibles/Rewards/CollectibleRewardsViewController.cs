/*
 * Controller for the collection rewards panel. It creates one entry controller per reward tier,
 * hands them to its view as swipeable pages, adds a help button and scrolls to the current page.
 * Init must run before the view loads, because ViewDidLoad adds entries to the list that Init
 * creates. Completion updates and animations are passed on to the entry controllers by page index.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Components.SwipeableRewardsPanel;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class CollectibleRewardsViewController : SwipeableRewardsViewControllerBase
    {
        public CollectibleRewardsViewController()
        {
        }

        #region properties

        private HelpButtonViewController HelpButtonVC
        {
            get;
            set;
        }

        private List<CollectibleRewardsEntryViewController> CollectionRewardsVCs
        {
            get;
            set;
        }

        /// <summary>
        /// Returns null when the view is missing, no entries exist, or no entry sits at the current
        /// page index.
        /// </summary>
        public OrientationInfo CurrentRewardOrientation
        {
            get
            {
                var collectionRewardsView = GetView<CollectibleRewardsView>();
                if (collectionRewardsView == null)
                {
                    return null;
                }
                int currentPageIndex = collectionRewardsView.CurrentPageIndex;
                if (CollectionRewardsVCs.IsNullOrEmpty())
                {
                    return null;
                }
                var collectionRewardsEntryVC = CollectionRewardsVCs.GetValueOrNull(currentPageIndex);
                return collectionRewardsEntryVC == null ? null : collectionRewardsEntryVC.RewardDisplayOrientation;
            }
        }

        #endregion

        #region public method

        public override void Init(CollectibleCollection collection, int rewardsPagesCount)
        {
            base.Init(collection, rewardsPagesCount);
            CollectionRewardsVCs = new List<CollectibleRewardsEntryViewController>();
        }

        #endregion

        #region private methods

        /// <summary>
        /// The entries are created before myView.Init, because that Init collects entry controllers
        /// from the grid's children to build its pages.
        /// </summary>
        protected override void ViewDidLoad()
        {
            CreateCollectionRewardsEntries();

            var myView = GetView<CollectibleRewardsView>();
            myView.Init(CollectionPageHasChanged);
            UpdateCollectionTiers();

            // The help button is placed under the view's spawn container and set up with the
            // souvenir help id.
            HelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(myView.HelpButtonSpawnContainer.transform, true);
            HelpButtonVC.Setup(HelpShiftSettings.SouvenirId, myView.HelpButtonSpawnContainer, false, true);

            ScrollToCurrentPage();
        }

        /// <summary>
        /// The base refresh runs first, then each tier entry recomputes its state from the new
        /// completion count.
        /// </summary>
        public override void UpdateCollectionCompletion()
        {
            base.UpdateCollectionCompletion();
            foreach (var vc in CollectionRewardsVCs)
            {
                vc.UpdateOnCollectionCompletion();
            }
        }

        /// <summary>
        /// Plays the completion animation on the page of the collection just completed. The index
        /// is the completion count, capped at the last page as the current tier is; onComplete
        /// always runs.
        /// </summary>
        public void AnimateCollectionCompletion(int completionIndex, System.Action onComplete = null)
        {
            // Example: with 3 pages and a completion index of 5, the last page, index 2, plays the
            // animation.
            var entryVC = CollectionRewardsVCs.GetValueOrNull(System.Math.Min(completionIndex, RewardsPagesCount - 1));
            if (entryVC == null)
            {
                onComplete.SafeCall();
                return;
            }

            entryVC.AnimateCompletion(onComplete);
        }

        private void CreateCollectionRewardsEntries()
        {
            var myView = GetView<CollectibleRewardsView>();

            // Three entries, for tiers 0, 1 and 2, match GetCurrentCollectionTier capping the tier
            // at 2.
            for (int i = 0; i < 3; i++)
            {

                // Create and populate the reward entries.
                var rewardsEntryVC = ViewControllerExtensions.InstantiateUiViewController<CollectibleRewardsEntryViewController>(null, false);
                rewardsEntryVC.ResetTransformToNewParent(myView.ScrollGridTransform);
                rewardsEntryVC.Init(CollectibleCollection, i);

                AddChild(rewardsEntryVC, rewardsEntryVC.transform);
                CollectionRewardsVCs.Add(rewardsEntryVC);
            }
        }

        #endregion
    }
}
