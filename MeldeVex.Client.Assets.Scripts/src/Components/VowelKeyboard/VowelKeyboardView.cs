/*
 * A vowel button grid that extends the generic button collection with a back button, per-button
 * cost labels and bulk enabling or disabling of letters. A back press, from the on-screen button
 * or hardware back, raises BackButtonPressed for the controller to forward. Whether hardware back
 * is answered or absorbed follows whether the back button is enabled, so hiding the back button
 * also makes the hardware key do nothing.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard
{
    public class VowelKeyboardView : GenericButtonCollectionView<Letter>
    {
        public event EventHandler BackButtonPressed;

        #region [Editor Exposed Fields]

        [UnityEngine.SerializeField]
        private UIButton _backButton;

        [UnityEngine.SerializeField] 
        private UnityEngine.GameObject _backButtonParent;

        #endregion

        #region [Properties]

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            // Respond while the back button is enabled, Absorb otherwise. SetBackButtonActive
            // keeps this flag in step with the button's visibility.
            get { return IsBackButtonEnabled ? View.HardwareBackButtonSupport.Respond : View.HardwareBackButtonSupport.Absorb; }
        }

        public override bool BlockInputWhileAnimating
        {
            get { return true; }
        }

        private bool IsBackButtonEnabled { get; set; }

        #endregion [Properties]

        #region [MonoBehaviour Methods]

        protected override void OnAwake()
        {
            base.OnAwake();
            // Base depth 50 is set here, and the back button starts enabled until a spec changes
            // it.
            BaseDepth = 50;
            IsBackButtonEnabled = true;
            // The on-screen button calls the same override that hardware back uses, so both raise
            // the same event.
            _backButton.RegisterOnClickDelegate(OnBackButtonPressed);
        }

        #endregion [MonoBehaviour Methods]

        #region [View Methods]

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        #endregion [View Methods]

        #region [Public Methods]

        /// <summary>
        /// Starts from all disabled, then enables only the listed letters; SetDisabledLetters below
        /// does the inverse. For example, [A, E] leaves only A and E pressable.
        /// </summary>
        public void SetEnabledLetters(List<Letter> enabledLetters)
        {
            DisableAll();
            foreach (Letter l in enabledLetters)
            {
                EnableButton(l);
            }
        }

        public void SetDisabledLetters(List<Letter> disabledLetters)
        {
            EnableAll();
            foreach (var l in disabledLetters)
            {
                DisableButton(l);
            }

        }

        #endregion [Public Methods]

        internal void SetBackButtonActive(bool show)
        {
            IsBackButtonEnabled = show;
            _backButtonParent.SafeSetActive(show);
        }

        internal void SetCostValue(int cost, CurrencySymbolType symbolType)
        {
            // The cost is formatted once in long form, and every button gets that same text as its
            // alternate label.
            var costText = cost.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Long, symbolType);
            foreach (var buttonKVP in ButtonDic)
            {
                buttonKVP.Value.SetLabelAltText(costText);
            }
        }

        /// <summary>
        /// Only shows or hides the alternate labels. Their text comes from SetCostValue.
        /// </summary>
        internal void SetCostLabelActive(bool show)
        {
            foreach (var buttonKVP in ButtonDic)
            {
                buttonKVP.Value.SetLabelAltActive(show);
            }
        }
    }
}
