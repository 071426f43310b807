// Stand-in for the Unity player: the prefab content of tournaments, fast play and the leaderboards that the game's code
// looks up and no file holds (names and texts are placeholders).
using System.Collections.Generic;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;
using UnityEngine.StandIn;
using UnityEngine;

namespace Player
{
    public static partial class Program
    {
        private static void DescribeTournaments()
        {
            // The leaderboards menu holds a tab button for each of its tab categories, in the categories' order.
            Engine.PrefabContents[typeof(LeaderboardsTabView)] = view =>
            {
                var tabs = new List<UIButton>();
                foreach (var tab in new[] { "CHAMPIONSHIP", "HEAD TO HEAD" })
                {
                    var button = new GameObject("Tab " + tab, typeof(BoxCollider), typeof(UIButton));
                    button.transform.SetParent(view.transform, false);
                    new GameObject("Label", typeof(UILabel)).transform.SetParent(button.transform, false);
                    button.GetComponentInChildren<UILabel>().text = tab;
                    tabs.Add(button.GetComponent<UIButton>());
                }
                typeof(LeaderboardsTabView).GetField("_tabs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, tabs);
            };
        }
    }
}
