/*
 * Pages through collection reward views, reporting each page change through the callback given to
 * Init. It forwards scroll start and finish as events, and builds a collection-tier cell from a
 * prefab under a set container. RewardsPageChangedEventArgs bundles a page index, a completion
 * state and an optional reward needed to unlock.
 */
using System;

using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.SwipeableRewardsPanel;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SwipeableRewardsPanel {
	public class RewardsPageChangedEventArgs : EventArgs{
		public RewardsPageChangedEventArgs(
				int collectionIndex, 
				CollectibleRewardCompletionState collectionRewardState,
				Reward requiredReward = null) {
			this.ActiveCollectionIndex = collectionIndex;
			this.CollectionRewardState = collectionRewardState;
			this.RequiredRewardToUnlock = requiredReward;
		}

		public int ActiveCollectionIndex { get; private set; }
		public CollectibleRewardCompletionState CollectionRewardState { get; private set; }
		public Reward RequiredRewardToUnlock { get; private set; }
	}

	public abstract class SwipeableRewardsViewBase : PageableScrollView<ViewController> {
		[SerializeField] CollectionTiersCell _collectionTiersCellPrefab;
		[SerializeField] Transform _collectionTiersCellContainer;

		internal event EventHandler ScrollingFinishedEvent;
		internal event EventHandler ScrollStartedEvent;

		protected int MaxPages => this.PageContainer.Count;

		int ScrollStartingPage { get; set; }
		Action<int> OnPageChanged { get; set; }
		internal Transform ScrollGridTransform => this.Grid.transform;
		protected CollectionTiersCell CollectionTiersCell { get; set; }

		/// <summary>
		/// The callback fires only when the requested index differs from the old one, and it
		/// reports CurrentPageIndex as it stands after the base call.
		/// </summary>
		public override void ScrollToPage(int pageIndex) {
			var oldIndex = this.CurrentPageIndex;
			base.ScrollToPage (pageIndex);

			if (oldIndex != pageIndex) {
				this.OnPageChanged.SafeCall (this.CurrentPageIndex);
			}
		}

		protected override void NextPage () {
			base.NextPage ();

			// Clamped to the last page. For example, with 3 pages on index 2 it stays 2; that
			// equals ScrollStartingPage, so no callback fires.
			this.CurrentPageIndex = Math.Min(this.CurrentPageIndex + 1, this.MaxPages - 1);
			if (this.CurrentPageIndex != this.ScrollStartingPage) {
				// Moving the starting page along makes each step within one scroll report once,
				// not only the first.
				this.ScrollStartingPage = this.CurrentPageIndex;
				this.OnPageChanged.SafeCall (this.CurrentPageIndex);
			}
		}

		protected override void PreviousPage () {
			base.PreviousPage ();

			this.CurrentPageIndex = Math.Max(this.CurrentPageIndex - 1, 0);
			if (this.CurrentPageIndex != this.ScrollStartingPage) {
				this.ScrollStartingPage = this.CurrentPageIndex;
				this.OnPageChanged.SafeCall (this.CurrentPageIndex);
			}
		}

		protected override void OnScrollingFinished () {
			this.ScrollingFinishedEvent.InvokeIfNotNull (this);
		}

		protected override void OnScrollingStarted () {
			// Records where the scroll began so Next/PreviousPage can tell whether the page
			// actually changed.
			this.ScrollStartingPage = this.CurrentPageIndex;
			this.ScrollStartedEvent.InvokeIfNotNull (this);
		}

		/// <summary>
		/// Until this runs OnPageChanged is null and the tier cell does not exist. SafeCall and the
		/// null check in UpdateCollectionTiers make calls before then do nothing.
		/// </summary>
		internal virtual void Init (Action<int> onPageChanged) {
			base.Init ();

			this.OnPageChanged = onPageChanged;

			this.CollectionTiersCell = this.CreateCollectionTierCell ();
		}

		CollectionTiersCell CreateCollectionTierCell () {
			var collectionTiersCell = this._collectionTiersCellPrefab
				.InstantiateWithParent<CollectionTiersCell>(this._collectionTiersCellContainer, true);
			return collectionTiersCell;
		}

		internal virtual void UpdateCollectionTiers (int currentTier, int completions) {
			if (this.CollectionTiersCell != null) {
				this.CollectionTiersCell.UpdateTiers (currentTier, completions);
			}
		}
	}
}
