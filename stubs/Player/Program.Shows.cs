// Stand-in for the Unity player: what the prefabs of a world tour show hold that the show's code looks up and no file
// holds (see Program).
using System.Linq;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.Summaries;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowSummary;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Program
    {
        /// <summary>
        /// The bots' turn panel's vowel prompt plays its own intro, as its guessed letter does; the world tour show's
        /// summary holds a slot for each player's result and for each round's (three of each).
        /// </summary>
        private static void DescribeShow()
        {
            var botTurn = Resources.Load<GameObject>("Views/BotTurnView").GetComponent<MeldeVex.Client.Assets.Scripts.ViewManagement.View>();
            ((Component)Field(botTurn, "_vowelPrompt")).gameObject.AddComponent<MeldeVex.Client.Assets.Scripts.Effects.UIAnimation>();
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
