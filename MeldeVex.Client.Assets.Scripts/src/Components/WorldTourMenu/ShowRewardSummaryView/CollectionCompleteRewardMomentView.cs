/*
 * Plays the collection-complete reward moment. Collectible cells spawn at starting orientations
 * supplied per collectible, fly out to evenly spaced points on a circle and glow, while a separate
 * glob moves to a target position. Init must run first, since it stores the glob target and builds
 * the cells and their holders. PlayAnimation then starts one coroutine, which launches the core
 * and glob coroutines alongside the move-to-circle tween, so all the serialized delays count from
 * that start. onComplete follows a wait on the callback collector fed by those two coroutines, and
 * onReadyToDestroy follows a further delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView {

	/// <summary>
	/// Pairs a collectible with a function that supplies its starting orientation; the function
	/// only runs when GetStartingOrientation is called during cell creation.
	/// </summary>
	public class FakeCollectibleData {
		public FakeCollectibleData(Collectible collectible, Func<Collectible, OrientationInfo> startingOrientationFunc) {
			Collectible = collectible;
			StartingOrientationFunc = startingOrientationFunc;
		}

		public Collectible Collectible { get ; private set; }

		private Func<Collectible, OrientationInfo> StartingOrientationFunc { get; set; }

		public OrientationInfo GetStartingOrientation () {
			return StartingOrientationFunc (Collectible);
		}
	}

	public class CollectionCompleteRewardMomentView : View {

		[SerializeField] private UIAnimation _introOutroAnimation;

		[SerializeField] private Transform _collectibleRoot;
		[SerializeField] private Transform _circleCenter;
		[SerializeField] private Transform _globTransform;
		[SerializeField] private CollectionCompleteCollectibleCell _collectibleCellPrefab;

		[Header ("Intro Animation (fade in)")]
		[SerializeField] private SingleAnimation _introAnimation;
		[SerializeField] private AnimationCurve _moveToCirclePositionCurve;
		[SerializeField] private AnimationCurve _moveToCircleScaleCurve;

		[SerializeField] private SingleAnimation _coreAnimation;
		[SerializeField] private AnimationCurve _globPositionCurve;
		[SerializeField] private float _initialRadius = 300;

		[Header ("Reposition to Circle")]
		[SerializeField] private float _delayBeforeMoveToCircle = 0.25f;
		[SerializeField] private float _moveToCircleLength = 1.0f;

		[Header ("Core Animation")]
		[SerializeField] private float _delayBeforeCoreAnimation = 1.25f;
		[SerializeField] private float _cellGlowDelay = 0.25f;

		[Header ("Glob Animation")]
		[SerializeField] private float _delayBeforeGlobMovement = 8.5f;
		[SerializeField] private float _globMoveLength = 0.25f;

		[SerializeField] private float _delayBeforeReadyForDestruction = 1.5f;

		public override ISkippableIntroOutro IntroOutroAnimation {
			get { return _introOutroAnimation; }
		}

		private List<CollectionCompleteCollectibleCell> CollectibleCells { get; set; }

		private Vector3 GlobTargetPosition { get; set; }

		public override HardwareBackButtonSupport HardwareBackButtonResponse {
			get { return HardwareBackButtonSupport.Absorb; }
		}
		public void Init (List<FakeCollectibleData> collectibles, Vector3 globTargetPosition) {
			GlobTargetPosition = globTargetPosition;
			SetupCollectibleCells (collectibles);
		}

		private void SetupCollectibleCells (List<FakeCollectibleData> collectibles) {
			// Spreads the cells evenly around a full circle: with 4 collectibles the step is 90
			// degrees, giving angles 0, 90, 180 and 270. An empty list skips the division and
			// builds no cells.
			var angle = collectibles.Count == 0 ? 0 : 360.0f / collectibles.Count;
			CollectibleCells = new List<CollectionCompleteCollectibleCell> ();
			var currentAngle = 0.0f;
			foreach(var collectible in collectibles) {
				CollectibleCells.Add (MakeCollectibleCell (collectible, currentAngle));
				currentAngle += angle;
			}
		}

		private Transform GetNewPositionHolder (float angle) {
			// Each holder is a child of the circle center, so its name suffix is the number of
			// children already there, and moving the center moves every target point.
			var positionHolder = new GameObject ("PositionHolder" + _circleCenter.childCount).transform;
			positionHolder.parent = _circleCenter;
			var location = Vector3.zero;
			var radians = angle * Mathf.Deg2Rad;
			// An angle of 90 gives (cos, sin) = (0, 1), which times the default radius of 300 puts
			// the holder 300 units above the center.
			location.x = Mathf.Cos (radians);
			location.y = Mathf.Sin (radians);
			positionHolder.localPosition = location * _initialRadius;
			return positionHolder;
		}

		private CollectionCompleteCollectibleCell MakeCollectibleCell(FakeCollectibleData collectible, float angle) {
			var positionHolder = GetNewPositionHolder (angle);
			var collectibleCell = _collectibleCellPrefab.InstantiateWithParent (_collectibleRoot);
			// Position and scale are set before collectibleCell.Init because Init records the
			// current transform as the cell's starting point. A null orientation falls back to the
			// world origin at unit scale.
			var orientation = collectible.GetStartingOrientation ();
			if (orientation == null) {
				WoFDebug.LogWarning ("Got null orientation info for " + collectible.Collectible.Name);
				collectibleCell.transform.position = Vector3.zero;
				collectibleCell.transform.localScale = Vector3.one;
			} else {
				collectibleCell.transform.position = orientation.GlobalPosition;
				collectibleCell.transform.localScale = orientation.LocalScale;
			}
			collectibleCell.Init (collectible.Collectible, positionHolder);
			return collectibleCell;
		}

		public void PlayAnimation(Action onComplete, Action onReadyToDestroy) {
			StartCoroutine (Co_PlayAnimation (onComplete, onReadyToDestroy));
		}

		private IEnumerator Co_PlayAnimation(Action onComplete, Action onReadyToDestroy) {
			// Snaps every cell to its recorded starting point before anything else plays.
			UpdateCellPositions (0);
			_introAnimation.SafePlay ();
			var collector = new CoEx.CallbackCollector ();
			// Each side coroutine receives a callback from the collector and calls it when it
			// finishes; the wait below goes through the same collector.
			StartCoroutine (Co_PlayCoreAnimation (collector.AddCallback ()));
			StartCoroutine (Co_PlayGlobAnimation (collector.AddCallback ()));
			yield return new WaitForSeconds (_delayBeforeMoveToCircle);
			var mt = 0f;
			while(mt < _moveToCircleLength) {
				// mt starts at 0, so the first frame evaluates the curves at 0. Time is added
				// after the yield, so with the default length of 1 second the loop exits on the
				// first frame where the accumulated time reaches 1.
				var t = mt / _moveToCircleLength;
				var pt = _moveToCirclePositionCurve.Evaluate (t);
				UpdateCellPositions (pt);
				var st = _moveToCircleScaleCurve.Evaluate (t);
				UpdateCellScales (st);
				yield return null;
				mt += Time.deltaTime;
			}
			// The last loop frame can stop short of t = 1, so the final values are applied here
			// before the cells' own Update takes over their positions.
			UpdateCellPositions (1f);
			UpdateCellScales (_moveToCircleScaleCurve.Evaluate(1f));
			SetCellsAutoReposition (true);
			yield return CoEx.YieldForCallback (this, collector.SetReady);
			onComplete.SafeCall ();
			yield return new WaitForSeconds (_delayBeforeReadyForDestruction);
			onReadyToDestroy.SafeCall();
		}

		private IEnumerator Co_PlayCoreAnimation(Action onComplete) {
			yield return new WaitForSeconds (_delayBeforeCoreAnimation);
			// The cell glows start only when the core animation finishes; they are started but not
			// waited on before completion is reported.
			_coreAnimation.SafePlay (() => {
				foreach(var collectible in CollectibleCells) {
					collectible.PlayGlowAnimation();
				}
				onComplete.SafeCall ();
			});
		}

		private IEnumerator Co_PlayGlobAnimation(Action onComplete) {
			yield return new WaitForSeconds (_delayBeforeGlobMovement);
			var gt = 0f;
			while(gt < _globMoveLength) {
				var t = gt / _globMoveLength;
				var pt = _globPositionCurve.Evaluate (t);
				UpdateGlobPosition (pt);
				yield return null;
				gt += Time.deltaTime;
			}
			UpdateGlobPosition (1f);
			onComplete.SafeCall ();
		}

		private void UpdateCellPositions (float t) {
			foreach (var cell in CollectibleCells) {
				cell.TransitionToHolderPosition (t);
			}
		}

		private void SetCellsAutoReposition (bool auto) {
			foreach (var cell in CollectibleCells) {
				cell.AutoRepositionToHolder = auto;
			}
		}

		private void UpdateCellScales (float t) {
			foreach (var cell in CollectibleCells) {
				cell.UpdateScale (t);
			}
		}

		private void UpdateGlobPosition (float t) {
			// Interpolates from the glob's parent position, so at 0 the glob sits on its parent
			// and at 1 it sits on GlobTargetPosition.
			_globTransform.position = Vector3.LerpUnclamped (_globTransform.parent.position, GlobTargetPosition, t);
		}
	}
}
