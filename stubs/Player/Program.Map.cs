// Stand-in for the Unity player: what the world tour map's prefabs hold that the map's code looks up and no file
// holds (see Program.cs).
using System.Linq;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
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
        /// (the inbox's, among others) is a sprite, sized to the container it is placed in. The quick reward moment's
        /// particle, flying to its counter when a reward is claimed, draws on a panel of its own, as does the general
        /// reward moment's (a completed set's reward) and each particle of a gift box opened.
        /// </summary>
        private static void DescribeMap()
        {
            var map = Resources.Load<GameObject>("Views/WorldTourMenuUIView").GetComponent<WorldTourMenuUIView>();
            map.ButtonsPanelSpawnContainer.gameObject.AddComponent<UIWidget>();
            map.NavigationFooterSpawnContainer.gameObject.AddComponent<UIWidget>();
            // So are the player header's nodes for its ticket and diamond counters and its inbox button.
            var header = Resources.Load<GameObject>("Views/PlayerHeaderView").GetComponent<MeldeVex.Client.Assets.Scripts.Components.PlayerHeader.PlayerHeaderView>();
            foreach (var node in new[] { "_ticketsNode", "_diamondsNode", "_inboxNode" }) ((Transform)Field(header, node)).gameObject.AddComponent<UIWidget>();
            foreach (var button in new[] { typeof(WorldTourMenuPanelButtonView), typeof(WorldTourMenuPanelStoreButtonView), typeof(WorldTourMenuPanelSpecialDestinationButtonView) })
                Engine.PrefabContents[button] = view => ((Component)PanelButtonField(view, "_buttonNameLabel")).transform.SetParent(((Component)PanelButtonField(view, "_button")).transform, false);
            foreach (var moment in new[] { typeof(QuickRewardView), typeof(GeneralRewardView) })
                Engine.PrefabContents[moment] = view => ((Component)typeof(RewardView).GetField("_transferParticlePrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).gameObject.AddComponent<UIPanel>();
            // So does each of a gift box's rewards flying from the box opened: a commodity to its counter, a souvenir (of
            // each rarity) to its stamp, a souvenir's button as on the collectibles screen.
            Engine.PrefabContents[typeof(MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView.BoxOpenMomentView)] = view =>
            {
                var cell = Field(view, "_boxOpenMomentCellPrefab");
                foreach (var particle in new[] { "_rewardCommodityTransferParticlePrefab", "_souvenirTransferParticlePrefab", "_uncommonSouvenirTransferParticlePrefab", "_rareSouvenirTransferParticlePrefab" })
                    ((Component)Field(cell, particle)).gameObject.AddComponent<UIPanel>();
                DescribeSouvenirButton((MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.CollectibleButton)Field(cell, "_collectibleButtonPrefab"));
            };
            Engine.PrefabContents[typeof(HelpButtonView)] = view => ((Component)Field(view, "_helpButton")).gameObject.AddComponent<UISprite>();
            DescribeMapLocations(map);
            DescribeMapTransition(map);
            DescribeMapScrolling(map);
            // A souvenir's button on the collectibles screen (DescribeSouvenirButton).
            Engine.PrefabContents[typeof(MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.CollectibleScrollView)] = view =>
                DescribeSouvenirButton(((Transform)Field(Field(view, "_collectionCell"), "_collectiblePrefab")).GetComponent<MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.CollectibleButton>());
            // The special destination's menu places each souvenir's cell in a slot of its grid (six slots, as the view
            // counts by default); a cell's souvenir button is as the collectibles screen's.
            Engine.PrefabContents[typeof(MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Menu.SpecialDestinationMenuView)] = view =>
            {
                view.GetType().GetField("_collectibleGrid", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, Enumerable.Range(0, 6).Select(i => Part(view.transform, "Slot" + i)).ToList());
                DescribeSouvenirButton((MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.CollectibleButton)Field(Field(view, "_collectibleCellPrefab"), "_collectibleButtonPrefab"));
            };
            // There the coins a box brings are shown in the general reward view's variant the code names.
            Engine.Prefabs["Views/" + MeldeVex.Client.Assets.Scripts.Constants.SpecialDestinationSettings.CustomRewardViewName] = typeof(GeneralRewardView);
        }

        /// <summary>
        /// A location's map art (locked, unlocked or collected) holds its level nodes' anchors under "Nodes", named in level
        /// order (eighteen, the most levels a location of the server's has), the "mapBase" it is touched by, and its landmark's
        /// base and parent; the map's level node is a WorldTourMapLevelNode showing one of its four states.
        /// </summary>
        private static void DescribeMapLocations(WorldTourMenuUIView map)
        {
            foreach (var art in new[] { "location_locked", "location_unlocked", "location_collected" })
                Engine.PrefabsNamed[art] = location =>
                {
                    var nodes = Part(location.transform, "Nodes");
                    for (int i = 0; i < 18; i++) Part(nodes, "Node" + i.ToString("00"));
                    Part(location.transform, "mapBase").gameObject.AddComponent<BoxCollider>();
                    Part(location.transform, "landmarkBase");
                    Part(location.transform, "landmarkObjectParent");
                };
            var node = (Transform)Field(map.Map3DViewPrefab, "_progressionLevelNodePrefab");
            foreach (var state in new[] { "locked", "unlocked", "complete", "ripple" }) Part(node, state);
            node.gameObject.AddComponent<WorldTourMapLevelNode>();
        }

        /// <summary>
        /// The map screen's overlay for a location's new art (played where a level reached opens the next location): its
        /// one-second intro sends OnDoTransition midway, where the art is swapped; it holds the landmark's overlay element.
        /// </summary>
        private static void DescribeMapTransition(WorldTourMenuUIView map)
        {
            var overlay = ((Transform)Field(map.Map3DViewPrefab, "_completeCollectionTransitionOverlayPrefab")).gameObject;
            var effect = overlay.AddComponent(typeof(WorldTourMenuMapScreen).Assembly.GetType(typeof(WorldTourMenuMapScreen).Namespace + ".WorldTourMapTransitionEffect"));
            effect.GetType().GetField("_landmarkOverlayElement", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(effect, Part(overlay.transform, "landmarkOverlay"));
            var intro = new AnimationClip { name = "LocationTransition", length = 1f };
            intro.AddEvent(new UnityEngine.AnimationEvent { time = 0.5f, functionName = "OnDoTransition" });
            var animation = overlay.GetComponent<MeldeVex.Client.Assets.Scripts.Effects.UIAnimation>();
            typeof(MeldeVex.Client.Assets.Scripts.Effects.UIAnimation).GetField("_intro", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(animation, intro);
            typeof(MeldeVex.Client.Assets.Scripts.Effects.BaseAnimation).GetField("_targetAnim", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(animation, overlay.GetComponent<Animation>());
        }

        /// <summary>
        /// The map view's touch area passes a finger's press and release to the view; the map screen's camera looks at the
        /// map's plane from in front of it, whose collider (the plane a drag is followed on) spans the map; the starting,
        /// each regular and the final location are of a height, and a slide after a drag is slowed by friction.
        /// </summary>
        private static void DescribeMapScrolling(WorldTourMenuUIView map)
        {
            var touchArea = ((Component)Field(map, "_touchCollider")).gameObject.AddComponent<UIEventTrigger>();
            touchArea.onPress.Add(new EventDelegate(map, "OnTouchAreaPress"));
            touchArea.onRelease.Add(new EventDelegate(map, "OnTouchAreaRelease"));
            var screen = map.Map3DViewPrefab;
            screen.SceneCamera.transform.localPosition = new Vector3(0, 0, -100);
            ((Transform)Field(screen, "_mapPlaneCollider")).gameObject.AddComponent<BoxCollider>().size = new Vector3(10000, 10000, 0);
            foreach (var (name, value) in new[] { ("_startingLocationHeight", 20f), ("_locationHeight", 40f), ("_finalLocationHeight", 20f), ("_minFriction", 200f) })
                typeof(WorldTourMenuMapScreen).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, value);
        }

        /// <summary>A souvenir's button colours its own background sprite and marks its rarity (one marker for each rarity).</summary>
        private static void DescribeSouvenirButton(MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.CollectibleButton souvenir)
        {
            var button = souvenir.gameObject.AddComponent<UIButton>();
            button.tweenTarget = souvenir.gameObject;
            souvenir.gameObject.AddComponent<UISprite>();
            souvenir.gameObject.AddComponent<BoxCollider>();
            typeof(MeldeVex.Client.Assets.Scripts.Controls.Generic.GenericUiButton<string>).GetField("_button", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(souvenir, button);
            var markers = System.Enum.GetValues(typeof(MeldeVex.Common.Enums.Rarity)).Cast<object>().Select(r => Part(souvenir.transform, "Rarity" + r).gameObject).ToArray();
            souvenir.GetType().GetField("_rarityOnMarkers", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(souvenir, markers);
        }

        private static Transform Part(Transform parent, string name)
        {
            var part = new GameObject(name).transform;
            part.SetParent(parent, false);
            return part;
        }

        private static object PanelButtonField(Component view, string name) =>
            typeof(WorldTourMenuPanelButtonView).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
    }
}
