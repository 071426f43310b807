/*
 * Controller for list reward screens. Init stores the prizes, completion and options, and
 * ViewDidLoad builds the items only when Prizes is already set. ViewDidAppear subscribes to the
 * view's continue event and, with AutoContinue, starts a dismiss timer that ViewWillDisappear
 * cancels by bumping a token. The first continue, whether from the button, the back button or the
 * timer, optionally runs the claim step, animates the rewards on success and then calls the stored
 * completion once.
 */
using System;
using Collections = System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public abstract class ListRewardItemsViewController : RewardViewController
    {
        #region Protected Properties

        protected bool AutoContinue { get; set; }
        protected bool HideBackground { get; set; }
        protected Action OnContinueAction { get; set; }
        protected Action<Action<bool>> OnClaimButtonPressed { get; set; }

        /// <summary>
        /// _continueHandled lets continue run once per Init; _autoDismissId is a token that
        /// invalidates pending auto-dismiss timers.
        /// </summary>
        private bool _continueHandled;
        private int _autoDismissId;
        
        public override bool ShowTransferParticles { get; set; }

        #endregion

        #region Protected Methods

        protected override void ViewDidLoad()
        {
            ShowTransferParticles = true;

            AddViewControllerPanel(UISettings.BaseDepths.RewardMomentDepths.GeneralRewardPanelDepth, true);
            if (Prizes != null) {
                InitView();
            }
        }

        protected virtual void InitView()
        {
            // The continue button is shown only when AutoContinue is off.
            this.GetView<ListRewardItemsView>().Init(Prizes, !AutoContinue, UISettings.BaseDepths.RewardMomentDepths.BackgroundPanelDepth, HideBackground);
        }

        protected override void ViewDidAppear()
        {
            var view = this.GetView<ListRewardItemsView>();
            view.ContinueButtonPressed += ContinuePressedHandler;

            if (AutoContinue) {
                // The auto-dismiss timer runs on the shared CoEx instance, so it still fires if
                // this view has been dismissed first; it then does nothing.
                var autoDismissId = ++_autoDismissId;
                // For example, appearing sets the token to 1; if the view disappears first, the
                // token becomes 2 and the timer's captured 1 no longer matches.
                CoEx.WaitAndCallback(CoEx.Instance, view.DelayForAutoDismiss, () => {
                    if (autoDismissId == _autoDismissId) {
                        ContinuePressedHandler(null, null);
                    }
                });
            }
        }

        protected override void ViewWillDisappear()
        {
            var view = this.GetView<ListRewardItemsView>();
            // Unsubscribing here pairs with ViewDidAppear, so repeated appearances do not stack
            // handlers.
            view.ContinueButtonPressed -= ContinuePressedHandler;
            _autoDismissId++;
        }
        
        #endregion
        #region Public Methods

        public void Init(
            Collections.List<Prize> prizes, Action onComplete, 
            bool autoContinue = false, bool hideBackground = false, 
            Action<Action<bool>> onClaimButtonPressed = null)
        {
            Init(prizes);
            // Reset so a re-initialized controller can continue again.
            _continueHandled = false;
            HideBackground = hideBackground;
            OnContinueAction = onComplete;
            AutoContinue = autoContinue;
            OnClaimButtonPressed = onClaimButtonPressed;
        }

        #endregion

        #region Event Handlers

        private void ContinuePressedHandler(
            object sender, 
            EventArgs args)
        {
            // After the first trigger from the button, back button or timer, further triggers are
            // ignored.
            if (_continueHandled) {
                return;
            }
            _continueHandled = true;

            var view = this.GetView<ListRewardItemsView>();
            view.EnableContinueButton = false;

            if (OnClaimButtonPressed != null) {
                // On failure, the view is dismissed without the reward animation.
                OnClaimButtonPressed((bool success) => {
                    if (success) {
                        AnimateRewards(DismissView);    
                    }
                    else {
                        DismissView();
                    }
                });                
            }
            else {
                AnimateRewards(DismissView);
            }
        }
        
        #endregion
        #region Private Methods

        private void DismissView()
        {
            // Cleared before the call so the completion runs at most once, even if DismissView is
            // reached again.
            var action = OnContinueAction;
            
            OnContinueAction = null;
            
            CoEx.SafeCall(action);
        }

        #endregion
    }
}
