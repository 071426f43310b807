/*
 * Runs a box-opening reward moment on its own panel depth, with copies of the header's ticket and
 * diamond counters shown over it. StartBoxOpenAnimation waits for the view to load and creates the
 * counters. It then has the view open the box and play the prizes, and calls onComplete last.
 * EndBoxOpenMoment has the view end the box moment and only then removes this controller through
 * the ViewManager.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView {
	public class BoxOpenMomentViewController : ViewController {

		#region Header Sim
		/// <summary>
		/// Both counters are created together in SetupFakeHeaderButtons, so either one being
		/// non-null makes later setup calls return early.
		/// </summary>
		private InventoryCounterViewController DiamondCounterVC { get; set; }
		private TicketCounterViewController TicketCounterVC { get; set; }
		#endregion

		protected override void ViewDidLoad() {
			AddViewControllerPanel (UISettings.BaseDepths.RewardMomentDepths.BoxOpenMomentPanelDepth);
		}

		#region BoxOpen Animations
		/// <summary>
		/// Prize animations start only after the box intro completes, and the whole chain waits
		/// until the view has loaded.
		/// </summary>
		public void StartBoxOpenAnimation(string boxCommodityKey, OrientationInfo orientation, bool displayProgressBar, int ownedSouvenirsCount, int totalSouvenirsCount, List<BoxPrizeInfo> prizeInfo, Action onComplete, Action<Reward> onStampPrize = null) {
			ExecuteWhenLoaded (delegate {
				// Runs on every start, but the guard inside means repeat starts reuse the counters
				// made the first time.
				SetupFakeHeaderButtons ();
				BoxOpenMomentView view = GetView<BoxOpenMomentView>();
				view.StartBoxOpen (boxCommodityKey, orientation, ownedSouvenirsCount, totalSouvenirsCount, delegate {
					// onStampPrize is passed on unchanged and may be null.
					view.PlayPrizeAnimations(prizeInfo, displayProgressBar, delegate {
						onComplete.SafeCall ();
					}, onStampPrize);
				});
			});
		}

		/// <summary>
		/// Hides the box, then removes this moment; onComplete runs once it has disappeared.
		/// </summary>
		public void EndBoxOpenMoment(Action onComplete) {
			GetView<BoxOpenMomentView>().EndBoxMoment(delegate {
				ViewManager.Instance.RemoveViewController(this, onComplete);
			});
		}

		private void SetupFakeHeaderButtons() {
			var view = GetView<BoxOpenMomentView> ();
			// When the view is not available, both counters stay null, so a later call can still
			// create them.
			if (view == null || TicketCounterVC != null || DiamondCounterVC != null) {
				return;
			}

			// The ticket counter is anchored at the "Energy" header widget's position.
			var energyInfo = Services.UI.UIService.Instance.GetPlayerHeaderWidgetOrientationForCommodityKey ("Energy");
			view.TicketCounterNode.position = energyInfo.GlobalPosition;

			var diamondInfo = Services.UI.UIService.Instance.GetPlayerHeaderWidgetOrientationForCommodityKey ("Diamonds");
			view.DiamondCounterNode.position = diamondInfo.GlobalPosition;

			TicketCounterVC = this.InstantiateChildUiViewController<TicketCounterViewController>(view.TicketCounterNode);
			DiamondCounterVC = this.InstantiateChildUiViewController<InventoryCounterViewController>(view.DiamondCounterNode, viewName: "DiamondCounterView");
			// These settings are applied before UpdateCounterDisplay, so the first value drawn
			// already uses them.
			DiamondCounterVC.ShortCurrency = true;
			DiamondCounterVC.SaleBadgeEnabled = false;
			DiamondCounterVC.UpdateCounterDisplay ();
		}
		#endregion
	}
}
