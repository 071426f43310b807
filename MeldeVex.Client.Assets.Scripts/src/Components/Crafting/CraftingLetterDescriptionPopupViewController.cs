/*
 * Init stores the dismiss action and defers filling the view until the view has loaded.
 * ViewDidLoad adds a panel at the crafting popup depth. The cancel handler is subscribed when the
 * view appears and removed when it is about to disappear. A cancel from either source then calls
 * OnDismiss.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting {
    /// <summary>
    /// Opens the ingredient tooltip popup and calls onDismiss when it is cancelled; it does not
    /// close itself.
    /// </summary>
    public class CraftingLetterDescriptionPopupViewController : ViewController {
        #region Properties
        /// <summary>
        /// May be null, which is why the handler uses CoEx.SafeCall rather than invoking it
        /// directly.
        /// </summary>
        private Action OnDismiss { get; set; }
        #endregion

        #region Custom Methods
        public void Init(Ingredient ingredient, Action onDismiss = null) {
            OnDismiss = onDismiss;
            // The view may not exist when Init is called, so filling it waits until load.
            ExecuteWhenLoaded(() => {
                CraftingLetterDescriptionPopupView view = GetView<CraftingLetterDescriptionPopupView>();
                view.Init(ingredient);
            });
        }

        #endregion

        #region API Overrides
        protected override void ViewDidLoad() {
            AddViewControllerPanel(UISettings.BaseDepths.CraftingDepths.CraftingPopupDepth, true);
        }
        #endregion

        #region ViewController Life Cycle
        protected override void ViewDidAppear() {
            CraftingLetterDescriptionPopupView view = GetView<CraftingLetterDescriptionPopupView>();
            // Subscribing here and unsubscribing in ViewWillDisappear keeps one subscription per
            // appearance, so a view shown again does not call OnDismiss twice.
            view.CancelButtonPressed += CancelButtonPressedHandler;
        }

        protected override void ViewWillDisappear() {
            CraftingLetterDescriptionPopupView view = GetView<CraftingLetterDescriptionPopupView>();
            view.CancelButtonPressed -= CancelButtonPressedHandler;
        }
        #endregion

        #region Event Handlers
        private void CancelButtonPressedHandler(object sender, EventArgs e) {
            CoEx.SafeCall(OnDismiss);
        }
        #endregion
    }
}
