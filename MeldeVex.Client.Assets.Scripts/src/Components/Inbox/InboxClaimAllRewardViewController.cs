using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    using System;

    using UnityEngine;

    /// <summary>
    /// Owns one reward item inside the claim-all sequence; Init must be called before the view
    /// loads, because ViewDidLoad builds the item from Prize and Variety.
    /// </summary>
    public class InboxClaimAllRewardViewController : ViewController
    {
        private Prize Prize { get; set; }

        private InboxService.ClaimAnimationVariety Variety { get; set; }

        private GeneralRewardViewItem RewardItem { get; set; }

        /// <summary>
        /// Inits the controller with the reward and the variety of the animation
        /// </summary>
        /// <param name="prize">The reward</param>
        /// <param name="variety">The variety of the animation</param>
        public void Init(Prize prize, InboxService.ClaimAnimationVariety variety)
        {
            Prize = prize;
            Variety = variety;
        }

        protected override void ViewDidLoad()
        {
            // A fixed depth of 831 puts this above the claim-all background panel, which is
            // inserted at depth 750.
            BasePanelDepth = UISettings.BaseDepths.InboxDepths.ClaimAllItemDepth;

            // The reward item is bound be deactivated and animate in one by one
            RewardItem = CreateRewardViewItem();
            // The item starts hidden and is only shown when PlayIntroAnimation runs, so items
            // appear one at a time.
            RewardItem.SafeDeactivate();
        }

        /// <summary>
        /// Instantiates the GeneralRewardViewItem and binds it with the content retrieved from ViewController's accessor
        /// </summary>
        public GeneralRewardViewItem CreateRewardViewItem()
        {
            var view = GetView<InboxClaimAllRewardView>();
            view.Init(Variety);

            var rewardViewItem = view.RewardItemPrefab.InstantiateWithParent(
                parent: view.RewardItemParent);

            // The transform is reset after parenting, so the item lines up with the parent's
            // origin whatever the prefab's own offsets are.
            rewardViewItem.transform.ResetLocalTransform();
            rewardViewItem.SetPrize(Prize);

            return rewardViewItem;
        }

        /// <summary>
        /// Plays the reward item's animation
        /// </summary>
        /// <param name="onComplete">The action invoked when reward item's animation is done</param>
        internal ISkippableCoroutineEnumerator PlayIntroAnimation(Action onComplete = null)
        {
            var view = GetView<InboxClaimAllRewardView>();
            if (view != null)
            {
                RewardItem.SafeActivate();
                return view.PlayIntroAnimation(onComplete);
            }
            else
            {
                // Without a view, a one-frame skippable wait stands in so callers can still yield;
                // in that case onComplete is never invoked.
                return new SkippableWaitForFrames(1);
            }
        }
    }
}
