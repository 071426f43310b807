/*
 * Drives the action prompt view from a message and a prize type. A null or empty message clears
 * the text and icons and hides the view. A non-empty message sets the text and icon, then either
 * replays the intro on a view that is already visible or makes the view visible.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.ActionPrompt
{
    public class ActionPromptViewController : ViewController
    {
        protected override bool LookForOrphanViewInScene
        {
            get
            {
                return true;
            }
        }

        protected override void ViewDidLoad()
        {
            this.GetView<ActionPromptView>().Init();
        }

        public void UpdateActionPrompt(string message, RoundPrizeType prizeType = RoundPrizeType.None)
        {
            // Logged in red so prompt changes stand out in the debug log.
            WoFDebug.Log(WoFDebug.ColorText("setting action prompt: " + message, Color.red));
            var view = GetView<ActionPromptView>();
            if (string.IsNullOrEmpty(message))
            {
                view.SetMessage(string.Empty);
                view.SetPrizeIconVisible(RoundPrizeType.None);
                SetViewIsVisible(false, true);
            }
            else
            {
                view.SetMessage(message);
                view.SetPrizeIconVisible(prizeType);
                if (view.IsVisible)
                {
                    // The view is already on screen, so only the intro is replayed, with an empty
                    // callback, to present the changed text.
                    view.PlayIntroAnimations(
                        () =>
                        {
                        });
                }
                else
                {
                    SetViewIsVisible(true, true);
                }
            }

        }
    }
}
