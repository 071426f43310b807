namespace MeldeVex.Client.Assets.Scripts.Controls.Menu
{
    using System.Collections.Generic;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using UnityEngine;

    /// <summary>
    /// Expandable contents for the NGUI table or grid containers, limiting the visible children while collapsed
    /// </summary>
    public class AccordionFoldoutCell : MonoBehaviour
    {
        /// <summary>
        /// Null until the first assignment, so the setter's comparison sees any first value as a
        /// change and always runs UpdateFoldoutState once.
        /// </summary>
        private bool? _foldedOut;

        [SerializeField]
        private UITable _uiTable;

        [SerializeField]
        private UIGrid _uiGrid;

        [SerializeField]
        private int _collapsedRowsVisible;

        #region External API Properties

        /// <summary>
        /// The root that children of the fold out region will be moved into.
        /// </summary>
        private Transform ChildTransformRoot
        {
            get
            {
                // The table wins when both are assigned. If neither is assigned this throws, so
                // one of the two must be set in the inspector.
                return _uiTable != null ? _uiTable.transform : _uiGrid.transform;
            }
        }

        /// <summary>
        /// The number of columns that this accoridan contain
        /// </summary>
        public int NumberColumns
        {
            get { return _uiTable != null ? _uiTable.columns : _uiGrid.maxPerLine; }
        }

        /// <summary>
        /// The total number of children as defined as direct descendents in the hiearchy of the Child Transform
        /// </summary>
        public int ChildCount
        {
            get { return ChildTransformRoot.childCount; }           
        }

        /// <summary>
        /// The maximum amount that should be visible when this cell is not expanded. 
        /// If Number Columns is 2 and 2 rows should be visible, the result will be 4.
        /// </summary>
        public int MaxCollapsedItemsVisible
        {
            get
            {
                // With one column or fewer the rows count as items. For example, 3 columns and 2
                // rows give 6 visible items.
                return NumberColumns <= 1 ? _collapsedRowsVisible : _collapsedRowsVisible * NumberColumns;
            }
        }

        /// <summary>
        /// True when the cell is expanded.
        /// </summary>
        internal bool FoldedOut
        {
            get
            {
                return _foldedOut.GetValueOrDefault(false);
            }
            set
            {
                if (_foldedOut != value)
                {
                    _foldedOut = value;
                    this.UpdateFoldoutState();
                }
            }
        }
        
        #endregion

        #region Monobehaviour Lifecycle Methods

        /// <summary>
        /// Configures the table when the class' associated GameObject awakes
        /// </summary>
        private void Awake()
        {
            // Applies the collapsed limit at startup, because the getter reads a null state as
            // collapsed.
            this.UpdateFoldoutState();
        }

        #endregion

        #region External API Methods

        /// <summary>
        /// Call to get the transform that is used to hold children to be aligned by the UITable or UIGrid
        /// </summary>
        /// <returns>The root transform containing the child content</returns>
        public Transform GetTransformForNewChild()
        {
            return this.ChildTransformRoot;
        }

        /// <summary>
        /// Gets the height of the first child. Will check if the data container exists and has no child
        /// </summary>
        /// <returns>Child height.</returns>
        public int GetChildHeight()
        {
            if (this._uiGrid != null && this._uiGrid.transform.childCount == 0)
            {
                //grid has no entries
                return 0;
            }

            if (this._uiTable != null && this._uiTable.transform.childCount == 0)
            {
                //table has no entries
                return 0;
            }

            // Both empty checks above have passed, so this child exists. Only the first child is
            // measured, so rows are assumed to share one height.
            Transform gridChild = this._uiTable != null ? this._uiTable.transform.GetChild(0) : this._uiGrid.transform.GetChild(0);
            UIWidget widget = gridChild.GetComponentInChildren<UIWidget>();
            if (widget != null)
            {
                return widget.height;
            }

            return 0;        
        }

        /// <summary>
        /// Parents the Child specified to the child root transform, optionally forcing a reposition
        /// </summary>
        /// <param name="child">Child.</param>
        /// <param name="forceRepositionNextUpdate">If set to <c>true</c> force reposition next update.</param>
        public void AddChild(Transform child, bool forceRepositionNextUpdate = true)
        {
            child.transform.parent = this.ChildTransformRoot;
            if (forceRepositionNextUpdate)
            {
                this.Reposition();
            }
        }

        /// <summary>
        /// Removes all children from the parent transform and destroys them
        /// </summary>
        public void RemoveChildren()
        {
            while (this.ChildTransformRoot.childCount > 0)
            {
                var child = this.ChildTransformRoot.GetChild(0).gameObject;
                // Unparenting first lets childCount drop right away, because Destroy only takes
                // effect at the end of the frame. Without it this loop would never end.
                child.transform.parent = null;
                Destroy(child);
            }
        }

        /// <summary>
        /// Informs the Accordian that new content was added
        /// </summary>
        public void ChildWasAdded()
        {
            this.Reposition();
        }

        /// <summary>
        /// Forces the repositioning of the child behavior
        /// </summary>
        public void Reposition()
        {
            if (this._uiTable != null)
            {
                this._uiTable.repositionNow = true;
            }

            if (this._uiGrid != null)
            {
                this._uiGrid.repositionNow = true;
            }
        }

        /// <summary>
        /// Called when you need to manually refresh the FoldOut State
        /// </summary>
        public void UpdateFoldoutState()
        {
            // Null means no limit, so all children are shown when folded out.
            int? visibleCount = this.FoldedOut ? (int?)null : this.MaxCollapsedItemsVisible;

            this.UpdateChildVisibilities(this.ChildTransformRoot, visibleCount);
            this.Reposition();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Updates the child visibilities.
        /// </summary>
        /// <param name="parent">Parent.</param>
        /// <param name="maxVisibleChildren">The maximum number of visible children, or null to show all.</param>
        private void UpdateChildVisibilities(Transform parent, int? maxVisibleChildren)
        {
            List<Transform> children = parent.GetChildList(true);
            for (int i = 0; i < children.Count; i++)
            {
                // Children keep their order, so the first N stay visible. A limit of 0 hides every
                // child.
                children[i].SafeSetActive(!maxVisibleChildren.HasValue || (i < maxVisibleChildren.Value));
            }
        }

        #endregion
    }
}
