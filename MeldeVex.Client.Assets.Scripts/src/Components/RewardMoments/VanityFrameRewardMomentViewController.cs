/*
 * Controls the vanity frame reward screen and reports when it should close. Frame must be set
 * after the view has loaded, since its setter writes straight into the view. While the view is
 * shown, continue raises RewardMomentDismissed at once. Equip first asks PlayerProfileService to
 * equip the frame and raises the same event only when that succeeds.
 */
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Utilities;
using System;
using MeldeVex.Client.Assets.Scripts.Constants;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class VanityFrameRewardMomentViewController : ViewController
    {
        private VanityFrame _frame;
        /// <summary>
        /// Raised both on continue and after a successful equip, so listeners cannot tell which of
        /// the two happened.
        /// </summary>
        public event EventHandler RewardMomentDismissed;

        public VanityFrame Frame
        {
            get
            {
                return _frame;
            }
            set
            {
                _frame = value;
                GetView<VanityFrameRewardMomentView>().Frame = _frame;
            }
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(UISettings.BaseDepths.RewardMomentDepths.VanityFrameRewardMomentPanelDepth, true);
            var view = GetView<VanityFrameRewardMomentView>();
            if (view != null)
            {
                // The avatar is set only when the view is found, and it uses whatever texture
                // UserAvatar held at load time.
                view.AvatarTexture = UserService.Instance.UserAvatar;
            }
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<VanityFrameRewardMomentView>();
            // Handlers are attached on appear and removed in ViewWillDisappear, so a view that
            // appears again does not fire them twice.
            view.DismissButtonPressed += DismissButtonPressedHandler;
            view.EquipButtonPressed += EquipButtonPressedHandler;
        }

        void EquipButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            EquipFrame();
        }

        void EquipFrame()
        {
            // The previously equipped frame is read before the request, so analytics can report
            // the change from the old frame to the new one.
            var oldFrame = PlayerProfileService.Instance.EquippedVanityFrame;
            UIService.Instance.ShowActivityIndicator("Equipping Frame", true, false);
            PlayerProfileService.Instance.EquipVanityItems(_frame, (error) =>
            {
                UIService.Instance.HideActivityIndicator();
                // On failure the error is logged and shown and the screen stays open, so the
                // player can press equip again or continue.
                if (error != null)
                {
                    WoFDebug.LogCommonError(error, null);
                    AlertService.Instance.AlertGenericNetworkError(error, null);
                }
                else
                {
                    // Dismissal is raised before the analytics call, so listeners run first.
                    RewardMomentDismissed.InvokeIfNotNull(this);
                    AnalyticsService.Instance.TrackVanityFrameChanged(oldFrame, Frame, AnalyticModels.VanityFrameChangeContext.RewardMoment);
                }
            });
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<VanityFrameRewardMomentView>();
            view.DismissButtonPressed -= DismissButtonPressedHandler;
            view.EquipButtonPressed -= EquipButtonPressedHandler;
        }

        protected void DismissButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            RewardMomentDismissed.InvokeIfNotNull(this);
        }
    }
}
