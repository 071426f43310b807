/*
 * Exposes the leaderboards screen's serialized tab buttons, loading-animation anchor, help-button
 * container and intro/outro animatics to its controller, and turns button clicks into events. Init
 * wires each tab button by using the tab category value as its index into the serialized list, so
 * it has to run before tab clicks can reach the controller. The private click handlers and the
 * back-button override each raise one event with this view as sender.
 * LeaderboardsTabViewController subscribes to these events in ViewDidAppear and unsubscribes in
 * ViewWillDisappear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Leaderboards;


using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Components.LoadingAnimation;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;

namespace MeldeVex.Client.Assets.Scripts.Components.Leaderboards
{
    /// <summary>
    /// Top-level leaderboards view that turns tab button clicks and the back button into events for
    /// its controller.
    /// </summary>
    public class LeaderboardsTabView : View
    {
        #region Events

        /// <summary>
        /// Raised from OnBackButtonPressed; the controller responds by hiding the tutorial prompt
        /// and calling its DismissView delegate.
        /// </summary>
        internal event EventHandler BackButtonPressed;
        /// <summary>
        /// Raised when the button at index WheelChampionship is clicked; the controller then
        /// activates that same index in its TabController.
        /// </summary>
        internal event EventHandler WheelChampionshipLeaderboardTabPressed;
        internal event EventHandler HeadToHeadLeaderboardTabPressed;

        #endregion Events

        #region Properties

        /// <summary>
        /// Always Respond, so this view opts in to handling the hardware back button.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        internal UIWidget HelpButtonSpawnContainer
        {
            get { return _helpButtonSpawnContainer; }
        }

        /// <summary>
        /// Returns the list the inspector fills; the controller hands it to TabController alongside
        /// the content controllers, which it builds in the same category order.
        /// </summary>
        internal List<UIButton> Tabs
        {
            get { return _tabs; }
        }

        internal Transform LoadingAnimAnchor
        {
            get { return _loadingAnimationSpawnContainer; }
        }

        #endregion Properties

        #region Unity Fields

        /// <summary>
        /// Order must follow the LeaderboardsTabCategory values, since both Init and the
        /// controller's tab handlers use a category's integer value as a button index.
        /// </summary>
        [SerializeField]
        private List<UIButton> _tabs;

        [SerializeField]
        private Transform _loadingAnimationSpawnContainer;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        [SerializeField]
        private UIWidget _helpButtonSpawnContainer;

        #endregion Unity Fields

        #region Internal API

        internal void Init()
        {
            // Depth is reset before the tabs are wired up.
            BaseDepth = 0;

            // One serialized tab button is expected per tab category, in enum order; a mismatch
            // makes the casts below pick the wrong button or go out of range.
            WoFDebug.Assert(_tabs.Count == Enum.GetValues(typeof(LeaderboardsConstants.LeaderboardsTabCategory)).Length, "Incorrect number of UIButton tabs in the view");

            // The category value doubles as the button index, e.g. HeadToHead (1) wires the second
            // button.
            _tabs[(int)LeaderboardsConstants.LeaderboardsTabCategory.WheelChampionship].RegisterOnClickDelegateIfButtonNotNull(OnWheelChampionshipTabPressed);
            _tabs[(int)LeaderboardsConstants.LeaderboardsTabCategory.HeadToHead].RegisterOnClickDelegateIfButtonNotNull(OnHeadToHeadTabPressed);
        }

        #endregion Internal API

        #region Public API

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        public override ISkippableIntroOutro IntroOutroAnimation 
        { 
            get { return _animaticCollection; }
        }

        #endregion Public API

        #region Private Methods

        /// <summary>
        /// Relays a tab click as an event rather than switching tabs here, so tab switching stays
        /// with the controller's TabController.
        /// </summary>
        private void OnWheelChampionshipTabPressed()
        {
            WheelChampionshipLeaderboardTabPressed.InvokeIfNotNull(this);
        }

        private void OnHeadToHeadTabPressed()
        {
            HeadToHeadLeaderboardTabPressed.InvokeIfNotNull(this);
        }

        #endregion Private Methods
    }
}
