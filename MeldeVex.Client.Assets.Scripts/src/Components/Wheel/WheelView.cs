/*
 * Drives a 3D prize wheel in Unity. It lays slice objects around a wheel model, lets the player
 * drag the wheel, and turns swipes, flicks, taps or repeated idle shakes into spin requests. It
 * then plays back a given WheelSpin with eased angles and matching audio. Init must run before
 * LoadWheel, because it caches the camera, the ticker and the normal physics timestep; LoadWheel
 * swaps the model, places slices and picks StartAngle. While the wheel is idle and input is on,
 * Update drags the wheel or springs it back to StartAngle and raises WheelSwiped on a gesture.
 * StartSpin runs a motion coroutine and an audio coroutine side by side, and SpinDidFinish stores
 * the landing angle as the new StartAngle before invoking the completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Profiles.Swipe;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using Slice = MeldeVex.Common.Models.Game.Slice;
using Random = UnityEngine.Random;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
	using Wheel = MeldeVex.Common.Models.Game.Wheel;

	/// <summary>
	/// Unity adds a SwipeDetector alongside this component, so the GetComponent call in
	/// SetupSwipeDetector has one to find.
	/// </summary>
	[RequireComponent(typeof(SwipeDetector))]
	public class WheelView : View
	{
		/// <summary>
		/// Raised by SpinDispatch with the current angle, a signed speed and a speed type; this
		/// view does not start a spin itself, StartSpin does that.
		/// </summary>
		internal event EventHandler<WheelSwipeEventArgs> WheelSwiped;
		/// <summary>
		/// Raised from UpdateShaking on each shake that happens before the automatic spin, with a
		/// null sender.
		/// </summary>
		internal event EventHandler WheelShook;

		/// <summary>
		/// Added both when placing slices and when reading AngleAtTickerTip, so slice placement and
		/// the prize lookup share one angular frame.
		/// </summary>
		private const float SliceAngleOffset = -90f;

		/// <summary>
		/// X tilt of _wheelModelsRoot when hidden; OnAngle is the shown tilt, and Co_Transition
		/// eases between the two.
		/// </summary>
		private const float OffAngle = 32f;
		private const float OnAngle = -90f;
		private const float TransitionLength = 0.5f;
		private const float QuickSpinTransitionLength = 0.3f;
		private const float TimeBetweenSpinAndTransition = 0.5f;
		/// <summary>
		/// Physics step used while the wheel body is non-kinematic; DisableWheelPhysics restores
		/// NormalFixedTimestep.
		/// </summary>
		private const float PhysicsEnabledFixedTimestep = 0.005f;
		/// <summary>
		/// Fraction of a peg added to the end angle for BarelyMissesNextWedge spins.
		/// </summary>
		private const float MissesNextEndAnglePhysicsAdjustFactor = 0.5f;

		private const float ShakeAmount = 0.12f;

		/// <summary>
		/// Seconds of blocked input after IsPaused changes; Co_WheelSpinAudio also reuses it as a
		/// fade-in factor.
		/// </summary>
		private const float PauseCoolDownLength = 0.25f;

		[SerializeField]
		private Transform _wheelModelsRoot;

		[SerializeField]
		private Transform _wheelModelParent;

		private WheelTicker _ticker;
		[SerializeField]
		private Transform _tickerTransform;
		[SerializeField]
		private WheelSliceObject[] _wheelSlices;
		[SerializeField]
		private WheelSliceFactory _wheelSliceFactory; //Factory Class which instantiates the prefab according to what it needs.
		[SerializeField]
		private SliceDefinitionCollection _sliceDefinitionCollection;
		[SerializeField]
		private ColorDefinitionCollection _colorDefinitionCollection;
		[SerializeField]
		private SwipeDetector _swipeDetector;
		[SerializeField]
		private TapDetector _tapDetector;
		[SerializeField]
		private Animation _wheelTargetAnimation;
		[SerializeField]
		private SingleAnimation _shimmerAnimation;
		[SerializeField]
		private GameObject _shimmerGameObject;

		private Camera _camera;
		private bool _isPaused;
		private bool _enableInput;

		//Shake
		private Vector3 _wheelModelsRootOriginalPos;
        private WheelModelSetup CurrentWheel { get; set; }

		/// <summary>
		/// SpinDispatch lerps between this and _maxInitialSpinSpeed by swipe strength, e.g.
		/// strength 0.5 with the defaults gives 200.
		/// </summary>
		[SerializeField]
		private float _minInitialSpinSpeed = 100f;

		[SerializeField]
		private float _maxInitialSpinSpeed = 300f;

		/// <summary>
		/// Scales the spring-back step in MoveTowardsStartAngle.
		/// </summary>
		[SerializeField]
		private float _returnSpeed = 700f;
		[SerializeField]
		private bool _useScreenSizeSwipingProfiles = true;

		[SerializeField] private LayerMask _touchLayerMask;

		/// <summary>
		/// Taps whose horizontal vector is shorter than this pick a direction from the screen side
		/// instead.
		/// </summary>
		[SerializeField]
		private float _minTapVectorSwipe = 0.025f;

		/// <summary>
		/// Together with _wheelSpinEndAudioLength, decides how long before the spin's end the
		/// closing sound starts.
		/// </summary>
		[SerializeField]
		private float _wheelSpinBeginningAudioLength = 0.471f;

		[SerializeField]
		private float _wheelSpinEndAudioLength = 2.191f;

		/// <summary>
		/// Null until the first LoadWheel; Angle checks for that, while SetAngle and the physics
		/// toggles assume a wheel is loaded.
		/// </summary>
		private Transform WheelBaseTransform => CurrentWheel != null ? CurrentWheel.BaseTransform : null;

		private WheelAnimation WheelAnimation => CurrentWheel != null ? CurrentWheel.WheelAnimation : null;

		private bool Dragging { get; set; }

		private Vector3 LastTouch { get; set; }

		private float LastDraggingAngle { get; set; }

		/// <summary>
		/// Both coroutine handles are kept so TransitionOutAndFinishQuickSpin can stop them
		/// mid-spin.
		/// </summary>
		private IEnumerator SpinAnimationCoroutine { get; set; }

		private IEnumerator SpinAudioCoroutine { get; set; }

		/// <summary>
		/// Looping spin sound, kept so the audio coroutine and the quick finish can fade or stop
		/// it.
		/// </summary>
		private AudioReference SpinLoopFXId { get; set; }

		internal bool IsPaused
		{
			get { return _isPaused; }
			// A change of pause state restarts the cooldown. Update only counts the cooldown down
			// while unpaused, so after unpausing input stays blocked for PauseCoolDownLength more
			// seconds.
			set
			{
				if(value != _isPaused)
					PauseCoolDown = PauseCoolDownLength;

				_isPaused = value;
				EnableInput = !value;
			}
		}
		private Action WheelSpinCompletionHandler { get; set; }

		private bool PauseCoolingDown { get { return PauseCoolDown > 0f; } }

		/// <summary>
		/// Reads false during the pause cooldown even after being set true; the setter passes only
		/// the raw value to the tap detector.
		/// </summary>
		private bool EnableInput
		{
			get { return _enableInput && !PauseCoolingDown; }
			set
			{
				_enableInput = value;
				_tapDetector.InputEnabled = value;
			}
		}

		private bool PhysicsEnabled { get; set; }

		public bool Spinning { get; private set; }

		public bool InSlowDownRange { get; private set; }

		/// <summary>
		/// Rest angle the idle wheel springs back to; SpinDidFinish replaces it with each landing
		/// angle.
		/// </summary>
		public float StartAngle { get; set; }

		/// <summary>
		/// True while the idle wheel runs under physics, cleared on any dispatch and by
		/// PrepareForSimulatedSpin.
		/// </summary>
		public bool EnableSingleTickSfx { get; private set; }

		private float NormalFixedTimestep { get; set; }

		public bool IsWheelShakeEnabled { get; private set; }

		private bool IsAutoSpinEnabled { get; set; }

		private WheelTypes WheelType { get; set; }

		private bool SpinHandShowed { get; set; }

		/// <summary>
		/// Seconds until the next idle shake, counted down in UpdateShaking.
		/// </summary>
		private float TimeRemaining { get; set; }

		public float ShakeDuration { get; set; }

		private int ShakeTimes { get; set; }

		private float PauseCoolDown { get; set; }

		public SpinDirection SpinDirection { get; private set; }

		public bool IsStandardWheel { get { return WheelType == WheelTypes.Standard; } }


		public float Angle // calculated main wheel angle based on what the player sees on the wheel spinning
		{
			// Read back from the transform, so Unity reports it in the 0 to 360 range; 0 when no
			// wheel is loaded.
			get { return WheelBaseTransform != null ? this.WheelBaseTransform.localEulerAngles.y : 0; }
		}

		public float TickerAngle //calculated angle off of ticker transform
		{
			get { return _tickerTransform.localEulerAngles.y; }
			set { SetTickerAngle(value); }
		}

		public Vector3 TickerTipPosition //position of the tip of the ticker
		{
			get { return _ticker.TickerTipPosition; }
		}

		public float AngleAtTickerTip //angle of wheel slice where ticker tip touches the wheel (for calculating which prize wins)
		{
			// Moves the ticker tip into wheel-local space, flattens Y and takes atan2(z, x) in
			// degrees plus SliceAngleOffset. A tip on the local +Z axis gives atan2(1, 0) = 90, so
			// the result is 0. An inactive object falls back to Angle.
			get
			{
				if(!gameObject.activeInHierarchy)
					return this.Angle;

				Vector3 TickerTipLocalPos = this.WheelBaseTransform.InverseTransformPoint(this.TickerTipPosition);
				TickerTipLocalPos.y = 0;
                
				float clockWiseAngle = Mathf.Atan2(TickerTipLocalPos.z, TickerTipLocalPos.x) * Mathf.Rad2Deg;

				return clockWiseAngle + WheelView.SliceAngleOffset;
			}
		}

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Ignore; }
		}

		/// <summary>
		/// Must precede LoadWheel. Fixed timestep is read here, before any physics toggle changes
		/// it.
		/// </summary>
		public void Init(Camera inputCamera)
		{
			this._shimmerGameObject.Deactivate();
			this._camera = inputCamera;
			this._ticker = this._tickerTransform.GetComponent<WheelTicker>();
			this._wheelModelsRootOriginalPos = this._wheelModelsRoot.localPosition;

			SetupSwipeDetector();
			this._tapDetector.Init(this._camera);

			this.NormalFixedTimestep = Time.fixedDeltaTime;
			this.SetTickerAngle(0);
		}

		public WheelModelSetup InstantiateWheelModel(WheelModelSetup wheelModelPrefab)
		{
			// Each new model shares the view's target animation.
			WheelModelSetup model = wheelModelPrefab.InstantiateWithParent<WheelModelSetup>(this._wheelModelParent, true);
			model.TargetAnimation = this._wheelTargetAnimation;
			return model;
		}

		/// <summary>
		/// Detector speed thresholds scale with Screen.width: a MaxSpeedFactor of 2 on a
		/// 1080-pixel-wide screen caps tracked speed at 2160, and both required speeds are
		/// fractions of that cap. With the flag off, the detector keeps its serialized settings.
		/// </summary>
		private void SetupSwipeDetector()
		{
			this._swipeDetector = this.gameObject.GetComponent<SwipeDetector>();
			this._swipeDetector.Camera = this._camera;

			if(this._useScreenSizeSwipingProfiles)
			{
				SwipeProfile profile;
				if(ScreenUtils.ScreenSize.IsLargeWidth())
				{
					profile = new SwipeProfileLargeScreenWidth();
				}
				else if(ScreenUtils.ScreenSize.IsMediumWidth())
				{
					profile = new SwipeProfileMediumScreenWidth();
				}
				else
				{
					profile = new SwipeProfile();
				}

				this._swipeDetector.MaxTrackedSpeed = profile.MaxSpeedFactor*Screen.width;
				this._swipeDetector.InitialRequiredSpeed = this._swipeDetector.MaxTrackedSpeed*profile.RequiredSpeedRatioInitial;
				this._swipeDetector.RequiredSpeedAtMaxDistance = this._swipeDetector.MaxTrackedSpeed*profile.RequiredSpeedRatioMaxDistance;
				this._swipeDetector.RequiredScreenDistance = profile.RequiredScreenDistance;
				this._swipeDetector.MaxTrackedScreenDistance = profile.MaxScreenDistance;
				this._swipeDetector.RequiredTime = profile.RequiredTime;
				this._swipeDetector.RequiredSpeedDependsOnDistance = profile.RequiredSpeedDependsOnDistance;
				this._swipeDetector.StrengthRatioSpeed = profile.StrengthRatioSpeed;
				this._swipeDetector.StrengthRatioDistance = profile.StrengthRatioDistance;
				this._swipeDetector.VerticalLineThreshold = profile.VerticalLineThreshold;
				this._swipeDetector.LineErrorThreshold = profile.LineErrorThreshold;
				this._swipeDetector.CurveErrorThreshold = profile.CurveErrorThreshold;
			}
		}

		/// <summary>
		/// Order matters. Cleanup despawns old slices and nulls the array, so SetupWheelSlices
		/// always fetches fresh objects. The old model is destroyed and a new one made, the ticker
		/// is repointed, physics is set back to kinematic, slices are parented to the new base, and
		/// only then is the start angle applied.
		/// </summary>
		public void LoadWheel(Wheel wheel, WheelTypes wheelType, WheelModelSetup wheelModelPrefab, bool autoSpin = false, SliceDefinitionCollection sliceDefinitionCollection = null, CurrencySymbolType currencySymbol = CurrencySymbolType.DollarSign)
		{
			if(sliceDefinitionCollection == null)
				sliceDefinitionCollection = this._sliceDefinitionCollection;

			WoFDebug.Profiler.BeginSample("CUSTOM:WheelView.LoadWheel()::SetupSliceFactory");

			//setup slice factories
			WheelSliceFactory sliceFactory = this._wheelSliceFactory;
			sliceFactory.CurrencySymbolType = currencySymbol;
			sliceFactory.SetSliceDefinitionsIfEmpty(sliceDefinitionCollection);
			sliceFactory.SetColorDefinitionsIfEmpty(this._colorDefinitionCollection);

			//cleanup unused objects
			Cleanup(sliceFactory);

			WoFDebug.Profiler.EndSample();


			this.WheelType = wheelType;
			//wheel model setup
			WoFDebug.Profiler.BeginSample("CUSTOM:WheelView.LoadWheel()::CleanupCurrentWheel");

			if(this.CurrentWheel != null)
				Destroy(this.CurrentWheel.gameObject);

			WoFDebug.Profiler.EndSample();

			WoFDebug.Profiler.BeginSample("CUSTOM:WheelView.LoadWheel()::NewCurrentWheel");

			this.CurrentWheel = InstantiateWheelModel(wheelModelPrefab);
			WoFDebug.Profiler.EndSample();

			// The ticker must follow the newly created base transform, not the destroyed one.
			this._ticker.WheelBaseTransform = WheelBaseTransform;

			WoFDebug.Profiler.BeginSample("CUSTOM:WheelView.LoadWheel()::DisableWheelPhysics");
			// Makes the body kinematic and restores the global timestep; Update turns physics back
			// on once the wheel is idle with input enabled.
			DisableWheelPhysics();
			WoFDebug.Profiler.EndSample();

			WoFDebug.Profiler.BeginSample("CUSTOM:WheelView.LoadWheel()::SetupWheelSlices");
			SetupWheelSlices(wheel, sliceFactory);
			WoFDebug.Profiler.EndSample();


			WoFDebug.Profiler.BeginSample("CUSTOM:WheelView.LoadWheel()::ConfigureStartAngle");

			ConfigureStartAngle(wheel);

			WoFDebug.Profiler.EndSample();

			IsAutoSpinEnabled = autoSpin;
		}

		private void ConfigureStartAngle(Wheel wheel)
		{
			// The bonus wheel always starts centred on slice index 2: that slice's angle plus half
			// a slice width.
			if(WheelType == WheelTypes.Bonus)
			{
				StartAngle = wheel.GetSliceAngle(2) + wheel.GetAnglePerSlice()*0.5f;
			}
			else
			{
				StartAngle = GetRandomStartAngle(wheel);
			}
			SetAngle(StartAngle);
		}

		/// <summary>
		/// Prefers a random Empty slice and returns its centre. With 24 slices each spans 15°, so
		/// index 3 gives 3*15 + 7.5 = 52.5. If no slice is Empty, any index is chosen.
		/// </summary>
		private float GetRandomStartAngle(Wheel wheel)
		{
			int slicesCount = wheel.Slices.Count;
			WoFDebug.Assert(slicesCount > 0, "Wheel has no slices");

			float anglePerSlice = (360.0f/slicesCount);

			int index;
			var emptySlices = new List<int>();
			for(int i = 0; i < wheel.Slices.Count; i++)
			{
				if(wheel.Slices[i].Type == SliceType.Empty)
				{
					emptySlices.Add(i);
				}
			}

			if(emptySlices.Count > 0)
			{
				//Choose an empty to start on
				int emptyIndex = Random.Range(0, emptySlices.Count);
				index = emptySlices[emptyIndex];
			}
			else
			{
				index = Random.Range(0, slicesCount);
			}

			return (index*anglePerSlice) + 0.5f*anglePerSlice;
		}

		/// <summary>
		/// Returns each non-null slice to the factory and drops the array.
		/// </summary>
		public void Cleanup(WheelSliceFactory factory)
		{
			if(this._wheelSlices != null)
			{
				foreach(WheelSliceObject slice in this._wheelSlices.Where(slice => slice != null))
				{
					factory.Despawn(slice);
				}
				this._wheelSlices = null;
			}
		}

		public void SetTickerAngle(float tickerAngle)
		{
			Vector3 euler = this._tickerTransform.localEulerAngles;
			euler.y = tickerAngle;
			this._tickerTransform.localEulerAngles = euler;
		}

		public void SetWheelAngle(float angle)
		{
			this.StartAngle = angle;
			SetAngle(angle);
		}

		/// <summary>
		/// The index follows the order SetupWheelSlices used to place the slices.
		/// </summary>
		public void AnimateSlice(int index, Action callback, Action replacementAnimationStarted, Slice surpriseSlice = null, WheelSettings.Slice.SliceAnimationType animType = default(WheelSettings.Slice.SliceAnimationType))
		{
			this._wheelSlices[index].AnimateLanded(callback, replacementAnimationStarted, surpriseSlice, animType);
		}

		public void AnimateSubSlice(int sliceIndex, int subSliceIndex, Action callback, WheelSettings.Slice.SliceAnimationType animType)
		{
			WoFDebug.Assert((sliceIndex >= 0 && sliceIndex < _wheelSlices.Length), "slice index is invalid! " + sliceIndex);
			this._wheelSlices[sliceIndex].AnimateSubSlice(subSliceIndex, callback, animType);
		}


		/// <summary>
		/// The handler is stored before the coroutines start. Both coroutines run side by side,
		/// each holding its own clock while IsPaused.
		/// </summary>
		public void StartSpin(WheelSpin wheelSpin, Action onComplete)
		{
			WheelSpinCompletionHandler = onComplete;

			SpinAnimationCoroutine = Co_SpinWheel(wheelSpin);
			SpinAudioCoroutine = Co_WheelSpinAudio(wheelSpin);
			StartCoroutine(SpinAnimationCoroutine);
			StartCoroutine(SpinAudioCoroutine);
		}

		public void AnimateToState(WheelAnimation.State state, Action onComplete = null)
		{
			// With no WheelAnimation, falls back to the tilt coroutine via SetEnabled.
			if(this.WheelAnimation == null)
			{
				SetEnabled(state == WheelAnimation.State.Normal, onComplete);
				return;
			}

			// Counters restart, and idle shaking is switched on only when heading to Normal.
			ResetShake(true, state == WheelAnimation.State.Normal);
			this.EnableInput = false;
			// Snaps the tilt to shown so the state animation starts from a known pose.
			this._wheelModelsRoot.localEulerAngles = Vector3.right*OnAngle;

			this.WheelAnimation.TransitionToState(state, delegate
			{
				this.EnableInput = state == WheelAnimation.State.Normal;
				onComplete.SafeCall();
			});
		}

		public override void PlayIntroAnimations(Action onComplete)
		{
			AnimateToState(WheelAnimation.State.Normal, onComplete);
		}

		public override void PlayOutroAnimations(Action onComplete)
		{
			AnimateToState(WheelAnimation.State.Hidden, onComplete);
		}

		/// <summary>
		/// StopAllCoroutines also ends any running spin or audio coroutine before the tilt
		/// transition begins.
		/// </summary>
		private void SetEnabled(bool wheelEnabled, Action onComplete)
		{
			this.EnableInput = false;
			ResetShake(true, wheelEnabled);
			this.StopAllCoroutines();
			this.StartCoroutine(Co_Transition(wheelEnabled, TransitionLength, onComplete));
		}

		public void ToggleSwipeDraw(bool isEnabled)
		{
		}

		public void PrepareForSimulatedSpin()
		{
			EnableSingleTickSfx = false;
		}

		#region Update/Swipe Logic

		//Unity Update function.
		private void Update()
		{
			if(!Spinning && EnableInput)
			{
				CheckDragging();
				if(IsAutoSpinEnabled)
				{
					UpdateShaking();
					ShakeWheel();
				}
			}

			this._tapDetector.ClearQueuedTap();

			if(!IsPaused && PauseCoolDown > 0)
			{
				PauseCoolDown = Mathf.Max(0, PauseCoolDown - Time.deltaTime);
			}
		}
		/// <summary>
		/// The first idle frame switches on physics and single ticks. While touching, horizontal
		/// world movement of the hit point, times 10, becomes degrees: moving 0.3 units turns the
		/// wheel 3°. On release the wheel eases back to StartAngle.
		/// </summary>
		private void CheckDragging()
		{
			if(!Spinning && !PhysicsEnabled)
			{
				EnableWheelPhysics();
				EnableSingleTickSfx = true;
			}

			if(this._swipeDetector.IsTouchDown)
			{
				RaycastHit hit;
				var touchRay = this._camera.ScreenPointToRay(this._swipeDetector.CurrentTouchPosition);
				if(Physics.Raycast(touchRay, out hit, Mathf.Infinity, (int)this._touchLayerMask))
				{
					// Resetting LastTouch on the first contact keeps the wheel from jumping by the
					// distance since the last drag.
					if(!Dragging)
					{
						LastTouch = hit.point;
					}
					Dragging = true;
					var difference = (hit.point.x - LastTouch.x)*10f;
					LastTouch = hit.point;

					LastDraggingAngle = Angle;
					SetAngle(Angle + difference);

					if(Mathf.Abs(difference) > Mathf.Epsilon)
					{
						SpinDirection = difference.GetSpinDirection();
					}
				}
			}
			else
			{
				Dragging = false;

				MoveTowardsStartAngle();

				// The difference is measured after the step; a positive offset means the wheel is
				// returning the other way, hence the negation.
				var difference = GetDifferenceToStartAngle(Angle);
				if(Mathf.Abs(difference) > Mathf.Epsilon)
				{
					SpinDirection = (-difference).GetSpinDirection();
				}
			}

			CheckSpinDispatch();
		}

		/// <summary>
		/// Checks in priority order: a horizontal line or concave curve first, then a flick, then a
		/// queued tap. The line case keeps the SpinDirection left over from dragging.
		/// </summary>
		private void CheckSpinDispatch()
		{
			var queuedTap = this._tapDetector.GetQueuedValidTap();

			if(_swipeDetector.IsHorizontalLine() || _swipeDetector.IsConcaveCurve())
			{
				var strength = _swipeDetector.SwipeStrength;
				var sign = Mathf.Sign(_swipeDetector.CurrentVelocity.x);

				SpinDispatch(strength, sign);
			}
			else if(_swipeDetector.IsFlicked())
			{
				var strength = _swipeDetector.SwipeStrength;
				var sign = Mathf.Sign(_swipeDetector.FlickVelocity.x);
				SpinDirection = sign.GetSpinDirection();

				SpinDispatch(strength, sign);
			}
			else if(queuedTap != null)
			{
				SpinDirection spinDirection;
				//Use taps vector.. unless it's too small.
				if(Mathf.Abs(queuedTap.TapVector.x) >= this._minTapVectorSwipe)
				{
					spinDirection = queuedTap.TapVector.x.GetSpinDirection();
				}
				else
				{
					// Viewport x runs 0 to 1, so a tap right of centre gives a positive value.
					var right = queuedTap.ViewPortEndPos.x - 0.5f;
					spinDirection = right.GetSpinDirection();
				}

				SpinDirection = spinDirection;
				// Taps always use strength 0.5, the midpoint between the minimum and maximum
				// speeds.
				SpinDispatch(0.5f, spinDirection.GetAngleSign());
			}
		}

		/// <summary>
		/// Strength is random in 0 to 1; with no argument the direction is the enum's default.
		/// </summary>
		private void DispatchRandomSpin(SpinDirection spinDirection = default(SpinDirection))
		{
			this.SpinDirection = spinDirection;
			SpinDispatch(Random.value, spinDirection.GetAngleSign());
		}

		/// <summary>
		/// Stops shaking and clears its counters with shaking left disabled, then only raises
		/// WheelSwiped; nothing spins until StartSpin is called.
		/// </summary>
		private void SpinDispatch(float strength, float sign)
		{
			EnableSingleTickSfx = false;
			ResetShake(resetTime: true);

			var magnitude = strength;

			var speed = Mathf.Lerp(this._minInitialSpinSpeed, this._maxInitialSpinSpeed, magnitude);
			var spinSpeedType = WheelSpin.GetSpeedType(magnitude);

			var topStripSpinSpeed = speed*sign;

			var swipeInfo = new WheelSwipeInfo(Angle, topStripSpinSpeed, spinSpeedType, false);
			this.WheelSwiped.InvokeIfNotNull(this, new WheelSwipeEventArgs(swipeInfo));
		}

		/// <summary>
		/// Each time the timer runs out, ShakeTimes goes up by one. The expiry numbered
		/// NumOfShakesBeforeAutoSpin + 1 spins the wheel instead of shaking it; with a setting of
		/// 2, expiries 1 and 2 shake and the third spins. That dispatch also disables further
		/// shaking through ResetShake.
		/// </summary>
		public void UpdateShaking()
		{
			if(!IsWheelShakeEnabled)
				return;

			if(TimeRemaining > 0)
			{
				TimeRemaining -= Time.deltaTime;
			}
			else
			{
				ShakeTimes++;
				if(ShakeTimes == WheelConfigurations.NumOfShakesBeforeAutoSpin + 1)
				{
					DispatchRandomSpin();
				}
				else
				{
					this.WheelShook.InvokeIfNotNull(null);
					if(!Dragging) //If player is already swiping do not overwrite it
					{
						ShakeDuration = WheelConfigurations.ShakeDuration;
					}
					TimeRemaining = WheelConfigurations.ShakeInterval;
					this.SpinHandShowed = true;
				}
			}
		}

		/// <summary>
		/// Jitters the root inside a sphere of radius ShakeAmount every frame until ShakeDuration
		/// runs out, then recentres it without touching the timers.
		/// </summary>
		private void ShakeWheel()
		{
			if(ShakeDuration > 0)
			{
				this._wheelModelsRoot.localPosition = this._wheelModelsRootOriginalPos + Random.insideUnitSphere*ShakeAmount;
				ShakeDuration -= Time.deltaTime;
			}
			else
			{
				ResetShake(false);
			}
		}

		/// <summary>
		/// With resetTime, also restarts the counters and sets whether idle shaking is on; without
		/// it, only the current jitter stops.
		/// </summary>
		private void ResetShake(bool resetTime, bool enable = false)
		{
			if(resetTime)
			{
				ShakeTimes = 0;
				this.SpinHandShowed = false;
				TimeRemaining = WheelConfigurations.InitialShakeTime;
				this.IsWheelShakeEnabled = enable;
			}
			ShakeDuration = 0;
			this._wheelModelsRoot.localPosition = this._wheelModelsRootOriginalPos;
		}

		/// <summary>
		/// The step grows with the remaining distance, so the return slows as it closes in. At 90°
		/// away with a speed of 700 and 1/60 s frames, the step is 90/360*700/60 ≈ 2.9°.
		/// </summary>
		private void MoveTowardsStartAngle()
		{
			var difference = Mathf.Abs(GetDifferenceToStartAngle(Angle));
			var result = Mathf.MoveTowardsAngle(Angle, StartAngle, difference/360.0f*this._returnSpeed*Time.deltaTime);
			SetAngle(result);
		}

		/// <summary>
		/// Wraps the signed offset into -180 to 180: Angle 350 with StartAngle 10 gives 340, which
		/// becomes -20.
		/// </summary>
		private float GetDifferenceToStartAngle(float angleFrom)
		{
			var result = angleFrom - StartAngle;
			for(; result < -180f; result += 360f)
			{
			}
			for(; result > 180f; result -= 360f)
			{
			}
			return result;
		}
		#endregion Update/Swipe Logic


		//Instantiates the wheel slices and sets up their angles and positions.
		private void SetupWheelSlices(Wheel wheel, WheelSliceFactory factory)
		{
			//If wheelSliceObject array is null or if the  current slices count is not the same as the new wheel slices count create a new wheelSliceObject array
			if(this._wheelSlices == null || this._wheelSlices.Length != wheel.Slices.Count)
			{
				this._wheelSlices = new WheelSliceObject[wheel.Slices.Count];
			}

			//Set up wheel slice angle values
			var difference = Mathf.PI*2f/wheel.Slices.Count;
			var sliceAngle = -difference/2;
			var radius = 5.47f;
			for(int i = 0; i < wheel.Slices.Count; i++)
			{
				if(this._wheelSlices[i] == null)
				{
					this._wheelSlices[i] = factory.GetWheelSliceObject(wheel.Slices[i]);
				}
				else
				{
					this._wheelSlices[i].SetSlice(wheel.Slices[i]);
				}
				// Parenting to the base makes the slices rotate with the wheel.
				this._wheelSlices[i].transform.parent = this.WheelBaseTransform;
				this._wheelSlices[i].transform.localScale = Vector3.one;

				this._wheelSlices[i].transform.localPosition = new Vector3(Mathf.Sin(sliceAngle), 0, Mathf.Cos(sliceAngle))*radius;
				this._wheelSlices[i].transform.localEulerAngles = Vector3.up*(Mathf.Rad2Deg*sliceAngle + SliceAngleOffset + 180);
				// The object name combines the index and the slice type.
				this._wheelSlices[i].name = i + " " + wheel.Slices[i].Type;

				sliceAngle -= difference;
			}
		}

		private void SetAngle(float angle)
		{
			Vector3 euler = this.WheelBaseTransform.localEulerAngles;
			euler.y = angle;
			this.WheelBaseTransform.localEulerAngles = euler;
		}

		/// <summary>
		/// Leaves only Y rotation free. Setting the global fixedDeltaTime to 0.005 gives 200
		/// physics steps per second for the whole game until DisableWheelPhysics.
		/// </summary>
		private void EnableWheelPhysics()
		{
			this.WheelBaseTransform.GetComponent<Rigidbody>().isKinematic = false;
			this.WheelBaseTransform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY;
			CurrentWheel.SetCollisionEnabled(true);
			this._ticker.EnablePhysics(true);
			Time.fixedDeltaTime = PhysicsEnabledFixedTimestep;
			PhysicsEnabled = true;
		}

		private void DisableWheelPhysics()
		{
			this.WheelBaseTransform.GetComponent<Rigidbody>().isKinematic = true;
			this.WheelBaseTransform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY;
			CurrentWheel.SetCollisionEnabled(false);
			this._ticker.EnablePhysics(false);
			Time.fixedDeltaTime = NormalFixedTimestep;
			PhysicsEnabled = false;
		}

		/// <summary>
		/// The angle follows an easing curve over GetSpinLength seconds: cubic for ordinary spins,
		/// exponential for near-miss spins. The slow-down range is eight pegs, so 15° pegs give
		/// 120°. Near-miss spins, once inside that range, advance time by a factor lerped from 1 at
		/// entry down to 0.5 at the end, stretching the final approach. Paused frames keep yielding
		/// without advancing t.
		/// </summary>
		private IEnumerator Co_SpinWheel(WheelSpin wheelSpin)
		{
			var t = 0f;
			Spinning = true;
			InSlowDownRange = false;
			EnableInput = false;

			var startAngle = wheelSpin.GetAngleAtTime(0);
			var angle = startAngle;
			var endTime = wheelSpin.GetSpinLength();
			var endAngle = wheelSpin.GetEndAngle();

			float anglePerPeg = IsStandardWheel ? WheelSettings.StandardRoundAnglePerPeg : WheelSettings.BonusRoundAnglePerPeg;

			int sign = Math.Sign(wheelSpin.StartSpeed);
			var slowDownRange = anglePerPeg*8f; //calculating the size of the slow down range by the size of eight pegs
			var distanceToSlowDownRange = endAngle - slowDownRange*sign;

			//adjust endAngle if this is a near miss correction spin, so angle calculation starts slowing down earlier
			if(wheelSpin.WheelNearMissEffect == global::MeldeVex.Common.Models.Game.NearMissEffect.BarelyMissesNextWedge)
			{
				// The end angle is pushed half a peg further in the spin's direction.
				var missPortionAngle = anglePerPeg*MissesNextEndAnglePhysicsAdjustFactor; //portion of peg that needs "overspinning" to land where a regular spin would land, affects slot it physically lands on

				endAngle += missPortionAngle*sign;
			}

			PlayWheelSpinEffects();

			//Iterate loop over seconds in spin mathematically calculating where the wheel angle should be at that second
			while(t <= endTime)
			{
				if(!IsPaused)
				{
					angle = wheelSpin.WheelNearMissEffect == MeldeVex.Common.Models.Game.NearMissEffect.NoEffect
						? EasingCurve.CubicEaseOut(t, startAngle, endAngle - startAngle, endTime)
						: EasingCurve.ExpoEaseOut(t, startAngle, endAngle - startAngle, endTime);
					SetAngle(angle);

					//determine if at end of wheel spin and near miss responses are needed
					if(System.Math.Abs(endAngle - angle) < slowDownRange && !InSlowDownRange && wheelSpin.WheelNearMissEffect != global::MeldeVex.Common.Models.Game.NearMissEffect.NoEffect)
					{
						InSlowDownRange = true;
					}

					//calculate slow down time increment for time increment number, slower time increment number = slower wheel
					if(InSlowDownRange)
					{
						//Slow down time passing for wheel to show suspense of a near miss wheel spin
						t += Time.deltaTime*Mathf.Lerp(1f, 0.5f, (Math.Abs(angle - distanceToSlowDownRange))/slowDownRange);
					}
					else
					{
						t += Time.deltaTime;
						// The ticker's progress fraction is updated only outside the slow-down
						// range.
						this._ticker.FractionSpinCompleted = t/endTime;
					}
				}

				yield return null;
			}

			// Simulated spins end here without SpinDidFinish, so Spinning, physics and the
			// completion handler stay as they were.
			if(!wheelSpin.Simulated)
			{
				yield return new WaitForSeconds(TimeBetweenSpinAndTransition);

				SpinDidFinish(endAngle);
			}
		}

		/// <summary>
		/// Quickly transitions the wheel out, stops the running spin at the given end angle and finishes the spin.
		/// </summary>
		/// <param name="endAngle">The angle the wheel is set to when the spin is stopped</param>
		internal void TransitionOutAndFinishQuickSpin(float endAngle)
		{
			// Tilts the wheel out over the short length, then snaps it to endAngle and stops both
			// coroutines. The new StartAngle comes from AngleAtTickerTip read after that snap, not
			// from endAngle directly.
			StartCoroutine(Co_Transition(false, QuickSpinTransitionLength, () =>
			{
				//Stop the remaining wheel animation so the wheel can be finished without fanfare
				this.SetAngle(endAngle);
				this.SetTickerAngle(0);
				
				StopCoroutine(SpinAnimationCoroutine);
				StopCoroutine(SpinAudioCoroutine);
				SpinAnimationCoroutine = null;
				SpinAudioCoroutine = null;

				Spinning = false;
				InSlowDownRange = false;
			
				//stop the spin sound immediately
				AudioManager.Instance.SetLoop(SpinLoopFXId, false);

				SpinDidFinish(AngleAtTickerTip);
			}));
		}
		
		/// <summary>
		/// Stops effects and physics, clears the spin flags and stores the landing angle as the
		/// rest angle. The handler is cleared after it runs, so it fires once per StartSpin.
		/// </summary>
		private void SpinDidFinish(float endAngle)
		{
			StopWheelSpinEffects();
			DisableWheelPhysics();
			InSlowDownRange = false;
			Spinning = false;
			this._ticker.FractionSpinCompleted = 0;
			StartAngle = endAngle;

			WheelSpinCompletionHandler.SafeCall();
			WheelSpinCompletionHandler = null;
		}

		/// <summary>
		/// The loop sound starts at once, and the standard wheel also plays a random fanfare. Once
		/// unpaused time reaches spin length minus both clip lengths, e.g. 8 - 2.662 = 5.338 s, the
		/// loop fades over 0.75 of the end length. The end clip fades in over 0.25 of it, and the
		/// fanfare fades over twice the end length.
		/// </summary>
		private IEnumerator Co_WheelSpinAudio(WheelSpin wheelSpin)
		{
			float t = 0f;
			float endTime = wheelSpin.GetSpinLength();
			float fxSpinBeginningLength = _wheelSpinBeginningAudioLength;
			float fxSpinEndLength = _wheelSpinEndAudioLength;

			SpinLoopFXId = AudioManager.Instance.PlaySound(AudioClipName.Effects.WheelSpinMiddleLoop, loop: true);

			AudioReference fxFanfareId = null;
			if(IsStandardWheel)
			{
				AudioClipReference clipName = RandomUtil.PickOne(AudioClipName.Effects.PuzzleMoments);
				fxFanfareId = AudioManager.Instance.PlaySound(clipName);
			}
			
			while(t < endTime - (fxSpinEndLength + fxSpinBeginningLength))
			{
				if(!IsPaused)
				{
					t += Time.deltaTime;
				}
				yield return null;
			}

			AudioManager.Instance.Fade(SpinLoopFXId, 0f, 0.75f*fxSpinEndLength);

			AudioReference fxSpinEndId = AudioManager.Instance.PlaySound(AudioClipName.Effects.WheelSpinEnd, false, 0f);
			AudioManager.Instance.Fade(fxSpinEndId, 1, PauseCoolDownLength*fxSpinEndLength);
			AudioManager.Instance.Fade(fxFanfareId, 0, fxSpinEndLength*2.0f);

			// WaitForSeconds keeps running during pause, unlike the loop above.
			yield return new WaitForSeconds(fxSpinEndLength);
			AudioManager.Instance.SetLoop(SpinLoopFXId, false);
		}

		/// <summary>
		/// Resumes from the current tilt, so an interrupted transition continues instead of
		/// restarting.
		/// </summary>
		private IEnumerator Co_Transition(bool forward, float length, Action onComplete = null)
		{
			var eulers = this._wheelModelsRoot.localEulerAngles;
			// Unity reports -90 as 270, and subtracting 360 restores -90 so InverseLerp sees the
			// intended value.
			if(eulers.x > OffAngle)
			{
				eulers.x -= 360f;
			}
			var direction = forward ? 1 : -1;


			// InverseLerp maps 32 to 0 and -90 to 1. A tilt of -29 is halfway, giving t = 0.25 for
			// a length of 0.5.
			var t = length*Mathf.InverseLerp(OffAngle, OnAngle, eulers.x);

			// Waits one frame before the first eased step.
			yield return null;
			while(t <= length && t >= 0f)
			{
				eulers.x = EasingCurve.QuadEaseInOut(t, OffAngle, OnAngle - OffAngle, length);
				this._wheelModelsRoot.localEulerAngles = eulers;

				t += Time.deltaTime*direction;
				yield return null;
			}
			// Snaps to the exact end pose, since the loop stops at whichever frame first crosses a
			// bound.
			eulers.x = forward ? OnAngle : OffAngle;
			this._wheelModelsRoot.localEulerAngles = eulers;

			EnableInput = forward;
			onComplete.SafeCall();
		}


		/// <summary>
		/// The shimmer plays only when the model requests it; onComplete runs after the shimmer or
		/// at once. Each spin animation is started, and null entries are logged and skipped.
		/// </summary>
		private void PlayWheelSpinEffects(Action onComplete = null)
		{
			if(this.CurrentWheel.PlayShimmerEffect)
			{
				this._shimmerGameObject.Activate();
				this._shimmerAnimation.Play(() =>
				{
					this._shimmerGameObject.Deactivate();
					onComplete.SafeCall();
				});
			}
			else
			{
				this._shimmerGameObject.Deactivate();
				onComplete.SafeCall();
			}

			for (int i = 0; i < this.CurrentWheel.SpinAnimations.Length; i++)
			{
				if(this.CurrentWheel.SpinAnimations[i] == null)
				{
					WoFDebug.LogError("Wheel spin animation is null!");
					continue;
				}
					
				this.CurrentWheel.SpinAnimations[i].Play();
			}
		}

		/// <summary>
		/// Stops every non-null spin animation that PlayWheelSpinEffects started.
		/// </summary>
		private void StopWheelSpinEffects()
		{
			for(int i = 0; i < this.CurrentWheel.SpinAnimations.Length; i++)
			{
				if(this.CurrentWheel.SpinAnimations[i] != null)
					this.CurrentWheel.SpinAnimations[i].Stop();
			}
		}
	}
}
