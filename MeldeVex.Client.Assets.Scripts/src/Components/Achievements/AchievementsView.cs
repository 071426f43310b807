/*
 * Shows the achievements screen and turns its input into events for a controller. It exposes
 * serialized anchors where the controller places the scroll lists, the loading animation and the
 * help button. Tab clicks and the hardware back press are raised as internal events. Two badge
 * properties keep each claim count and its label in step. Init must run before the tabs respond:
 * it sets the panel depth, binds each tab button to a tab type by its list index, and hides both
 * badges until counts are pushed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
    public class AchievementsView : View
    {
        /// <summary>
        /// Each event is raised through InvokeIfNotNull, so a press with no subscriber does
        /// nothing.
        /// </summary>
        internal event EventHandler BackButtonPressed;
        internal event EventHandler MainAchievementsTabPressed;
        internal event EventHandler DailyAchievementsTabPressed;

        /// <summary>
        /// Values double as tab indexes into the serialized tab list and the tab controller.
        /// </summary>
        public enum AchievementTabType
        {
            Main,
            DailyMissions
        };

        /// <summary>
        /// Assigned in the Unity inspector; the tab list's order is significant because Init casts
        /// each index to a tab type.
        /// </summary>
        [SerializeField] private Transform _scrollViewsSpawnContainer;
        [SerializeField] private Transform _loadingAnimationSpawnContainer;
        [SerializeField] private UIWidget _helpButtonSpawnContainer;
        [SerializeField] private List<UIButton> _tabs;
        [SerializeField] AnimaticCollection _animaticCollection;

        [SerializeField] UILabel _missionsNotificationBadge;
        [SerializeField] UILabel _dailyNotificationBadge;

        /// <summary>
        /// Backing counts for the badge properties; write them only through the properties so the
        /// labels stay in sync.
        /// </summary>
        int _missionsToClaim;
        int _dailyToClaim;

        internal List<UIButton> Tabs { get { return _tabs; } }

        internal Transform LoadingAnimAnchor { get { return _loadingAnimationSpawnContainer; } }

        internal UIWidget HelpButtonSpawnContainer { get { return _helpButtonSpawnContainer; } }

        internal Transform ScrollViewsSpawnContainer
        { get { return _scrollViewsSpawnContainer; } }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        /// <summary>
        /// Setting the count also refreshes the badge text and shows the badge only when the count
        /// is above zero.
        /// </summary>
        internal int MissionsToClaim
        {
            get { return _missionsToClaim; }
            set
            {
                _missionsToClaim = value;
                _missionsNotificationBadge.text = value.ToString();
                _missionsNotificationBadge.SafeSetActive(_missionsToClaim > 0);
            }
        }

        /// <summary>
        /// Works like MissionsToClaim. For example, setting 3 shows "3", and setting 0 writes "0"
        /// but hides the badge.
        /// </summary>
        internal int DailyToClaim
        {
            get { return _dailyToClaim; }
            set
            {
                _dailyToClaim = value;
                _dailyNotificationBadge.text = value.ToString();
                _dailyNotificationBadge.SafeSetActive(_dailyToClaim > 0);
            }
        }

        public void Init()
        {
            BaseDepth = UISettings.BaseDepths.PlayerHeaderDepths.AchievementsDepth;

            // Tabs are bound to enum values by list index, so the serialized tab order must match
            // the AchievementTabType order.
            WoFDebug.Assert(_tabs.Count == Enum.GetValues(typeof(AchievementTabType)).Length);
            // With two tabs, index 0 binds to Main and index 1 to DailyMissions.
            for (var i = 0; i < _tabs.Count; i++)
            {
                SetOnClickDelegate(_tabs[i], (AchievementTabType)i);
            }

            // Badges start hidden until the controller pushes the first counts.
            _missionsNotificationBadge.SafeSetActive(false);
            _dailyNotificationBadge.SafeSetActive(false);
        }

        private void SetOnClickDelegate(UIButton button, AchievementTabType tabType)
        {
            // A tab type without a case here gets no click delegate, so a new enum value also
            // needs a case.
            switch (tabType)
            {
                case AchievementTabType.Main:
                    button.RegisterOnClickDelegateIfButtonNotNull(OnMainAchievementsTabPressed);
                    break;
                case AchievementTabType.DailyMissions:
                    button.RegisterOnClickDelegateIfButtonNotNull(OnDailyAchievementsTabPressed);
                    break;
            }
        }

        /// <summary>
        /// Only raises BackButtonPressed; the subscribed controller decides what closing means.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnMainAchievementsTabPressed()
        {
            MainAchievementsTabPressed.InvokeIfNotNull(this);
        }

        private void OnDailyAchievementsTabPressed()
        {
            DailyAchievementsTabPressed.InvokeIfNotNull(this);
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            // The serialized animatic collection serves as both the intro and the outro animation.
            get { return _animaticCollection; }
        }

        internal Transform GetTutorialTarget()
        {
            // The first tab is the Main (lifetime) tab, which the tutorial arrow points at; a
            // missing button yields no target.
            return _tabs[0] != null ? _tabs[0].transform : null;
        }
    }
}
