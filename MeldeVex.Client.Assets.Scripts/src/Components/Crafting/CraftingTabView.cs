/*
 * Gives a crafting tab's controller a filter button, a scroll view with its table, and a "try next
 * destination" object. Init sets the scroll panel depth and turns filter-button clicks into the
 * FilterButtonPressed event. The controller listens for that event, writes the current filter into
 * FilterButtonType to relabel the button, and parents items and the next-destination transform
 * under ScrollTable.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingTabView : View
    {
        [SerializeField]
        private UIButton _filterButton;

        [SerializeField]
        private UILabel _filterButtonLabel;

        [SerializeField]
        private Transform _scrollViewSpawnContainer;

        [SerializeField]
        private UIScrollView _scrollView;

        [SerializeField]
        private UITable _scrollTable;

        [SerializeField]
        private GameObject _tryNextDestinationGameObject;

        /// <summary>
        /// Raised with this view as sender when the filter button is clicked; nothing runs if no
        /// handler is attached.
        /// </summary>
        internal event EventHandler FilterButtonPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse => HardwareBackButtonSupport.Ignore;

        internal Transform ScrollViewSpawnContainer => _scrollViewSpawnContainer;

        internal UITable ScrollTable => _scrollTable;

        /// <summary>
        /// Write-only: it only relabels the button with the filter title for the type and does not
        /// keep the type.
        /// </summary>
        internal PrizePlanType FilterButtonType 
        {
            set { _filterButtonLabel.SafeSetText(CraftingConstants.CraftingScreen.GetPrizePlanTypeFilterTitle(value)); }
        }

        /// <summary>
        /// Exposed so the controller can move the object between the scroll table and this view.
        /// </summary>
        internal Transform NextDestinationTransform => _tryNextDestinationGameObject.transform;

        internal virtual void Init()
        {
            BasePanelDepth = UISettings.BaseDepths.CraftingDepths.CraftingMenuBaseScrollPanelDepth;
            _filterButton.RegisterOnClickDelegate(OnFilterButtonPressed);
        }

        internal void ResetScrollView()
        {
            _scrollView.ResetScrollViewPanel();
        }

        private void OnFilterButtonPressed()
        {
            FilterButtonPressed.InvokeIfNotNull(this);
        }
    }
}
