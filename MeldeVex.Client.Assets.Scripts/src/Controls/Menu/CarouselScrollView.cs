/*
 * Lays pageable items out as a wrapping horizontal carousel inside an NGUI scroll panel. Init
 * places the item container's children at index times the spacing, registers them as pages, jumps
 * to the start page and repositions them. While the panel is moving, Update moves whichever item
 * has drifted farthest past half the strip width to the opposite end. The page-changed callback
 * fires only for a page that differs from the one recorded at the start of the scroll.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls.Menu
{
    using System;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using UnityEngine;

    /// <summary>
    /// Encapsulates NGUI functionality for a simple Carousel list view
    /// </summary>
    public abstract class CarouselScrollView<T> : PageableScrollView<T> where T : ViewController
    {
        [SerializeField]
        private int _itemSize;
        [SerializeField]
        private Transform _itemParentTransform;
        [SerializeField]
        private Transform _contentSpaceBox;
        [SerializeField]
        private UIPanel _scrollPanel;

        internal event EventHandler ScrollingFinishedEvent;
        internal event EventHandler ScrollStartedEvent;

        internal Transform ItemContainerTransform { get { return _itemParentTransform; } }

        #region Properties
        private System.Action<int> OnPageChanged { get; set; }
        /// <summary>
        /// Page recorded when a scroll begins or when a page step is reported. NextPage and
        /// PreviousPage compare against it, so a single scroll reports each new page once.
        /// </summary>
        private int ScrollStartingPage { get; set; }
        private int ItemCount { get { return ItemContainerTransform.childCount; } }
        /// <summary>
        /// With 5 items spaced 200 apart this is 500. Any item farther than that from the content
        /// box centre counts as out of the area.
        /// </summary>
        private float ContainerWidthHalf { get { return (ItemCount * this._spaceBetweenItems) / 2; } }
        private bool PanelIsMoving { get { return this.ScrollDragEffectInProgress || this.IsAutoScrolling || this.Dragging; } }
        protected override bool EmulateDragEffectManually { get { return false; } }

        #endregion

        #region External API Methods
        /// <summary>
        /// The callback is stored last, so the initial jump and reposition report no page change to
        /// it.
        /// </summary>
        internal virtual void Init(System.Action<int> onPageChanged, int startItemIndex)
        {
            base.Init();

            this.AddPages();
            this.JumpToPage(startItemIndex);
            this.ScrollStartingPage = startItemIndex;

            this.RepositionItems();

            this.OnPageChanged = onPageChanged;
        }

        #endregion

        private void AddPages()
        {
            for (int index = 0; index < this.ItemCount; index++)
            {
                Transform itemTransform = this.GetItemTransform(index);
                itemTransform.localPosition = new Vector3(index * this._spaceBetweenItems, 0, 0);
                this.PageContainer.Add(itemTransform.GetComponent<T>());
            }
        }

        #region NGUI SpringPanel Overrides
        protected override void OnScrollingFinished()
        {
            this.ScrollingFinishedEvent.InvokeIfNotNull(this);
        }

        protected override void OnScrollingStarted()
        {
            this.ScrollStartingPage = this.CurrentPageIndex;
            this.ScrollStartedEvent.InvokeIfNotNull(this);
        }

        public override void ScrollToPage(int pageIndex)
        {
            // The page is captured before the base call moves it, and the callback receives the
            // page after the move. Asking for the page already shown reports nothing.
            int lastPage = this.CurrentPageIndex;
            base.ScrollToPage(pageIndex);

            if (lastPage != pageIndex)
            {
                this.OnPageChanged.SafeCall(this.CurrentPageIndex);
            }
        }

        protected override void NextPage()
        {
            base.NextPage();

            if(ItemCount > 0)
            {
                // Wraps forward: with 5 items, page 4 becomes 0.
                CurrentPageIndex = (CurrentPageIndex + 1) % ItemCount;

                if(CurrentPageIndex != this.ScrollStartingPage)
                {
                    this.ScrollStartingPage = CurrentPageIndex;
                    OnPageChanged.SafeCall(CurrentPageIndex);
                }
            }
        }

        protected override void PreviousPage()
        {
            base.PreviousPage();

            if(ItemCount > 0)
            {
                // C#'s % keeps the sign, so (0 - 1) % 5 would give -1, not 4. For any other page
                // the modulo leaves index minus one unchanged.
                if(CurrentPageIndex == 0)
                {
                    CurrentPageIndex = ItemCount - 1;
                }
                else
                {
                    CurrentPageIndex = (CurrentPageIndex - 1) % ItemCount;
                }

                if(CurrentPageIndex != this.ScrollStartingPage)
                {
                    this.ScrollStartingPage = CurrentPageIndex;
                    OnPageChanged.SafeCall(CurrentPageIndex);
                }
            }
        }   

        #endregion

        protected override void Update()
        {
            base.Update();

            // Items are recycled only while a drag, drag effect or auto-scroll is under way, so a
            // resting carousel runs no per-frame search.
            if (this.PanelIsMoving)
            {
                this.RepositionItems();
            }
        }

        private void ChangePositionOfItemInCarousel(int itemIndex, bool forward)
        {
            this.MoveItemContainer(forward);

            Transform workingItemTransform = this.GetItemTransform(itemIndex);
            workingItemTransform.localPosition = forward
                ? Vector3.zero
                : new Vector3((this.ItemCount - 1) * this._spaceBetweenItems, 0, 0);
        }

        /// <summary>
        /// Moves one item per pass until none lies beyond the half width, so a fast drag that
        /// pushed several items out is fully corrected in one frame.
        /// </summary>
        private void RepositionItems()
        {
            bool needsRepositioning = false;

            while (!needsRepositioning)
            {
                float diffFromCenter;
                int? furthestIndex = this.FindTheFarthestItemOutOfArea(out diffFromCenter);

                if (furthestIndex.HasValue)
                {
                    // A difference below the negative half width sends the item to slot 0.
                    // Otherwise it goes to the last slot.
                    bool forward = diffFromCenter < -ContainerWidthHalf;
                    this.ChangePositionOfItemInCarousel(furthestIndex.Value, forward);
                }
                else
                {
                    needsRepositioning = true;
                }
            }
        }

        private int? FindTheFarthestItemOutOfArea(out float diffFromCenter)
        {
            int? furthestIndex = null;
            diffFromCenter = 0;

            for(int index = 0; index < this.ItemCount; index++)
            {
                Transform workingItemTransform = this.GetItemTransform(index);
                // Offset along x between the item and the content box, found by mapping the world
                // origin into each transform's local space and subtracting.
                float workingDiffFromCenter = workingItemTransform.InverseTransformPoint(Vector3.zero).x - this._contentSpaceBox.InverseTransformPoint(Vector3.zero).x;
                bool isOutside = Math.Abs(workingDiffFromCenter) > ContainerWidthHalf;
                // Keeps only the item farthest out. When every item is inside, the result is null
                // with a difference of 0.
                if (isOutside && Math.Abs(workingDiffFromCenter) > Math.Abs(diffFromCenter))
                {
                    furthestIndex = index;
                    diffFromCenter = workingDiffFromCenter;
                }
            }

            return furthestIndex;
        }

        private void MoveItemContainer(bool forward)
        {
            // move items
            float moveAmount = forward ? -this._spaceBetweenItems : this._spaceBetweenItems;
            // Items start in slots 0 to (n-1)×spacing. Forward moves the container back one
            // spacing and every item forward by the same amount, which frees slot 0. Backward
            // frees the last slot. With spacing 200 going forward, the container's x falls by 200
            // and each item's x rises by 200.
            Vector3 moveVector = new Vector3(moveAmount, 0, 0);
            this.ItemContainerTransform.localPosition += moveVector;

            // shift the scroll panel in the opposite direction of the moving items 
            // so the current item doesn't move
            Vector2 deltaClip = new Vector2(moveAmount, 0);
            this._scrollPanel.clipOffset -= deltaClip;
            // The last drag sample shifts by the same amount, so the next drag delta isn't
            // measured from the old position.
            this._lastDragSample -= deltaClip;

            for(int index = 0; index < this.ItemCount; index++)
            {
                Transform itemTransform = this.GetItemTransform(index);
                if(itemTransform != null)
                {
                    itemTransform.localPosition -= moveVector;
                }
            }
        }

        private Transform GetItemTransform(int itemIndex)
        {
            Transform result = null;

            if (itemIndex < this.ItemContainerTransform.childCount)
            {
                result = this.ItemContainerTransform.GetChild(itemIndex);
            }

            return result;
        }
    }
}
