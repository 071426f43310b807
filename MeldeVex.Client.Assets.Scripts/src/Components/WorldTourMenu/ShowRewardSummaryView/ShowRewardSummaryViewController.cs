/*
 * Controller that ties the reward summary view to the reward animation flow, driven by its Config.
 * On load Config initialises itself with this controller. Before the view appears tutorial input
 * is blocked, and once it has appeared ShowRewardMenuManager animates the rewards from Config.
 * Tutorial input is restored before the view disappears. Config must be assigned before any of
 * these run, since the header members and every lifecycle step read it.
 */
using System;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class ShowRewardSummaryViewController : ViewController, IShowRewardViewController
    {
        public Action<bool> ViewDismissed { get; set; }

        /// <summary>
        /// The view is looked up on each access, so the delegate is bound to the current
        /// ShowRewardSummaryView.
        /// </summary>
        public Action<Action> HideUI { get { return GetView<ShowRewardSummaryView>().HideUI; } }

        public ShowRewardConfig Config { get; set; }

        public View RewardView { get { return View; } }

        public float DelayAfterCommodityRewards { get { return GetView<ShowRewardSummaryView>().DelayAfterCommodityRewards; } }

        public override NavigationContentType NavigationContentType
        {
            // With header control disabled the header ignores this view; otherwise the view
            // claims the player header's state.
            get { return Config.DisablePlayerHeaderControl ? NavigationContentType.Ignore : NavigationContentType.ClaimControl; }
        }

        /// <summary>
        /// With header control enabled, this asks for back, achievements and the progress bar
        /// hidden and the other buttons disabled. It returns null when header control is disabled.
        /// </summary>
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            if (!Config.DisablePlayerHeaderControl)
            {
                return new NavigationHeaderStateRequest(new HeaderConfig(
                    ButtonConfig.Back(ButtonState.Hidden),
                    ButtonConfig.Achievements(ButtonState.Hidden),
                    ButtonConfig.Leaderboards(ButtonState.Disabled),
                    ButtonConfig.Tickets(ButtonState.Disabled),
                    ButtonConfig.Diamonds(ButtonState.Disabled),
                    ButtonConfig.ProgressBar(ButtonState.Hidden)
                    ), true);
            }
            else
            {
                return null;
            }
        }

        protected override void ViewDidLoad()
        {
            Config.Init(this);
        }

        protected override void ViewWillAppear()
        {
            // This is paired with ViewWillDisappear; if either side is removed, tutorial input
            // stays blocked or is never blocked.
            Singleton<Services.Tutorial.TutorialService>.Instance.AllowInput = false;
        }

        protected override void ViewDidAppear()
        {
            Singleton<ShowRewardMenuManager>.Instance.AnimateRewards(Config);
        }

        protected override void ViewWillDisappear()
        {
            Singleton<Services.Tutorial.TutorialService>.Instance.AllowInput = true;
        }
    }
}
