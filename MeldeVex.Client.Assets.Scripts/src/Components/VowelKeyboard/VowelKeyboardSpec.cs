/*
 * Bundles what the vowel keyboard applies each time it is shown: which letters start disabled,
 * whether the back button is on, and the cost text shown on every button with its currency symbol.
 * VowelKeyboardViewController.UpdateVowelKeyboard applies all five values in one pass.
 */
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using System.Collections.Generic;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard
{
    public class VowelKeyboardSpec
    {
        public VowelKeyboardSpec(List<Letter> disabledLetters, bool backButtonEnabled, bool costLabelsActive, CurrencySymbolType currencySymbol, int cost)
        {
            DisabledLetters = disabledLetters;
            BackButtonEnabled = backButtonEnabled;
            CostLabelsActive = costLabelsActive;
            CurrencySymbol = currencySymbol;
            Cost = cost;
        }

        /// <summary>
        /// Held by reference. When the spec is applied, every letter not in this list is enabled.
        /// </summary>
        public List<Letter> DisabledLetters { get; private set; }
        public bool BackButtonEnabled { get; private set; }
        public bool CostLabelsActive { get; private set; }
        public CurrencySymbolType CurrencySymbol { get; private set; }
        public int Cost { get; private set; }
    }
}
