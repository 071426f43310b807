// Stand-in for the Unity player: what the prefabs of a world tour show hold that the show's code looks up and no file
// holds (see Program).
using System.Linq;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions;
using MeldeVex.Client.Assets.Scripts.Components.Summaries;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowSummary;
using MeldeVex.Client.Assets.Scripts.Effects;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Program
    {
        /// <summary>
        /// The bots' turn panel's vowel prompt plays its own intro, as its guessed letter does; the world tour show's
        /// summary holds a slot for each player's result and for each round's (three of each). The screen transition
        /// fades in over the screen before the work it covers starts, and out after it (its UIAnimation's intro and
        /// outro; the clips' names and half-second length are placeholders).
        /// </summary>
        private static void DescribeShow()
        {
            var botTurn = Resources.Load<GameObject>("Views/BotTurnView").GetComponent<MeldeVex.Client.Assets.Scripts.ViewManagement.View>();
            ((Component)Field(botTurn, "_vowelPrompt")).gameObject.AddComponent<MeldeVex.Client.Assets.Scripts.Effects.UIAnimation>();
            Engine.PrefabContents[typeof(ScreenTransitionView)] = view =>
            {
                var fade = view.gameObject.AddComponent<UIAnimation>();
                typeof(BaseAnimation).GetField("_targetAnim", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fade, fade.GetComponent<Animation>());
                foreach (var clip in new[] { "_intro", "_outro" })
                    typeof(UIAnimation).GetField(clip, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fade, new AnimationClip { name = "ScreenTransition" + clip, length = 0.5f });
            };
            Engine.PrefabContents[typeof(WorldTourShowSummaryView)] = view =>
            {
                foreach (var slots in new[] { "_playerResultsParents", "_roundResultsParents" })
                    typeof(ShowSummaryView).GetField(slots, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, Enumerable.Range(0, 3).Select(i =>
                    {
                        var slot = new GameObject(slots + i).transform;
                        slot.SetParent(view.transform, false);
                        return slot;
                    }).ToList());
            };
        }
    }
}
