/*
 * NGUI view for the category list. It exposes the grid transform and the cell prefab so its
 * controller can instantiate rows into the grid, and ResetScrollView re-lays out the grid.
 * CategoryLoadingCompleteArgs hands over the loaded category entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    // NGUI ONLY!!
    public class PuzzleShareCategoryScrollView : View
    {
        [SerializeField]
        private UIScrollView _scrollView = null;
        [SerializeField]
        internal UIGrid _scrollGrid = null;
        [SerializeField]
        private PuzzleShareCategoryEntryCell _categoryCellPrefab = null;

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }
        internal Transform GridTransform { get { return _scrollGrid.transform; } }
        internal PuzzleShareCategoryEntryCell CategoryCellPrefab { get { return _categoryCellPrefab; } }

        internal void ResetScrollView()
        {
            // NGUI's UIGrid repositions its children on its next update when this flag is set;
            // Press(false) then releases the scroll view's press state.
            _scrollGrid.repositionNow = true;
            _scrollView.Press(false);
        }
    }

    public class CategoryLoadingCompleteArgs : EventArgs
    {
        public CategoryLoadingCompleteArgs(List<CategoryEntry> categories)
        {
            Categories = categories;
        }

        public List<CategoryEntry> Categories { get; private set; }
    }
}
