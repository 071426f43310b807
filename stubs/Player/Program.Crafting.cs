// Stand-in for the Unity player: what the prefabs of crafting and letter packs hold that the game's code looks up and
// no file holds (buttons with their labels and handlers, the menu's tab list, the pack-opening table's columns, the prize
// plans popup's cell containers); names and texts are placeholders.
using System.Collections.Generic;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.Crafting;
using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using UnityEngine.StandIn;
using UnityEngine;

namespace Player
{
    public static partial class Program
    {
        /// <summary>
        /// The crafting menu holds a tab button for each of its tabs (prize plans, redeemed prizes), each labelled and
        /// touched through its collider; so is each prize plan's redeem button. The buttons to the letter packs, to open
        /// a pack and to close the views are labelled; the pack-opening view's table holds its columns.
        /// </summary>
        private static void DescribeCrafting()
        {
            Engine.PrefabContents[typeof(CraftingView)] = view =>
                CraftingSet(view, "_tabs", new List<UIButton> { CraftingButton(view.transform, "PrizePlansTab", "PRIZE PLANS"), CraftingButton(view.transform, "RedeemedPrizesTab", "REDEEMED") });
            // A prize plan's redeem button is labelled and touched through its collider.
            Engine.PrefabContents[typeof(CraftingPrizePlanView)] = view =>
            {
                var redeem = (UIButton)view.GetType().GetField("_redeemButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
                redeem.gameObject.AddComponent<BoxCollider>();
                CraftingLabel(redeem.transform, "CRAFT");
            };
            // The prize plans tab's button to the letter packs is labelled.
            Engine.PrefabContents[typeof(CraftingPrizePlansTabView)] = view =>
                CraftingLabel(((Component)view.GetType().GetField("_getMoreLettersButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).transform, "GET LETTERS");
            // The popup announcing new prize plans has a labelled close button and a container for each of its (up to
            // four) plans' cells.
            Engine.PrefabContents[typeof(CraftingPrizePlanPopupView)] = view =>
            {
                CraftingLabel(((Component)view.GetType().GetField("_closeButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).transform, "CLOSE");
                var cells = new List<Transform>();
                for (var i = 0; i < 4; i++)
                {
                    cells.Add(new GameObject("Cell" + i).transform);
                    cells[i].SetParent(view.transform, false);
                }
                CraftingSet(view, "_cellContainers", cells);
            };
            // A letter pack's open button, labelled, calls its view's handler for it.
            Engine.PrefabContents[typeof(CraftingGachaItemView)] = view =>
            {
                var open = (UIButton)view.GetType().GetField("_openButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
                open.gameObject.AddComponent<BoxCollider>();
                open.onClick.Add(new EventDelegate((MonoBehaviour)view, "OpenButtonPressedHandler"));
                CraftingLabel(open.transform, "OPEN");
            };
            // The pack-opening view's table lays the letters out three to a row; its close button is labelled.
            Engine.PrefabContents[typeof(CraftingGachaPackOpeningAnimationView)] = view =>
            {
                ((UITable)view.GetType().GetField("_scrollTable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).columns = 3;
                CraftingLabel(((Component)view.GetType().GetField("_closeButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).transform, "CLOSE");
            };
        }

        /// <summary>A button under the parent with a label naming it, touched through its collider.</summary>
        private static UIButton CraftingButton(Transform parent, string name, string text)
        {
            var button = new GameObject(name, typeof(BoxCollider), typeof(UIButton));
            button.transform.SetParent(parent, false);
            CraftingLabel(button.transform, text);
            return button.GetComponent<UIButton>();
        }

        /// <summary>Gives a button (or any object) a label under it with this text.</summary>
        private static void CraftingLabel(Transform parent, string text)
        {
            var label = new GameObject("Label", typeof(UILabel));
            label.transform.SetParent(parent, false);
            label.GetComponent<UILabel>().text = text;
        }

        private static void CraftingSet(object o, string name, object value) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
    }
}
