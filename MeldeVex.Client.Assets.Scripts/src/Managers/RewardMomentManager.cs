using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    /// <summary>
    /// Reward Moments are special messages that appear in several places within the game intended to give the Player a feeling of reward or accomplisment.
    /// These used to be defined as the messages of Rewards for Badges and League Tier Ups
    /// Currently, we also add the rewards that appear in the front when you show the prizes you have earned keeping the same description because the aim is the same
    /// </summary>
    public class RewardMomentManager : Singleton<RewardMomentManager>
    {
        #region Private Variables and Properties

        public RewardMomentManager()
        {

        }

        public void Init()
        {

        }

        /// <summary>
        /// A non-null value means that view is open. These references guard against opening the
        /// view twice or closing it when it is not open.
        /// </summary>
        VanityFrameRewardMomentViewController VanityFrameRewardMomentViewController { get; set; }
        LeagueTierUpRewardMomentViewController LeagueTierUpRewardMomentViewController { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only one vanity frame moment can be shown at a time. The sound plays before the view is
        /// created, and onViewDismissed runs after the view has disappeared.
        /// </summary>
        public void ShowEquipVanityFrameView(VanityFrame frame, Action onViewDismissed)
        {
            if (VanityFrameRewardMomentViewController != null)
            {
                WoFDebug.LogError("Cannot Open Vanity Frame Reward Moment View while it is Open.");
                return;
            }

            AudioManager.Instance.PlaySound(AudioClipName.Effects.VanityFrameUnlock);

            // Open View
            VanityFrameRewardMomentViewController = ViewControllerExtensions.InstantiateUiViewController<VanityFrameRewardMomentViewController>();
            ViewManager.Instance.AddViewController(VanityFrameRewardMomentViewController);
            // The frame is set after the view controller has been added to the view manager.
            VanityFrameRewardMomentViewController.Frame = frame;

            // Add event handler
            VanityFrameRewardMomentViewController.RewardMomentDismissed += (sender, args) =>
            {
                CloseVanityFrameRewardMoment(onDidDisappear: () => 
                {
                    CoEx.SafeCall(onViewDismissed);
                });
            };
        }

        /// <summary>
        /// The reference is cleared immediately, before the disappear callback runs, so a new
        /// moment can be requested inside onViewDismissed.
        /// </summary>
        private void CloseVanityFrameRewardMoment(Action onDidDisappear)
        {
            if (VanityFrameRewardMomentViewController == null)
            {
                WoFDebug.LogError("Cannot Close Vanity Frame Reward Moment because it is not Open.");
                return;
            }

            // Force Close View
            ViewManager.Instance.RemoveViewController(VanityFrameRewardMomentViewController, onDidDisappear);
            VanityFrameRewardMomentViewController = null;
        }
        public void ShowFrameQuickRewardSummary(VanityFrame frame)
        {
            // The frame is wrapped as a single prize so it can reuse the shared quick reward
            // summary list.
            var prizeInformation = new Prize(frame.Key, 1);

            GameManager.Instance.ShowQuickRewardSummary(prizeInformation.ConvertElementToList(), Vector3.zero);
        }

        /// <summary>
        /// Signature matches the RewardMomentDismissed handler. It unsubscribes before removing the
        /// view so the handler cannot run twice for the same view.
        /// </summary>
        private void CloseLeagueTierUpRewardMoment(object sender, EventArgs eventArgs)
        {
            if (LeagueTierUpRewardMomentViewController == null)
            {
                WoFDebug.LogError("Cannot Close League Tier Up Reward Moment because it is not Open.");
                return;
            }

            // Unsubscribe from event
            LeagueTierUpRewardMomentViewController.RewardMomentDismissed -= CloseLeagueTierUpRewardMoment;

            // Force Close View
            ViewManager.Instance.RemoveViewController(LeagueTierUpRewardMomentViewController);
            LeagueTierUpRewardMomentViewController = null;
        }
        #endregion
    }
}
