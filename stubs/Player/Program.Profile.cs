// Stand-in for the Unity player: its part in the profile jobs. A launch may hand the game a link (a deep link), as
// Android's activity hands the game the link it was opened with; the player takes it from the LAUNCH_LINK setting.
using System;
using System.Reflection;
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
            HandInLaunchLink();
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
