/*
 * Plays a pack purchase's prizes as a reward animation. Init must run before the view appears,
 * because ViewDidAppear starts the animation with the callback that Init stored. Transfer
 * particles are always on: the getter returns true and the empty setter ignores any assignment.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class PackPurchaseRewardViewController : RewardViewController
    {
        public override bool ShowTransferParticles { get { return true; } set{}}

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(Components.PlayerHeader.HeaderConfig.Collapsed());
        }

        /// <summary>
        /// Defaults suppressAdjustLocalInventory to true, so landed particles publish inventory
        /// update events instead of adjusting inventory locally.
        /// </summary>
        public void Init(List<Prize> prizes, Action onComplete = null, bool suppressAdjustLocalInventory = true)
        {
            base.Init(prizes);
            SuppressAdjustInventoryLocally = suppressAdjustLocalInventory;
            CompleteAction = onComplete;
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(2010, true);
            GetView<PackPurchaseRewardView>().Init(2008);
        }

        protected override void ViewDidAppear()
        {
            AnimateRewards(CompleteAction);
        }

        private Action CompleteAction { get; set; }
    }
}
