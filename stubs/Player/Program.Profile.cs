// Stand-in for the Unity player: its part in the profile jobs. A launch may hand the game a link (a deep link), as
// Android's activity hands the game the link it was opened with; the player takes it from the LAUNCH_LINK setting.
using System;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.Achievements;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile.ProfileSections;
using UnityEngine;

namespace Player
{
    public static partial class Program
    {
        /// <summary>What the profile jobs' views need of their prefabs, and the launch's link.</summary>
        private static void DescribeProfile()
        {
            DescribeProfileStats();
            DescribeAchievementTabs();
            // A claimed reward's flight to its counter (the quick reward view's particle) draws on a panel of its own.
            ((Component)Field(Resources.Load<GameObject>("Views/QuickRewardView").GetComponent<MeldeVex.Client.Assets.Scripts.Components.RewardMoments.RewardView>(), "_transferParticlePrefab")).gameObject.AddComponent<UIPanel>();
            HandInLaunchLink();
            PresentGoogleAuthHelper();
            PresentNotificationSettings();
        }

        /// <summary>
        /// The profile's stats section shows each group of stats in a cell of the entry cell prefab, which holds a
        /// sub-entry for each stat of a group (three), each with its title, icon (a sprite or a texture) and value.
        /// </summary>
        private static void DescribeProfileStats()
        {
            var section = Resources.Load<GameObject>("Views/UserStatsSectionContentView").GetComponent<UserStatsSectionContentView>();
            var cell = (UserStatsSectionEntryCell)Field(section, "_entryCellPrefab");
            var subEntries = new UserStatsSectionEntryCell.UserStatsSectionEntryCellSubEntry[3];
            for (int i = 0; i < subEntries.Length; i++)
            {
                var entry = subEntries[i] = new UserStatsSectionEntryCell.UserStatsSectionEntryCellSubEntry();
                var parts = new (string field, System.Type type)[] { ("_titleLabel", typeof(UILabel)), ("_iconSprite", typeof(UISprite)), ("_texture", typeof(UITexture)), ("_valueLabel", typeof(UILabel)) };
                foreach (var (field, type) in parts)
                {
                    var part = new GameObject("Stat" + i + field, type);
                    part.transform.SetParent(cell.transform, false);
                    entry.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(entry, part.GetComponent(type));
                }
            }
            typeof(UserStatsSectionEntryCell).GetField("_subEntries", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cell, subEntries);
        }

        /// <summary>
        /// The achievements view holds a tab button for each of its tabs, in their order (the main list, then the daily
        /// missions), each named by its label; a tab's list grid is a widget.
        /// </summary>
        private static void DescribeAchievementTabs()
        {
            var view = Resources.Load<GameObject>("Views/AchievementsView").GetComponent<AchievementsView>();
            var tabs = new System.Collections.Generic.List<UIButton>();
            foreach (var (name, text) in new[] { ("MainTab", "ACHIEVEMENTS"), ("DailyMissionsTab", "DAILY MISSIONS") })
            {
                var tab = new GameObject(name, typeof(UIButton), typeof(BoxCollider));
                tab.transform.SetParent(view.transform, false);
                new GameObject("Label", typeof(UILabel)).transform.SetParent(tab.transform, false);
                tab.GetComponentInChildren<UILabel>().text = text;
                tabs.Add(tab.GetComponent<UIButton>());
            }
            typeof(AchievementsView).GetField("_tabs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, tabs);
            // The view is a widget on its controller's panel, which stands above the player header's.
            view.gameObject.AddComponent<UIWidget>();
            // A tab's list grid is anchored in its scroll view (a widget), which the list re-anchors when the Google Play
            // achievements header is hidden.
            Resources.Load<GameObject>("Views/AchievementsScrollView").GetComponent<AchievementsScrollView>().ScrollGrid.gameObject.AddComponent<UIWidget>();
        }

        /// <summary>
        /// The link the launch hands in goes, as the native side sends it, to the platform object's HandleNativeOpenUrl,
        /// once the game listens for links (its GameManager has begun its first state).
        /// </summary>
        private static void HandInLaunchLink()
        {
            var link = Environment.GetEnvironmentVariable("LAUNCH_LINK");
            if (string.IsNullOrEmpty(link)) return;
            var launch = new GameObject("LaunchLink").AddComponent<LaunchLink>();
            launch.Link = link;
            UnityEngine.Object.DontDestroyOnLoad(launch);
        }

        private class LaunchLink : MonoBehaviour
        {
            public string Link;

            private void Update()
            {
                if (GameState == null) return;
                GameObject.Find("CymetecPlatform").SendMessage("HandleNativeOpenUrl", Link, SendMessageOptions.RequireReceiver);
                Destroy(gameObject);
            }
        }
    }
}
