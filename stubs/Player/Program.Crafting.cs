// Stand-in for the Unity player: what the crafting menu's prefabs hold that the game's code looks up and no file
// holds (buttons with their labels, tab lists, table columns); names and texts are placeholders.
using System.Collections.Generic;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.Crafting;
using UnityEngine.StandIn;
using UnityEngine;

namespace Player
{
    public static partial class Program
    {
        /// <summary>
        /// The crafting menu holds a tab button for each of its tabs (prize plans, redeemed prizes), each labelled and
        /// touched through its collider; so is each prize plan's redeem button.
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
