/*
 * Controller for one accumulated subscription reward item. Init must be called before the view
 * loads, because ViewDidLoad builds the reward item from the stored adjustment and variety. The
 * item stays hidden until PlayIntroAnimation shows it and starts the view's intro animation.
 */
using System;
using UnityEngine;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
	public class SubscriptionAccumulatedRewardItemViewController : ViewController
	{
		private LineItemAdjustmentDto ItemAdjustment { get; set; }
		private AccumulatedRewardsClaimAnimationVariety Variety { get; set; }
		private GeneralRewardViewItem RewardItem { get; set; }

		public void Init(LineItemAdjustmentDto itemAdjustment, AccumulatedRewardsClaimAnimationVariety variety)
		{
			ItemAdjustment = itemAdjustment;
			Variety = variety;
		}

		protected override void ViewDidLoad()
		{
			BasePanelDepth = 1070;
			// Built hidden so the item does not appear before its intro animation plays.
			RewardItem = CreateRewardViewItem();
			RewardItem.SafeDeactivate();
		}

		/// <summary>
		/// Each call sets the view's animation variety and creates a new item under the reward
		/// parent, showing the adjustment's commodity and quantity. Only the item made in
		/// ViewDidLoad is kept and shown by PlayIntroAnimation.
		/// </summary>
		public GeneralRewardViewItem CreateRewardViewItem()
		{
			SubscriptionAccumulatedRewardItemView view = GetView<SubscriptionAccumulatedRewardItemView>();
			view.Init(Variety);
			GeneralRewardViewItem item = view.RewardItemPrefab.InstantiateWithParent(view.RewardItemParent, false);
			item.transform.ResetLocalTransform(true, true, true);
			item.SetPrize(new MeldeVex.Common.Models.Game.Prize(ItemAdjustment.CommodityKey, ItemAdjustment.Quantity), true);
			return item;
		}

		internal ISkippableCoroutineEnumerator PlayIntroAnimation(Action onComplete = null)
		{
			SubscriptionAccumulatedRewardItemView view = GetView<SubscriptionAccumulatedRewardItemView>();
			if (view != null)
			{
				RewardItem.SafeActivate();
				return view.PlayIntroAnimation(onComplete);
			}
			// With no view, this returns a one-frame wait so callers still get something to yield
			// on. onComplete is not called in that case.
			return new SkippableWaitForFrames(1);
		}

		public Transform RewardItemParent
		{
			get
			{
				SubscriptionAccumulatedRewardItemView view = GetView<SubscriptionAccumulatedRewardItemView>();
				return view.RewardItemParent.transform;
			}
		}
	}
}
