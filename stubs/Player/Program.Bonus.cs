// Stand-in for the Unity player: what the prefabs of the bonus round hold that its code looks up and no file holds
// (see Program).
using System.Linq;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.BonusPrizeReveal;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial;
using MeldeVex.Client.Assets.Scripts.Components.SolveMoment;
using MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard;
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models;
using MeldeVex.Common.Enums;
using UnityEngine;

namespace Player
{
    public static partial class Program
    {
        /// <summary>
        /// The bonus round's tutorial prompts, whose end the round waits for (entering the round, the first letters
        /// revealed, the first solve), are closed with their next button. The vowel keyboard holds a key for each vowel,
        /// labelled with it. The solve moment plays its intro (a placeholder second and a half) before the round goes
        /// on. The prize reveal holds a slot for each prize (three: a container, its icon, texture, letter tile and text)
        /// and a timeline for each count of prizes, and the background view it brings in, a widget.
        /// </summary>
        private static void DescribeBonusRound()
        {
            foreach (var prompt in new[] { "Tut_PlayEarnedBonusRound", "Tut_PlayUnearnedBonusRound", "Tut_FirstBonusLetterRevealed", "Tut_FirstBonusSolveStart" })
                typeof(TutorialPromptModel).GetField("_userInputMode", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(Resources.Load<GameObject>("Tutorial/" + prompt).GetComponent<TutorialPromptModel>(), TutorialUserInputMode.NextButton);

            var vowels = Resources.Load<GameObject>("Views/VowelKeyboardView").GetComponent<VowelKeyboardView>();
            typeof(GenericButtonCollectionView<Letter>).GetField("_buttons", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(vowels, new[] { Letter.A, Letter.E, Letter.I, Letter.O, Letter.U }.Select(letter =>
            {
                // Made inactive, so the key wakes once its button is set.
                var key = new GameObject("Vowel " + letter, typeof(UIButton), typeof(BoxCollider), typeof(UISprite));
                key.SetActive(false);
                key.transform.SetParent(vowels.transform, false);
                var touch = key.GetComponent<UIButton>();
                touch.tweenTarget = key;
                var button = key.AddComponent<VowelButton>();
                typeof(GenericUiButton<Letter>).GetField("_button", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, touch);
                var label = new GameObject("Label", typeof(UILabel));
                label.transform.SetParent(key.transform, false);
                typeof(GenericLabeledButton<Letter>).GetField("_label", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, label.GetComponent<UILabel>());
                button.Value = letter;
                key.SetActive(true);
                return (MonoBehaviour)button;
            }).ToArray());

            var solveMoment = (UIAnimation)Field(Resources.Load<GameObject>("Views/SolveMomentView").GetComponent<SolveMomentView>(), "_uiAnimation");
            typeof(BaseAnimation).GetField("_targetAnim", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(solveMoment, solveMoment.GetComponent<Animation>());
            solveMoment.Intro.length = 1.5f;

            var reveal = Resources.Load<GameObject>("Views/BonusPrizeRevealUIView").GetComponent<BonusPrizeRevealUIView>();
            void Slots<T>(string field, System.Func<T[], object> value = null) where T : Component
            {
                var slots = Enumerable.Range(0, 3).Select(i =>
                {
                    var slot = new GameObject(field + i);
                    slot.transform.SetParent(reveal.transform, false);
                    return slot.GetComponent<T>() ?? slot.AddComponent<T>();
                }).ToArray();
                typeof(BonusPrizeRevealUIView).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(reveal, value == null ? slots : value(slots));
            }
            Slots<UITexture>("_prizeTextures");
            Slots<UISprite>("_prizeSprites");
            Slots<MeldeVex.Client.Assets.Scripts.Components.Crafting.LetterTileCell>("_letterCells");
            Slots<UILabel>("_prizeTextLabels");
            Slots<AnimationTimeline>("_animationTimelines");
            Slots<Transform>("_containers", slots => slots.Select(t => t.gameObject).ToArray());
            // Its background component brings in the background view its prefab holds, whose root is a widget (sized to the
            // reveal's and set below its depth).
            var background = Resources.Load<GameObject>("Views/BackgroundView");
            background.AddComponent<UIWidget>();
            reveal.BackgroundViewComponent.GetType().GetField("_backgroundView", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(reveal.BackgroundViewComponent, background);
        }
    }
}
