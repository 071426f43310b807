/*
 * Turns a draggable widget into a yes/no picker: dragging or flicking right means positive, left
 * means negative, and the optional buttons pick the same outcomes. Press, drag-over and release
 * triggers drive a state machine: a press enters Pressed, drag-over enters Dragging, and the last
 * release decides between tap, swipe and return to rest. Each LateUpdate reads the object's
 * position and detects fast flicks from the per-frame movement. It also samples the side's effect
 * clip and either glides the object back or pushes it outward. SwipeSelectionBegan fires on
 * entering a swiped state, and SwipeSelectionComplete fires once the object passes the bounding
 * panel's edge.
 */
using System;

using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SwipeSelector {
	public class SwipeSelectionDecisionEventArgs : EventArgs {
		public SwipeSelectionDecisionEventArgs(bool decisionIsPositive) {
			this.DecisionIsPositive = decisionIsPositive;
		}

		public bool DecisionIsPositive { get; private set; }
	}

	public class DragSelectionUpdateEventArgs : EventArgs {
		public DragSelectionUpdateEventArgs(float dragSelectionPercentage) {
			this.DragSelectionPercentage = dragSelectionPercentage;
		}

		public float DragSelectionPercentage { get; private set; }
	}

	public class SwipeSelector : MonoBehaviour {
		enum SwipeSelectorState {
			None,
			Pressed,
			Dragging,
			ResetPosition,
			SwipedRight,
			SwipedLeft,
		}

		public event EventHandler<SwipeSelectionDecisionEventArgs> SwipeSelectionBegan;
		public event EventHandler<SwipeSelectionDecisionEventArgs> SwipeSelectionComplete;
		public event EventHandler<DragSelectionUpdateEventArgs> DragUpdate;
		public event EventHandler SelectorTapped;
		public event EventHandler SelectorPressed;
		public event EventHandler SelectorReleased;

		public UIWidget DragObjectSpawnContainer { get { return _dragObjectWidget; } }
		SwipeSelectorState State {
			get { return _state; }
			set {
				// Returning early on an unchanged state keeps SwipeSelectionBegan from firing
				// twice for the same swipe.
				if (_state == value) { return; }
				_state = value;
				// Buttons stay usable only in None and Pressed. Once swiped, IsEnabled false also
				// disables the collider and cancels drag movement.
				EnableButtons = !State.EqualsAny(SwipeSelectorState.Dragging, SwipeSelectorState.ResetPosition, SwipeSelectorState.SwipedLeft, SwipeSelectorState.SwipedRight);
				IsEnabled = !IsSwiped;
				if (IsSwiped) {
					// The event argument is true for a right swipe and false for a left swipe.
					SwipeSelectionBegan.InvokeIfNotNull(this, new SwipeSelectionDecisionEventArgs(State == SwipeSelectorState.SwipedRight));
				}
			}
		}
		bool EnableButtons {
			set {
				_positiveXButton.SafeIsEnabled(value);
				_negativeXButton.SafeIsEnabled(value);
			}
		}

		Vector3 ResetPosition { get; set; }
		Vector3 PreviousDragPosition { get; set; }
		Vector3 CurrentDragPosition { get; set; }
		DateTime? PressTimestamp { get; set; }
		int PressedFingersCount { get; set; }

		/// <summary>
		/// Compared with the squared distance moved in one frame, so 1200 means roughly 34.6 units
		/// per frame (√1200) counts as a flick.
		/// </summary>
		[SerializeField] float _deltaSwipeThresholdSquared = 1200.0f;
		/// <summary>
		/// Local x speed per second while swiped; at 60 fps, 1200 moves the object 20 units a
		/// frame.
		/// </summary>
		[SerializeField] float _swipeAnimationMagnitude = 1200.0f;
		/// <summary>
		/// Seconds within which a release that never dragged counts as a tap.
		/// </summary>
		[SerializeField] float _tapTimeout = 1.0f;

		[SerializeField] SingleAnimation _swipeEffectsPositiveAnimation;
		[SerializeField] SingleAnimation _swipeEffectsNegativeAnimation;
		[SerializeField] UIDragObject _dragObject;
		[SerializeField] UIWidget _dragObjectWidget;
		[SerializeField] SwipeSelectorDragEffects _dragEffects;
		[SerializeField] UIPanel _dragObjectBoundingPanel;
		[SerializeField] UIEventTrigger _dragObjectEventTrigger;
		[SerializeField] UIWidget _swipeSelectionBounds;
		[SerializeField, Header("Optional Buttons")] UIButton _positiveXButton;
		[SerializeField] UIButton _negativeXButton;
		SwipeSelectorState _state;

		bool IsSwiped { get { return State == SwipeSelectorState.SwipedLeft || State == SwipeSelectorState.SwipedRight; } }
		/// <summary>
		/// Each bound is half the widget's width either side of the rest x. For example, rest at 0
		/// with a 600-wide panel gives ±300, and a 200-wide selection widget gives ±100.
		/// </summary>
		float PositiveDragBounds { get { return ResetPosition.x + _dragObjectBoundingPanel.width * 0.5f; } }
		float NegativeDragBounds { get { return ResetPosition.x - _dragObjectBoundingPanel.width * 0.5f; } }
		float PositiveSelectionBounds { get { return ResetPosition.x + _swipeSelectionBounds.width * 0.5f; } }
		float NegativeSelectionBounds { get { return ResetPosition.x - _swipeSelectionBounds.width * 0.5f; } }

		public bool IsEnabled {
			set {
				EnableButtons = value;
				if (!value) {
					_dragObject.CancelMovement();
				}
				Collider dragObjectCollider = _dragObject.GetComponent<Collider>();
				if (dragObjectCollider != null) {
					dragObjectCollider.enabled = value;
				}
			}
		}
		public bool IsInUse {
			get { return State != SwipeSelectorState.None; }
		}

		void Awake () {
			ResetPosition = _dragObject.transform.localPosition;
			State = SwipeSelectorState.None;
			_positiveXButton.RegisterOnClickDelegateIfButtonNotNull(OnPositiveButtonPressed);
			_negativeXButton.RegisterOnClickDelegateIfButtonNotNull(OnNegativeButtonPressed);

			EventDelegate.Add(_dragObjectEventTrigger.onPress, Pressed);
			EventDelegate.Add(_dragObjectEventTrigger.onDragOver, DragStarted);
			EventDelegate.Add(_dragObjectEventTrigger.onRelease, Released);
		}

		void Pressed () {
			// Only the first finger starts a press; extra fingers just raise the count, so the
			// press ends when all have lifted.
			if (PressedFingersCount == 0) {
				State = SwipeSelectorState.Pressed;
				PressTimestamp = DateTime.Now;
				SelectorPressed.InvokeIfNotNull(this);
			}
			PressedFingersCount ++;
		}

		void Tapped () {
			// Goes straight to None when already at the origin, otherwise glides back through
			// ResetPosition.
			State = CurrentDragPosition.Approximately(Vector3.zero) ? SwipeSelectorState.None : SwipeSelectorState.ResetPosition;
			PressTimestamp = null;
			SelectorTapped.InvokeIfNotNull(this);
		}

		void DragStarted () {
			if (PressedFingersCount > 0) {
				State = SwipeSelectorState.Dragging;
			}
		}

		void Released () {
			// Releases with no counted press are ignored.
			if (PressedFingersCount == 0) {
				return;
			}
			PressedFingersCount = PressedFingersCount - 1;
			if (PressedFingersCount > 0) {
				return;
			}
			SelectorReleased.InvokeIfNotNull(this);

			// Still Pressed means no drag happened: a quick release is a tap, a slow one returns
			// to rest. Either way the state is no longer Dragging, so the method returns below.
			if (State == SwipeSelectorState.Pressed) {
				if (PressTimestamp != null) {
					var now = DateTime.Now;
					var diff = (now - (DateTime)PressTimestamp).TotalSeconds;
					if (diff < _tapTimeout) {
						Tapped();
						return;
					}
				}
				State = CurrentDragPosition.Approximately(Vector3.zero) ? SwipeSelectorState.None : SwipeSelectorState.ResetPosition;
			}
			PressTimestamp = null;
			
			if (State != SwipeSelectorState.Dragging) {
				return;
			}

			// Dropping past the narrower selection bounds commits to a side; anything short of
			// them glides back.
			if (CurrentDragPosition.x >= PositiveSelectionBounds) {
				State = SwipeSelectorState.SwipedRight;
			} else if (CurrentDragPosition.x <= NegativeSelectionBounds) {
				State = SwipeSelectorState.SwipedLeft;
			} else {
				State = SwipeSelectorState.ResetPosition;
			}
		}

		void LateUpdate () {
			// release the press ourselves when no touches remain but a release call never arrived
			if (PressedFingersCount > 0 && Input.touchCount == 0) {
				// Forcing the count to 1 makes the single Released call reach zero and run the
				// full release logic.
				PressedFingersCount = 1;
				Released();
			}

			// Checked first, so once the object sits beyond a drag bound nothing else runs that
			// frame, even when not dragging.
			if (DetectSelectionCompleted()) {
				return;
			}

			var newPosition = _dragObject.transform.localPosition;
			PreviousDragPosition = CurrentDragPosition;
			CurrentDragPosition = newPosition;

			// A detected flick changes state and skips the rest of this frame. The swipe movement
			// starts on the next LateUpdate.
			if (DetectIsSwipeBeginning(PreviousDragPosition, CurrentDragPosition)) {
				return;
			}

			UpdateEffectsAnimation();

			switch (State) {
				case SwipeSelectorState.Dragging:
					break;
				case SwipeSelectorState.ResetPosition:
					UpdateResetPosition();
					break;
				case SwipeSelectorState.SwipedRight:
				case SwipeSelectorState.SwipedLeft:
					UpdateSwipedPosition();
					break;
			}
		}

		bool DetectSelectionCompleted () {
			if (State == SwipeSelectorState.Dragging) {
				return false;
			}

			if (CurrentDragPosition.x >= PositiveDragBounds) {
				AudioManager.Instance.PlaySound (AudioClipName.Effects.BonusExtrachance);
				SwipeSelectionComplete.InvokeIfNotNull(this, new SwipeSelectionDecisionEventArgs(true));
				return true;
			}

			if (CurrentDragPosition.x <= NegativeDragBounds) {
				AudioManager.Instance.PlaySound (AudioClipName.Effects.IapScreenTransitionSwoosh);
				SwipeSelectionComplete.InvokeIfNotNull(this, new SwipeSelectionDecisionEventArgs(false));
				return true;
			}

			return false;
		}

		bool DetectIsSwipeBeginning (Vector3 oldPosition, Vector3 newPosition) {
			// Flicks count only while a finger is down and no side has been chosen yet.
			if (PressedFingersCount > 0 && !IsSwiped) {
				var deltaMoved = (newPosition - oldPosition).sqrMagnitude;
				if (deltaMoved >= _deltaSwipeThresholdSquared) {
					State = newPosition.x > oldPosition.x ? SwipeSelectorState.SwipedRight : SwipeSelectorState.SwipedLeft;
					return true;
				}
			}

			return false;
		}

		void UpdateSwipedPosition () {
			WoFDebug.Assert(IsSwiped, "Should only be updating swipes if we are in Swipe state! Current state: " + State);

			var swipeVelocity = _swipeAnimationMagnitude;

			if (State == SwipeSelectorState.SwipedLeft) {
				swipeVelocity *= -1.0f;
			}

			// Only x advances; y and z are kept from the current position.
			_dragObject.transform.localPosition = new Vector3(CurrentDragPosition.x + swipeVelocity * Time.deltaTime, CurrentDragPosition.y, CurrentDragPosition.z);
		}

		void UpdateResetPosition () {
			WoFDebug.Assert(State == SwipeSelectorState.ResetPosition, "Should only be resetting position in ResetPosition state! Current state: " + State);

            var resetVelocityDir = (ResetPosition - CurrentDragPosition).normalized;

			// Steps toward rest at the speed set in SwipeSelectorDragEffects, scaled by frame
			// time.
			CurrentDragPosition += _dragEffects.ReturnVelocityMagnitude * Time.deltaTime * resetVelocityDir;
			_dragObject.transform.localPosition = CurrentDragPosition;

			// Detect if we crossed back over the origin
			var signChangedX = (
				PreviousDragPosition.x > 0.0f &&
				CurrentDragPosition.x <= 0.0f
			) || (
				PreviousDragPosition.x < 0.0f &&
				CurrentDragPosition.x >= 0.0f
			);

			var revertedToZero = PreviousDragPosition.x.Approximately(0.0f) && CurrentDragPosition.x.Approximately(0.0f) &&
				(
					(PreviousDragPosition.y < 0.0f && CurrentDragPosition.y >= 0.0f) ||
					(PreviousDragPosition.y > 0.0f && CurrentDragPosition.y <= 0.0f)
				);

			if (signChangedX || revertedToZero) {
                _dragObject.transform.localPosition = ResetPosition;
				State = SwipeSelectorState.None;
			}
		}

		void UpdateEffectsAnimation () {
			float dragBounds;
			SingleAnimation animation;
			var isPositive = CurrentDragPosition.x >= 0.0f;
			if (isPositive) {
				dragBounds = PositiveDragBounds;
				animation = _swipeEffectsPositiveAnimation;
			} else {
				dragBounds = NegativeDragBounds;
				animation = _swipeEffectsNegativeAnimation;
			}
			var timeLength = animation.Clip.length;
			// Both sides give a positive fraction. For example, x=150 against bound 300 gives 0.5,
			// and x=-150 against -300 also gives 0.5, so the clip is sampled at half its length.
			// DragUpdate then receives 0.5 or -0.5.
			var percentage = CurrentDragPosition.x / dragBounds;
			animation.Clip.SampleAnimation(_dragObject.gameObject, percentage * timeLength);
			
			DragUpdate.InvokeIfNotNull(this, new DragSelectionUpdateEventArgs(percentage * (isPositive ? 1 : -1)));
		}

		public void ResetDragObject() {
			State = SwipeSelectorState.None;
			CurrentDragPosition = ResetPosition;
			PreviousDragPosition = ResetPosition;

			// Sampling the positive clip at time 0 puts back the pose the effect animations
			// change.
			_swipeEffectsPositiveAnimation.Clip.SampleAnimation(_dragObject.gameObject, 0.0f);
			_dragObject.transform.localPosition = ResetPosition;
			_dragObject.CancelMovement();
			_dragObjectWidget.Invalidate(true);
			IsEnabled = true;
		}

		void OnPositiveButtonPressed () {
			// The buttons act only while the selector is idle.
			if (State != SwipeSelectorState.None) { return; }
			State = SwipeSelectorState.SwipedRight;
		}

		void OnNegativeButtonPressed () {
			if (State != SwipeSelectorState.None) { return; }
			State = SwipeSelectorState.SwipedLeft;
		}
	}
}
