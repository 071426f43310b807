/*
 * Runs the pause flow: a pause press opens a paused screen, and choosing to leave swaps it for the
 * give-up confirmation popup. PauseGameAlertStateChangedEvent reports the alert opening and, once
 * the flow ends, closing; GiveUpConfirmedEvent fires only when the player confirms leaving. Each
 * follow-up step runs inside a RemoveViewController callback, after the previous screen is
 * removed.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.PauseGame;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Giveup
{
    public class PauseGameAlertStateChangedEventArgs : EventArgs
    {
        public PauseGameAlertStateChangedEventArgs(bool isOpen, bool isQuitShow = false)
        {
            IsOpen = isOpen;
            IsQuitShow = isQuitShow;
        }

        /// <summary>
        /// True when the pause alert opens, false when the flow closes.
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// True only on the close that follows a confirmed give-up.
        /// </summary>
        public bool IsQuitShow { get; private set; }
    }

    public class PauseGameViewController : ViewController
    {
        public event EventHandler<PauseGameAlertStateChangedEventArgs> PauseGameAlertStateChangedEvent;
        public event EventHandler GiveUpConfirmedEvent;

        protected override void ViewDidAppear()
        {
            GetView<GiveUp.PauseGameView>().PauseGamePressed += PauseGamePressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            GetView<GiveUp.PauseGameView>().PauseGamePressed -= PauseGamePressedHandler;
        }

        private void PauseGamePressedHandler(object sender, EventArgs args)
        {
            AlertPauseGame();
        }

        private void AlertPauseGame()
        {
            // Raised before any screen is created, so listeners see the open state first; every
            // path through the callbacks below ends with exactly one matching close.
            PauseGameAlertStateChangedEvent.InvokeIfNotNull(this, new PauseGameAlertStateChangedEventArgs(true));

            var gamePausedVC = ViewControllerExtensions.InstantiateUiViewController<GamePausedViewController>(null, true);
            gamePausedVC.Init(Singleton<TutorialService>.Instance.CanLeaveWorldTourShow);
            gamePausedVC.OnResume = () =>
            {
                PauseGameAlertStateChangedEvent.InvokeIfNotNull(this, new PauseGameAlertStateChangedEventArgs(false));
                Singleton<ViewManager>.Instance.RemoveViewController(gamePausedVC);
            };

            gamePausedVC.OnLeave = () =>
            {
                Singleton<ViewManager>.Instance.RemoveViewController(gamePausedVC, () =>
                {
                    var giveUpPopupVC = ViewControllerExtensions.InstantiateUiViewController<GiveUpPopupViewController>(null, true);
                    giveUpPopupVC.DismissAction = quitShow =>
                    {
                        Singleton<ViewManager>.Instance.RemoveViewController(giveUpPopupVC, () =>
                        {
                            // On confirmation, GiveUpConfirmedEvent fires before the close event,
                            // which carries IsQuitShow = true; on cancel only the close fires,
                            // with IsQuitShow = false.
                            if (quitShow)
							{
								GiveUpConfirmedEvent.InvokeIfNotNull(this);
							}
							PauseGameAlertStateChangedEvent.InvokeIfNotNull(this, new PauseGameAlertStateChangedEventArgs(false, quitShow));
                        });
                    };

                    Singleton<ViewManager>.Instance.AddViewController(giveUpPopupVC);
                });
            };

            Singleton<ViewManager>.Instance.AddViewController(gamePausedVC);
        }
    }
}
