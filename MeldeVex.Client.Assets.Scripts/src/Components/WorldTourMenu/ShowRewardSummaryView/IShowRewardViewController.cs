using System;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    /// <summary>
    /// Common interface for ShowRewardViewController
    /// Useful for passing mock implementations into the RewardMomentView
    /// </summary>
    public interface IShowRewardViewController
    {
        /// <summary>
        /// Set by the view's owner; the bool is passed along when the view closes.
        /// </summary>
        Action<bool> ViewDismissed { get; set; }
        Action<Action> HideUI { get; }
        View RewardView { get; }
        ShowRewardConfig Config { get; set; }
        /// <summary>
        /// Pause in seconds after the commodity rewards animation.
        /// </summary>
        float DelayAfterCommodityRewards { get; }
    }
}
