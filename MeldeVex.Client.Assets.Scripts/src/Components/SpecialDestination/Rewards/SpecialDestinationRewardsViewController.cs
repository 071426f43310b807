/*
 * Runs a horizontally scrolling rewards panel with three entry cells, indexed 0 to 2, and fades
 * each cell by how far it sits from the centre of the visible area. ViewDidLoad builds the entries
 * under the view's scroll grid, hands the view its page-change callback, syncs tiers and scroll
 * position, then subscribes to game-loop updates and to the view's scroll start and finish events.
 * ViewWillDisappear removes those subscriptions and each entry's click handler. On each update,
 * cell alpha is recomputed only while the panel is dragged or scrolling, which a flag set by the
 * scroll events tracks. Clicking an entry scrolls the panel to that entry's tier.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Components.SwipeableRewardsPanel;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Rewards
{
    public class SpecialDestinationRewardsViewController : SwipeableRewardsViewControllerBase,
            IDomainEventHandler<GameLoopDispatcher.UpdateEvent>
    {
        /// <summary>
        /// Set true by the view's ScrollStartedEvent and false by ScrollingFinishedEvent;
        /// PanelIsMoving combines it with the view's drag state.
        /// </summary>
        private bool _rewardCollectionIsScrolling;

        /// <summary>
        /// Entry controllers in creation order, so the list index is the page index that
        /// CurrentRewardOrientation and AnimateCollectionCompletion look up. It stays null until
        /// Init runs.
        /// </summary>
        private List<SpecialDestinationRewardsEntryViewController> RewardsVCs
        {
            get;
            set;
        }

        private bool PanelIsMoving
        {
            get
            {
                return _rewardCollectionIsScrolling || GetView<SpecialDestinationRewardsView>().Dragging;
            }
        }

        /// <summary>
        /// Returns null when there is no view, no entries, or no entry at the view's current page
        /// index.
        /// </summary>
        public OrientationInfo CurrentRewardOrientation
        {
            get
            {
                var view = GetView<SpecialDestinationRewardsView>();
                if (view == null || RewardsVCs.IsNullOrEmpty())
                {
                    return null;
                }
                var currentIndex = view.CurrentPageIndex;
                var result = RewardsVCs.GetValueOrNull(currentIndex);
                return result == null ? null : result.RewardDisplayOrientation;
            }
        } 
 
        public SpecialDestinationRewardsViewController()
        {
        }

        /// <summary>
        /// The list is created here and filled in ViewDidLoad, so Init has to run before the view
        /// loads, or CreateCollectionRewardsEntries and UpdateCollectionCompletion hit a null list.
        /// </summary>
        public override void Init(CollectibleCollection collection, int rewardsPagesCount)
        {
            base.Init(collection, rewardsPagesCount);
            RewardsVCs = new List<SpecialDestinationRewardsEntryViewController>();
        }

        protected override void ViewDidLoad()
        {
            // Entries are created and parented before the view is initialised and before tiers and
            // scroll position are synced.
            CreateCollectionRewardsEntries();

            var view = GetView<SpecialDestinationRewardsView>();
            view.Init(CollectionPageHasChanged);
            UpdateCollectionTiers();
            ScrollToCurrentPage();

            TorneVik.Client.Services.DomainEvents.RegisterDomainEventHandler<GameLoopDispatcher.UpdateEvent>(this);
            view.ScrollingFinishedEvent+= ScrollingCollectionPageCompletedHandler;
            view.ScrollStartedEvent+= ScrollingCollectionPageStartedHandler;
            // Forced, because the panel is not moving yet and the unforced path would leave every
            // cell at its default alpha until the first scroll.
            UpdateRewardCellAnimationAlpha(true);
        }

        protected override void ViewWillDisappear()
        {
            TorneVik.Client.Services.DomainEvents.UnregisterDomainEventHandler<GameLoopDispatcher.UpdateEvent>(this);
            var view = GetView<SpecialDestinationRewardsView>();
            view.ScrollingFinishedEvent -= ScrollingCollectionPageCompletedHandler;
            view.ScrollStartedEvent -= ScrollingCollectionPageStartedHandler;
            if (!RewardsVCs.IsNullOrEmpty())
            {
                foreach (var vc in RewardsVCs)
                {
                    vc.RewardClicked -= OnEntryClicked;
                }
            }
        }

        public override void UpdateCollectionCompletion()
        {
            base.UpdateCollectionCompletion();
            // Each entry refreshes itself after the base class updates completion state.
            foreach (var vc in RewardsVCs)
            {
                vc.UpdateOnCollectionCompletion();
            }
        }

        /// <summary>
        /// Plays the completion animation on the page of the collection just completed. The index
        /// is the completion count, capped at the last page as the current tier is; onComplete
        /// always runs.
        /// </summary>
        public void AnimateCollectionCompletion(int completionIndex, Action onComplete = null)
        {
            // For example, a completion count of 5 with RewardsPagesCount 3 gives Math.Min(5, 2) =
            // 2, the last page. When no entry exists at that index, the callback still runs so the
            // caller is not left waiting.
            var entryVC = RewardsVCs.GetValueOrNull(Math.Min(completionIndex, RewardsPagesCount - 1));
            if (entryVC == null)
            {
                onComplete.SafeCall();
                return;
            }

            entryVC.AnimateCompletion(onComplete);
        }

        private void CreateCollectionRewardsEntries()
        {
            var view = GetView<SpecialDestinationRewardsView>();
            // The count is fixed at three, whatever rewardsPagesCount was passed to Init. Each
            // entry is initialised with its position as its index.
            for (var i = 0; i < 3; ++i)
            {
                var vc = ViewControllerExtensions.InstantiateUiViewController<SpecialDestinationRewardsEntryViewController>(null, false);
                vc.ResetTransformToNewParent(view.ScrollGridTransform);
                vc.Init(CollectibleCollection, i);
                vc.RewardClicked += OnEntryClicked;
                AddChild(vc, vc.transform, false);
                RewardsVCs.Add(vc);
            }
        }

        private void UpdateRewardCellAnimationAlpha(bool force = false)
        {
            var view = GetView<SpecialDestinationRewardsView>();
            // When not forced, the per-frame update does nothing while the panel is at rest.
            if (force || PanelIsMoving)
            {
                for (var i = 0; i < RewardsVCs.Count; i++)
                {
                    var vc = RewardsVCs[i];
                    vc.UpdateAnimationAlpha(GetCellAnimationAlpha(i));
                }
            }
        }

        /// <summary>
        /// Measures the distance from the visible-area offset to the cell's position (cell width
        /// times index). Inside half the visible width alpha is 1; past half width plus softness it
        /// is 0; in between it falls off linearly.
        /// </summary>
        private float GetCellAnimationAlpha(int cellIndex)
        {
            var view = GetView<SpecialDestinationRewardsView>();
            var alpha = 0.0f;

            var distFromCenterVal = Math.Abs(view.VisibleAreaOffset - (view.GridCellWidth * cellIndex));
            var visAreaWidth = view.VisibleAreaWidth;

            if (distFromCenterVal < visAreaWidth / 2)
            {
                alpha = 1f;
            }
            else if (distFromCenterVal > 
                     ((visAreaWidth / 2) + view.VisibleAreaSoftness))
            {
                alpha = 0f;
            }
            else
            {
                // Example: visible width 400, softness 100, cell width 300, offset 50. Cell 1 is
                // 250 away, which is neither under 200 nor over 300, so alpha = (100 + 200 - 250)
                // / 100 = 0.5.
                alpha = ((view.VisibleAreaSoftness + (visAreaWidth/2)) - distFromCenterVal) / view.VisibleAreaSoftness;
            }

            return alpha;
        }

        private void OnEntryClicked(object sender, SpecialDestinationRewardsEntryViewController.RewardsEntryPressedEventArgs args)
        {
            // Scrolls through the base view type to the page matching the clicked entry's tier.
            GetView<SwipeableRewardsViewBase>().ScrollToPage(args.Tier);
        }

        private void ScrollingCollectionPageCompletedHandler(object sender, EventArgs args)
        {
            _rewardCollectionIsScrolling = false;
        }

        private void ScrollingCollectionPageStartedHandler(object sender, EventArgs args)
        {
            _rewardCollectionIsScrolling = true;
        }

        /// <summary>
        /// Runs on every game-loop update between registration in ViewDidLoad and unregistration in
        /// ViewWillDisappear.
        /// </summary>
        public void Handle(GameLoopDispatcher.UpdateEvent evt)
        {
            UpdateRewardCellAnimationAlpha();
        }
    }
}
