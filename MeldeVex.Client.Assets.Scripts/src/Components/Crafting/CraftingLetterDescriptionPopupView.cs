/*
 * A popup view that shows an ingredient's tooltip text with a cancel button. Both the cancel
 * button and the hardware back button raise CancelButtonPressed with this view as the sender. The
 * controller subscribes to that event and decides what dismissal means.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingLetterDescriptionPopupView : View
    {
        #region Unity Inspector Variables
        [UnityEngine.SerializeField] private UILabel _tooltipLabel;
        [UnityEngine.SerializeField] private UIButton _cancelButton;
        #endregion

        #region Events
        internal event EventHandler CancelButtonPressed;
        #endregion

        #region View Properties
        /// <summary>
        /// Respond pairs with the OnBackButtonPressed override below, which raises the same event
        /// as the cancel button.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }
        #endregion

        #region Custom Methods

        internal void Init(Ingredient ingredient)
        {
            _tooltipLabel.SafeSetText(ingredient.Tooltip);
            // The click delegate is registered only when the button reference is set; without it,
            // only the back button can raise the event.
            _cancelButton.RegisterOnClickDelegateIfButtonNotNull(OnCancelButtonPressed);
        }

        #endregion

        #region Button Handlers
        public void OnCancelButtonPressed()
        {
            CancelButtonPressed.InvokeIfNotNull(this);
        }
        #endregion

        #region Public overrides
        public override void OnBackButtonPressed()
        {
            CancelButtonPressed.InvokeIfNotNull(this);
        }
        #endregion
    }
}
