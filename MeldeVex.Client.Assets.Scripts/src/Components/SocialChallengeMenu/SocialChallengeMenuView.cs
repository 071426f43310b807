/*
 * A menu view with tab buttons, a history badge and an intro/outro animatic, which turns tab
 * clicks and hardware back presses into the BackButtonPressed and TabPressed events for its
 * controller. Init must run before tab clicks are reported. It sets the base depth and hooks the
 * Active and History tabs by indexing the serialized tab list with the navigation enum values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.EventLobby;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Configuration;
using MeldeVex.Common.Models.TurnBasedAsync;
using BoxCollider = UnityEngine.BoxCollider;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeMenuView : View
    {

        #region Properties

        #region Editor Fields

        [SerializeField] public UIWidget HelpButtonSpawnContainer;
        
        /// <summary>
        /// Tabs are indexed by SocialFeatureNavigationTab values cast to int, so the order of this
        /// list in the editor must match that enum.
        /// </summary>
        [HeaderAttribute("Tabs")]
        [SerializeField] private List<UIButton> _tabs;
        [SerializeField] private UIWidget _tabContentContainer;
        
        [SerializeField] private Transform _historyBadgeParent;
        [SerializeField] private UILabel _historyBadgeQuantity;

        [SerializeField] private AnimaticCollection _animaticCollection;

        #endregion

        internal event EventHandler BackButtonPressed;
        internal event EventHandler<TabPressedEventArgs> TabPressed;
        
        #endregion
        
        #region Accessors

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        internal UIWidget TabContentContainer   { get { return _tabContentContainer; } }
        internal List<UIButton> Tabs            { get { return _tabs; } }


        /// <summary>
        /// Write-only. The label always takes the value, but the badge is shown only for positive
        /// counts. Example: 3 shows "3"; 0 hides the badge.
        /// </summary>
        internal int HistoryBadge
        {
            set
            {
                _historyBadgeQuantity.text = value.ToString();
                _historyBadgeParent.gameObject.SafeSetActive(value > 0);
            }
        }

        /// <summary>
        /// Write-only; enables or disables every tab together.
        /// </summary>
        internal bool TabsEnabled
        {
            set
            {
                foreach (UIButton tab in Tabs)
                {
                    tab.isEnabled = value;
                }
            }
        }

        #endregion
        
        #region Base Overrides

        /// <summary>
        /// Input is blocked while the intro or outro animates.
        /// </summary>
        public override bool BlockInputWhileAnimating
        {
            get { return true; }
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                return _animaticCollection;
            }
        }
        
        #endregion
        
        #region Components
        
        public void Init()
        {
            BaseDepth = 10;

            // The list needs an element at both enum indexes, or the indexer throws.
            Tabs[(int)SocialFeatureNavigationTab.Active].RegisterOnClickDelegateIfButtonNotNull(OnPlayTabPressed);
            Tabs[(int)SocialFeatureNavigationTab.History].RegisterOnClickDelegateIfButtonNotNull(OnHistoryTabPressed);
        }
        
        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        #endregion
        
        #region Event Handlers

        private void OnPlayTabPressed()
        {
            // The event arguments carry the tab as its enum value cast to int, which matches its
            // index in the tab list.
            TabPressed.InvokeIfNotNull(this, new TabPressedEventArgs((int)SocialFeatureNavigationTab.Active));
        }

        private void OnHistoryTabPressed()
        {
            TabPressed.InvokeIfNotNull(this, new TabPressedEventArgs((int)SocialFeatureNavigationTab.History));
        }
        #endregion
    }
}
