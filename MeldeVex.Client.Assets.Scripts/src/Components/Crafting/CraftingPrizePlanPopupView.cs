/*
 * Fills a popup with up to a capped number of prize-plan cells (buffs first, then wheel
 * commodities) and plays a layout animation chosen by whether the count is odd or even. Init does
 * all setup: it instantiates cells into preset containers, wires the buttons, and shows either the
 * action and cancel pair or the lone close button. Presses of action, cancel, close or the
 * hardware back button are turned into the two events for the owning controller. Close, cancel and
 * back all raise the same cancel event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Crafting;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingPrizePlanPopupView : View
    {
        #region Events

        /// <summary>
        /// Raised when the action button is pressed. It is shown only when Init is called with
        /// showActionButton true.
        /// </summary>
        internal event EventHandler ActionButtonPressed;
        internal event EventHandler CancelButtonPressed;

        #endregion

        #region Variables

        [SerializeField]
        private UIButton _actionButton;

        [SerializeField]
        private UIButton _cancelButton;

        [SerializeField]
        private UIButton _closeButton;

        [SerializeField]
        private CraftingPrizePlanCell _cellPrefab;

        [SerializeField]
        private List<Transform> _cellContainers;

        [SerializeField]
        private SingleAnimation _oddAnimation;

        [SerializeField]
        private SingleAnimation _evenAnimation;

        #endregion

        #region Properties

        /// <summary>
        /// Makes the hardware back button reach OnBackButtonPressed, which acts like cancel.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        #endregion

        #region Methods

        internal void Init(List<TorneVik.Common.Tuple<BuffCommodity, RecipeDto>> buffs, List<WheelCommodity> commodities,
            bool showActionButton)
        {
            // The cell count is the smaller of the total items and the display cap. For example, 3
            // buffs, 2 commodities and a cap of 4 give 4 cells, so the last commodity is not
            // shown.
            var cellCount = buffs.Count + commodities.Count < CraftingConstants.CraftingPopup.MaxPrizePlansToDisplay ? buffs.Count + commodities.Count : CraftingConstants.CraftingPopup.MaxPrizePlansToDisplay;

            WoFDebug.Assert(cellCount <= _cellContainers.Count, "Not enough cell containers to show all prize plans!");

            for (int i = 0; i < cellCount; i++)
            {
                var cell = Instantiate(_cellPrefab);
                // PrizePlansOrder holds one container layout per cell count, so the row for
                // cellCount picks which container the i-th cell goes into. With zero cells the
                // loop never runs and no row is read.
                cell.transform.parent = _cellContainers[CraftingConstants.CraftingPopup.PrizePlansOrder[cellCount - 1][i]];
                cell.transform.ResetLocalTransform();
                // The depth rises by one per cell, so each later cell gets a higher depth than the
                // one before.
                cell.Depth = 721 + i;

                // Buffs take the first indices and commodities follow, so when the cap cuts the
                // list, commodities are dropped first.
                if (i < buffs.Count)
                {
                    var buffAndRecipe = buffs[i];
                    cell.Buff = buffAndRecipe.Item1;
                    cell.Title = buffAndRecipe.Item2.Title;
                }
                else
                {
                    cell.Commodity = commodities[i - buffs.Count];
                }
            }

            // Zero cells falls through to the odd animation, along with every odd count.
            if (cellCount > 0 && cellCount % 2 == 0)
            {
                _evenAnimation.Play();
            }
            else
            {
                _oddAnimation.Play();
            }

            _actionButton.RegisterOnClickDelegate(OnActionButtonPressed);
            _cancelButton.RegisterOnClickDelegate(OnCancelButtonPressed);
            _closeButton.RegisterOnClickDelegate(OnCancelButtonPressed);
            // Action and cancel are shown together and close is shown alone, so exactly one way to
            // dismiss is visible.
            _actionButton.SafeSetActive(showActionButton);
            _cancelButton.SafeSetActive(showActionButton);
            _closeButton.SafeSetActive(!showActionButton);
        }

        private void OnActionButtonPressed()
        {
            ActionButtonPressed.InvokeIfNotNull(this);
        }

        private void OnCancelButtonPressed()
        {
            CancelButtonPressed.InvokeIfNotNull(this);
        }

        public override void OnBackButtonPressed()
        {
            CancelButtonPressed.InvokeIfNotNull(this);
        }
        #endregion
    }
}
