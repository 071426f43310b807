/*
 * Defines the lobby screen's widgets and the tab-press event args. The view exposes its tab
 * buttons and containers to its controller and raises BackButtonPressed and TabPressed. It has
 * write-only setters for the results badge and for enabling all tabs at once. Init hooks only the
 * first tab button, which reports index 0.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using System.Collections.Generic;
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    /// <summary>
    /// Carries the index of the pressed tab, which the controller passes to its tab switching.
    /// </summary>
    public class TabPressedEventArgs : EventArgs
    {
        public TabPressedEventArgs(int index)
        {
            TabIndex = index;
        }

        public int TabIndex { get; private set; }
    }

    public class EventLobbyView : View
    {
        [SerializeField] private List<UIButton>  _tabs;
        [SerializeField] private UIWidget        _tabContentContainer;
        [SerializeField] private Transform       _resultsBadgeParent;
        [SerializeField] private UILabel         _resultsBadgeQuantity;
        [SerializeField] private Transform       _loadingParent;
        [SerializeField] private UIWidget        _helpButtonSpawnContainer;

        internal event EventHandler BackButtonPressed;
        internal event EventHandler<TabPressedEventArgs> TabPressed;

        internal Transform LoadingParent              => _loadingParent;
        internal UIWidget  TabContentContainer        => _tabContentContainer;
        internal UIWidget  HelpButtonSpawnContainer   => _helpButtonSpawnContainer;
        internal List<UIButton> Tabs                  => _tabs;

        /// <summary>
        /// Writes the count to the label and shows the badge only for positive values. A value of 3
        /// shows "3", while 0 writes "0" but hides the badge.
        /// </summary>
        internal int         ResultsBadge 
        { 
            set
            {
                _resultsBadgeQuantity.text = value.ToString();
                _resultsBadgeParent.gameObject.SafeSetActive(value > 0);
            }
        }

        internal bool TabsEnabled
        {
            set
            {
                // Every button in the list is switched, so setting false blocks all tab presses at
                // once.
                foreach (var tab in Tabs)
                {
                    tab.isEnabled = value;
                }
            }
        }

        internal void Init()
        {
            Tabs[0].RegisterOnClickDelegateIfButtonNotNull(OnDailyTabPressed);
            // The loading holder starts hidden. The controller reads its active state to decide
            // whether back navigation is allowed.
            _loadingParent.gameObject.SafeDeactivate();
        }

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnDailyTabPressed()
        {
            TabPressed.InvokeIfNotNull(this, new TabPressedEventArgs(0));
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse =>
            HardwareBackButtonSupport.Respond;
    }
}
