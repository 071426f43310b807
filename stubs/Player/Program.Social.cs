// Stand-in for the Unity player: what the social suite's prefabs hold that its code looks up and no file holds (see
// Program.cs).
using System.Linq;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialLandingButtonContent;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Program
    {
        /// <summary>
        /// Each button of the social landing screen holds the label naming it; the friends button's content holds three
        /// avatar slots, each with its player's name and an add button (named for its slot).
        /// </summary>
        private static void DescribeSocial()
        {
            Engine.PrefabContents[typeof(SocialLandingButtonView)] = view =>
                ((Component)SocialField(view, "_featureButtonLabel")).transform.SetParent(((Component)SocialField(view, "_featureButton")).transform, false);
            Engine.PrefabContents[typeof(SocialLandingButtonFriendsContentView)] = view =>
            {
                var slots = Enumerable.Range(0, 3).Select(i => new GameObject("Avatar" + i, typeof(UIWidget))).ToArray();
                foreach (var slot in slots) slot.transform.SetParent(view.transform, false);
                SetSocialField(view, "_avatarRoots", slots.Select(s => s.GetComponent<UIWidget>()).ToArray());
                SetSocialField(view, "_playerNameLabels", slots.Select(s => Child(s, "Name", typeof(UILabel)).GetComponent<UILabel>()).ToArray());
                SetSocialField(view, "_addButtons", slots.Select((s, i) => Child(s, "Add" + i, typeof(UIButton), typeof(BoxCollider)).GetComponent<UIButton>()).ToArray());
            };
        }

        private static GameObject Child(GameObject parent, string name, params System.Type[] components)
        {
            var child = new GameObject(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static object SocialField(Component view, string name) => view.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);

        private static void SetSocialField(Component view, string name, object value) => view.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, value);
    }
}
