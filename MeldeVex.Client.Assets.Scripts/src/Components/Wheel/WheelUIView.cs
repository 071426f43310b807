/*
 * Turns clicks on the quick-spin button into the QuickSpinButtonPressed event and tells the view
 * system to ignore the hardware back button while this view is shown.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;


namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class WheelUIView : View
    {
        [SerializeField]
        private UIButton _quickSpinButton;

        internal event EventHandler QuickSpinButtonPressed;


        #region Public Methods

        /// <summary>
        /// Wires the button to OnQuickSpinButtonPressed. The controller calls this from
        /// ViewDidLoad, so the click delegate is registered once per load.
        /// </summary>
        internal void Init()
        {
            _quickSpinButton.RegisterOnClickDelegate(OnQuickSpinButtonPressed);
        }

        #endregion

        #region Private Methods

        private void OnQuickSpinButtonPressed()
        {
            QuickSpinButtonPressed.InvokeIfNotNull(this);
        }

        #endregion

        #region View Members

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }
        #endregion
    }
}
