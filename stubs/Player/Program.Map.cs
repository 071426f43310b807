// Stand-in for the Unity player: what the world tour map's prefabs hold that the map's code looks up and no file
// holds (see Program.cs).
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Program
    {
        /// <summary>
        /// The world tour map view's spawn containers for its buttons panel and footer are widgets, to whose size the map
        /// fits the views it places in them; each button of the panel holds the label naming its feature. A help button
        /// (the inbox's, among others) is a sprite, sized to the container it is placed in.
        /// </summary>
        private static void DescribeMap()
        {
            var map = Resources.Load<GameObject>("Views/WorldTourMenuUIView").GetComponent<WorldTourMenuUIView>();
            map.ButtonsPanelSpawnContainer.gameObject.AddComponent<UIWidget>();
            map.NavigationFooterSpawnContainer.gameObject.AddComponent<UIWidget>();
            foreach (var button in new[] { typeof(WorldTourMenuPanelButtonView), typeof(WorldTourMenuPanelStoreButtonView), typeof(WorldTourMenuPanelSpecialDestinationButtonView) })
                Engine.PrefabContents[button] = view => ((Component)PanelButtonField(view, "_buttonNameLabel")).transform.SetParent(((Component)PanelButtonField(view, "_button")).transform, false);
            Engine.PrefabContents[typeof(HelpButtonView)] = view => ((Component)Field(view, "_helpButton")).gameObject.AddComponent<UISprite>();
        }

        private static object PanelButtonField(Component view, string name) =>
            typeof(WorldTourMenuPanelButtonView).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
    }
}
