// Stand-in for the Unity player: the prefab content of tournaments, fast play and the leaderboards that the game's code
// looks up and no file holds (names and texts are placeholders).
using System.Collections.Generic;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.EventLobby;
using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.PatSays;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using UnityEngine.StandIn;
using UnityEngine;

namespace Player
{
    public static partial class Program
    {
        private static void DescribeTournaments()
        {
            // The leaderboards menu holds a tab button for each of its tab categories, in the categories' order.
            Engine.PrefabContents[typeof(LeaderboardsTabView)] = view => Tabs(view, "_tabs", "CHAMPIONSHIP", "HEAD TO HEAD");
            // The event lobby has one tab, the daily events, whose rows each hold two tiles.
            Engine.PrefabContents[typeof(EventLobbyView)] = view => Tabs(view, "_tabs", "DAILY");
            Engine.PrefabContents[typeof(EventTileRowView)] = view => Slots<Transform>(view, "_tileTransforms", 2);
            // The daily tab's rows stand in its table, inside its scroll view; a tile drags that scroll view.
            Engine.PrefabContents[typeof(EventLobbyDailyView)] = view =>
                ((Component)Field(view, "_table")).transform.SetParent(((Component)Field(view, "_scrollView")).transform, false);
            Engine.PrefabContents[typeof(EventTileView)] = view => view.gameObject.AddComponent<UIDragScrollView>();
            // A tournament's leaderboards have a tab for everyone and one for friends, and show the top three prizes.
            Engine.PrefabContents[typeof(TournamentLeaderboardsView)] = view =>
            {
                Tabs(view, "_tabs", "GLOBAL", "FRIENDS");
                Slots<UISprite>(view, "_prizesSprite", 3);
                Slots<UILabel>(view, "_prizesQuantity", 3);
            };
            // Their boards' grid spans its widget: a cell is as wide as the grid's widget.
            Engine.PrefabContents[typeof(TournamentLeaderboardScrollView)] = view =>
                ((Component)Field(view, "_grid")).gameObject.AddComponent<UIWidget>();
            // A board's entry is a widget that stretches to the grid's width.
            Engine.PrefabContents[typeof(TournamentLeaderboardEntryView)] = view => view.gameObject.AddComponent<MeldeVex.Client.Assets.Scripts.Utilities.GridCellStretch>();
            // The host's speech bubble (shown where a board is unavailable) is a widget, anchored where it is placed.
            Engine.PrefabContents[typeof(PatSaysView)] = view => view.gameObject.AddComponent<UIWidget>();
            // The head-to-head board's grid spans its widget: a cell is as wide as the grid's widget.
            Engine.PrefabContents[typeof(SocialChallengeLeaderboardsScrollView)] = view =>
                ((Component)Field(view, "_scrollGrid")).gameObject.AddComponent<UIWidget>();
            // The championship board shows the top three ranks' first prizes, each an icon and a quantity.
            Engine.PrefabContents[typeof(WorldTourLeaderboardsScrollView)] = view =>
            {
                Slots<UISprite>(view, "_prizeCommodityIcons", 3);
                Slots<UILabel>(view, "_prizeQuantityLabels", 3);
            };
        }

        /// <summary>Fills the view's list field with a tab button for each name, labelled with it.</summary>
        private static void Tabs(Component view, string field, params string[] names)
        {
            var tabs = new List<UIButton>();
            foreach (var name in names)
            {
                var button = new GameObject("Tab " + name, typeof(BoxCollider), typeof(UIButton));
                button.transform.SetParent(view.transform, false);
                new GameObject("Label", typeof(UILabel)).transform.SetParent(button.transform, false);
                button.GetComponentInChildren<UILabel>().text = name;
                tabs.Add(button.GetComponent<UIButton>());
            }
            view.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, tabs);
        }

        /// <summary>Fills the view's list field with count new objects under it, each holding a T.</summary>
        private static List<T> Slots<T>(Component view, string field, int count) where T : Component
        {
            var slots = new List<T>();
            for (var i = 0; i < count; i++)
            {
                var slot = new GameObject(field + i, typeof(T));
                slot.transform.SetParent(view.transform, false);
                slots.Add(slot.GetComponent<T>());
            }
            view.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, slots);
            return slots;
        }
    }
}
