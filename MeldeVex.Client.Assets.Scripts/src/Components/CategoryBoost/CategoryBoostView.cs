/*
 * Shows a button and a cost label, and re-raises a click on the button as ChangeCategoryPressed so
 * a listener never touches the button itself. OnAwake wires the click once, and SetCost can be
 * called at any time to refresh the label.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.CategoryBoost
{
    /// <summary>
    /// The change-category button with its diamond price.
    /// </summary>
    public class CategoryBoostView : View
    {
        internal event EventHandler ChangeCategoryPressed;

        [SerializeField] private UIButton _changeCategoryButton;
        [SerializeField] private UILabel _costLabel;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        protected override void OnAwake()
        {
            _changeCategoryButton.RegisterOnClickDelegate(OnChangeCategoryPressed);
        }

        public void SetCost(int quantity)
        {
            // Shows the plain number with no currency sign or grouping, so 1500 appears as "1500".
            _costLabel.text = quantity.ToString();
        }

        private void OnChangeCategoryPressed()
        {
            // Raised with this view as sender and null, not EventArgs.Empty, as the args.
            ChangeCategoryPressed.InvokeIfNotNull(this);
        }
    }
}
