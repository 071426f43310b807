/*
 * Holds the crafting screen's tab buttons, the help-button and loading-animation anchors and the
 * intro/outro animatic, and turns button presses into events. Init sets the base depth, checks
 * that there is one button per tab category, and binds the first button to PrizePlansTabPressed
 * and the second to RedeemedPrizesTabPressed. The hardware back key is answered by raising
 * BackButtonPressed for the controller to handle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingView : View
    {
        [SerializeField]
        private List<UIButton> _tabs;

        [SerializeField]
        private Transform _loadingAnimationSpawnContainer;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        [SerializeField]
        private UIWidget _helpButtonSpawnContainer;

        internal event EventHandler BackButtonPressed;

        internal event EventHandler PrizePlansTabPressed;

        internal event EventHandler RedeemedPrizesTabPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse => HardwareBackButtonSupport.Respond;

        public override ISkippableIntroOutro IntroOutroAnimation => _animaticCollection;

        internal UIWidget HelpButtonSpawnContainer => _helpButtonSpawnContainer;

        internal List<UIButton> Tabs => _tabs;

        internal Transform LoadingAnimAnchor => _loadingAnimationSpawnContainer;

        internal void Init()
        {
            BaseDepth = UISettings.BaseDepths.CraftingDepths.CraftingMenuBaseDepth;
            // The button count must match the number of CraftingTabCategory values. Buttons 0 and
            // 1 below are bound by position, so the list order decides which button opens which
            // tab.
            WoFDebug.Assert(_tabs.Count == Enum.GetValues(typeof(CraftingConstants.CraftingTabCategory)).Length, "Incorrect number of UIButton tabs in the view");

            _tabs[0].RegisterOnClickDelegateIfButtonNotNull(OnPrizePlansTabPressed);
            _tabs[1].RegisterOnClickDelegateIfButtonNotNull(OnRedeemedPrizesTabPressed);
        }

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnPrizePlansTabPressed()
        {
            PrizePlansTabPressed.InvokeIfNotNull(this);
        }

        private void OnRedeemedPrizesTabPressed()
        {
            RedeemedPrizesTabPressed.InvokeIfNotNull(this);
        }
    }
}
