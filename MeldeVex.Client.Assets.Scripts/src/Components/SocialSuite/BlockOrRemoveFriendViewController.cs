/*
 * Controls the block-or-remove dialog for one player. ConfigureForPlayer stores the player and
 * fills in the labels, handlers are attached only while the view is shown, and each choice fades
 * the view out before asking FriendsService for a confirmation prompt. An accepted prompt raises
 * FriendBlocked or FriendRemoved with this controller as sender. Every path, accepted or not, ends
 * by removing the controller from ViewManager. ConfigureForPlayer must run before any button
 * press, because both handlers pass the stored Player to the prompt.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class BlockOrRemoveFriendViewController : ViewController
    {
        internal event EventHandler FriendBlocked = null;
        internal event EventHandler FriendRemoved = null;

        private Player Player { get; set;}

        /// <summary>
        /// Player is stored even when the view is not loaded yet, but in that case the labels stay
        /// unset.
        /// </summary>
        public void ConfigureForPlayer(Player player)
        {
            Player = player;
            var view = GetView<BlockOrRemoveFriendView>();
            if (view != null)
            {
                view.BlockLabelText = string.Format("Or you can block {0}.", player.TruncatedDisplayName());
                view.RemoveLabelText = string.Format("Would you like to block or remove {0} from your friends list?", player.TruncatedDisplayName());
            }
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(1101, true);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<BlockOrRemoveFriendView>();
            // Subscribing here and unsubscribing in ViewWillDisappear keeps each handler attached
            // at most once across repeated show and hide cycles.
            view.CloseButtonPressed += CloseButtonPressedHandler;
            view.BlockButtonPressed += BlockButtonPressedHandler;
            view.RemoveButtonPressed += RemoveButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<BlockOrRemoveFriendView>();
            view.CloseButtonPressed -= CloseButtonPressedHandler;
            view.BlockButtonPressed -= BlockButtonPressedHandler;
            view.RemoveButtonPressed -= RemoveButtonPressedHandler;
        }

        private void CloseButtonPressedHandler(object sender, EventArgs e)
        {
            CloseWindow();
        }

        private void BlockButtonPressedHandler(object sender, EventArgs e)
        {
            var view = GetView<BlockOrRemoveFriendView>();
            if (view != null)
            {
                // The prompt opens only after the fade completes. The window closes after any
                // response, and the event fires only on Accept.
                view.PlayFadeOutAnimation(() => {
                    FriendsService.Instance.ShowBlockFriendPrompt(Player, response => {
                        if (response.ButtonTypePressed == AlertButtonType.Accept)
                        {
                            FriendBlocked.InvokeIfNotNull(this);
                        }
                        CloseWindow();
                    });
                });
            }
            else
            {
                // With no view there is nothing to fade or confirm, so the dialog closes without
                // prompting or raising an event.
                CloseWindow();
            }
        }

        /// <summary>
        /// Same flow as blocking, but with the remove prompt and the FriendRemoved event.
        /// </summary>
        private void RemoveButtonPressedHandler(object sender, EventArgs e)
        {
            var view = GetView<BlockOrRemoveFriendView>();
            if (view != null)
            {
                view.PlayFadeOutAnimation(() => {
                    FriendsService.Instance.ShowRemoveFriendPrompt(Player, response => {
                        if (response.ButtonTypePressed == AlertButtonType.Accept)
                        {
                            FriendRemoved.InvokeIfNotNull(this);
                        }
                        CloseWindow();
                    });
                });
            }
            else
            {
                CloseWindow();
            }
        }

        private void CloseWindow()
        {
            ViewManager.Instance.RemoveViewController(this);
        }
    }
}
