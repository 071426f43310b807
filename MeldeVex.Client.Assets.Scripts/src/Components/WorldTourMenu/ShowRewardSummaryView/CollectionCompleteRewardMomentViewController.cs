/*
 * Sets up and starts the collection-complete reward moment view. Init wraps each collectible in
 * data whose starting orientation is looked up from the reward service when the view builds its
 * cells. It takes the glob target from the current collection reward orientation, falling back to
 * the world origin when there is none. StartAnimation must follow Init, because the view builds
 * its cells there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView {
	public class CollectionCompleteRewardMomentViewController : ViewController {

		protected override void ViewDidLoad() {
			AddViewControllerPanel (UISettings.BaseDepths.RewardMomentDepths.CollectionCompleteRewardMomentPanelDepth);
		}

		public void Init(List<Collectible> rewards) {
			var view = GetView<CollectionCompleteRewardMomentView> ();
			var fakes = new List<FakeCollectibleData> ();
			foreach(var reward in rewards) {
				fakes.Add (GetFakeCollectibleData (reward));
			}
			var info = Services.Rewards.RewardService.Instance.GetCurrentCollectionRewardOrientation();
			var p = info == null ? Vector3.zero : info.GlobalPosition;
			view.Init(fakes, p);
		}

		public void StartAnimation(Action onComplete, Action onReadyToDestroy) {
			var view = GetView<CollectionCompleteRewardMomentView> ();
			view.PlayAnimation (onComplete, onReadyToDestroy);
		}

		private FakeCollectibleData GetFakeCollectibleData(Collectible collectible) {
			return new FakeCollectibleData (collectible, GetStartingOrientation);
		}

		private OrientationInfo GetStartingOrientation(Collectible collectible) {
			return Services.Rewards.RewardService.Instance.GetSouvenirOrientation (collectible);
		}
	}
}
