/*
 * Runs a box-opening sequence through at most one BoxOpenMomentCell at a time. StartBoxOpen
 * creates the cell and fetches the animated box asset; once the asset arrives, it sets up the cell
 * and plays the cell's intro. PlayPrizeAnimations then drives the prize sequence on that same
 * cell. EndBoxMoment hides the cell, destroys it and clears the reference. Calls must keep this
 * order, because the later two methods use BoxOpenCell directly and StartBoxOpen asserts it is
 * empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView {

	public class BoxOpenMomentView : View {

		[SerializeField] private BoxOpenMomentCell _boxOpenMomentCellPrefab;
		[SerializeField] private Transform _ticketCounterNode;
		[SerializeField] private Transform _diamondCounterNode;

		public override HardwareBackButtonSupport HardwareBackButtonResponse {
			get { return HardwareBackButtonSupport.Absorb; }
		}

		/// <summary>
		/// Set by StartBoxOpen and cleared by EndBoxMoment, so it is null between moments.
		/// </summary>
		private BoxOpenMomentCell BoxOpenCell { get; set; }

		#region Static Anchor Positions

		public Transform TicketCounterNode { get { return _ticketCounterNode; } }

		public Transform DiamondCounterNode { get { return _diamondCounterNode; } }

		#endregion

		#region Box Animations
		public void StartBoxOpen(string boxCommodityKey, OrientationInfo orientation, int ownedSouvenirsCount, int totalSouvenirsCount, Action onComplete) {
			WoFDebug.Assert (BoxOpenCell == null, "already playing BoxOpenMomentCell");
			BoxOpenCell = _boxOpenMomentCellPrefab.InstantiateWithParent (transform);
			// The cell exists as soon as it is instantiated, but it is only initialized inside
			// this asset callback, so callers should wait for onComplete before playing prizes.
			GiftBoxAssetHelper.GetAnimatedBox (boxCommodityKey, delegate(GameObject asset) {
				BoxOpenCell.Init (boxCommodityKey, asset);
				BoxOpenCell.AdjustSouvenirsProgressBarTransform (orientation);
				BoxOpenCell.SetUpProgressBar (ownedSouvenirsCount, totalSouvenirsCount);
				BoxOpenCell.PlayRewardIntro (delegate {
					onComplete.SafeCall();
				});
			});
		}

		public void PlayPrizeAnimations(List<BoxPrizeInfo> prizeInfos, bool displayProgressBar, Action onComplete, Action<Reward> onStampPrize = null) {
			BoxOpenCell.OverallProgressBar.SafeSetActive (displayProgressBar);

			BoxOpenCell.PlayPrizeAnimations ( prizeInfos, delegate {
				onComplete.SafeCall ();
			}, onStampPrize : onStampPrize
			);
		}

		public void EndBoxMoment(Action onComplete) {
			BoxOpenCell.HideBox (() => {
				BoxOpenCell.CleanupStamps ();
				Destroy (BoxOpenCell.gameObject);
				// Clearing the reference after destroying the cell is what lets the next
				// StartBoxOpen pass its assert.
				BoxOpenCell = null;
				onComplete.SafeCall();
			});
		}
		#endregion
	}
}
