using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    /// <summary>
    /// I had a helluva time with this script. If you're looking to modify how the ticker works, just know
    /// that the math isn't everything, in this case; making crazy 3d math more or less crazier can make physics engine
    /// unpredictable.
    /// 
    /// So there's a few things to know before you change this:
    ///     1. The ticker is kinematic by default. This means it is not affected by physics, in this case it will stay still until
    ///         EnablePhysics is called. We explicitly call this in the SpinState. Kinematic colliders do not register a true collision,
    ///         so we just check every frame with the issue that we can miss the peg sometimes.
    ///     2. AngularVelocity/AngularDrag settle the ticker until Kinematic = false is called: calling it BEFORE Kinematic = false
    ///         still leaves errors.
    ///     3. I've had to make this multi-part with kinematic before and after collision being handled by different areas. Kinematic
    ///         before hitting the peg is the biggest bitch but I made this in a very defensive way. In that, if I miss a peg, it kind of "fudges"
    ///         back to the next one is has to hit. All in all, it looks really good because it becomes transformViewController.parent relative but if this
    ///         functionality gets changed at all, the wheel ticker is going to become way more difficult to work with.
    ///         
    ///     Also note, regular changes to the transform will give this script some issues; anything that affects rotation will
    ///     need to be thoroughly tested.
    /// </summary>
    /// 
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(Collider))]
    public class WheelTicker : MonoBehaviour
    {
        /// <summary>
        /// Read every physics step; FixedUpdate does nothing until this is assigned. Its parent
        /// supplies the frame used for peg positions and for the realign target.
        /// </summary>
        public Transform WheelBaseTransform;

        #region Members

        /// <summary>
        /// Angle error in degrees below which RealignTicker applies no torque, so the ticker rests
        /// instead of jittering around its target.
        /// </summary>
        [SerializeField]
        private float _bounceThreshold = 2;

        [SerializeField]
        private float _maxRealignForce = 300.0f;

        [SerializeField]
        private float _realignForcePower = 1.1f;

        /// <summary>
        /// Only feeds a value that RealignTicker overwrites with _maxRealignForce straight away, so
        /// changing it has no effect on the torque.
        /// </summary>
        [SerializeField]
        private float _realignForceDecayOnCollision = 0.8f;

        [SerializeField]
        private WheelView _wheelView;

        [SerializeField]
        private Renderer _tickerRenderer;

        private Rigidbody _rigidbody;
        private Collider _collider;

        private Vector3 _targetLocalRotation = Vector3.zero;

        private float _currentRealignForce;

        private Mesh _tickerMesh;

        /// <summary>
        /// Nullable so MoveToInitialPosition does nothing until Start has captured the position.
        /// </summary>
        private Vector3? _initialLocalPosition;

        private int _numCollidingObjects;

        /// <summary>
        /// Wheel angle in degrees, kept in [0, 360], of the next peg the ticker should meet in the
        /// current direction.
        /// </summary>
        private float _nextCollisionAngle;

        private float _angleHandledLastCollision;

        private float _distanceSinceLastCollision;

        private SpinDirection _currentDirection;

        private SpinDirection _lastDirection;

        private float _currentCollisionTimeCooldown;

        /// <summary>
        /// False means a peg was crossed and still needs a tick and a nudge in
        /// HandleCollisionMisses; true means nothing is pending.
        /// </summary>
        private bool handledPassedPeg;

        [SerializeField]
        private float _standardManualCollisionDistanceCooldown = 2.5f;

        [SerializeField]
        private float _bonusManualCollisionDistanceCooldown = 3.75f;

        [SerializeField]
        private float _draggingMaxCollisionTimeCooldown = 0.175f;

        [SerializeField]
        private float _spinningInitialMaxCollisionTimeCooldown = 0.05f;

        [SerializeField]
        private float _spinningEndMaxCollisionTimeCooldown = 0.175f;

        [SerializeField]
        private bool _debug;

        [SerializeField]
        private float _pegToTickerLengthError = 0.1f;

        [SerializeField]
        private float _spinFractionDisableManualCollision = 0.8f;

        [SerializeField]
        private float _spinInitialManualCollisionForce = 1.1f;

        [SerializeField]
        private float _spinEndManualCollisionForce = 0.4f;

        [SerializeField]
        private float _maxAudioTimeCooldown = 0.05f;

        private float _currentAudioTimeCooldown;

        private Vector3 _tickerPivotPosition;

        private Vector3 _tickerTipPosition;

        private Vector3 _leftPegPosition;

        private Vector3 _rightPegPosition;

        private float _lastAngle;

        private float _currentAngle;

        private float _leftPegAngleRadians;

        private float _rightPegAngleRadians;

        #endregion

        #region Accessors

        private Rigidbody Rigidbody
        {
            get
            {
                if (_rigidbody == null)
                    _rigidbody = GetComponent<Rigidbody>();
                return _rigidbody;
            }
        }

        private bool IsKinematic
        {
            get { return Rigidbody.isKinematic; }
            set { Rigidbody.isKinematic = value; }
        }

        private RigidbodyConstraints RigidbodyConstraints
        {
            get { return Rigidbody.constraints; }
            set { Rigidbody.constraints = value; }
        }

        private Collider Collider
        {
            get
            {
                if (_collider == null)
                    _collider = GetComponent<Collider>();
                return _collider;
            }
        }

        private bool ColliderEnabled
        {
            get { return Collider.enabled; }
            set { Collider.enabled = value; }
        }

        private float ManualCollisionDistanceCooldown { get { return _wheelView.IsStandardWheel ? _standardManualCollisionDistanceCooldown : _bonusManualCollisionDistanceCooldown; } }

        private float MaxCollisionTimeCooldown 
        {
            // While dragging, a fixed cooldown applies. While spinning it moves from the initial
            // value to the end value as FractionSpinCompleted goes 0..1, e.g. 0.05 at 0, 0.1125 at
            // 0.5, 0.175 at 1, so ticks can fire close together early in a spin.
            get { return !_wheelView.Spinning ? _draggingMaxCollisionTimeCooldown : Mathf.Lerp(_spinningInitialMaxCollisionTimeCooldown,
                                                                                               _spinningEndMaxCollisionTimeCooldown,
                                                                                               FractionSpinCompleted); }
        }

        /// <summary>
        /// Set from outside the class; expected in [0, 1], since it drives a Lerp and is compared
        /// to _spinFractionDisableManualCollision.
        /// </summary>
        public float FractionSpinCompleted { get; set; }

        private Vector3 TickerPivotToTip { get { return (_tickerTipPosition - _tickerPivotPosition); } }

        private Vector3 TickerPivotToLeftPeg { get { return _leftPegPosition - _tickerPivotPosition; } }

        private Vector3 TickerPivotToRightPeg { get { return _rightPegPosition - _tickerPivotPosition; } }

        private bool IsMovingClockwise { get { return _currentDirection == SpinDirection.Clockwise; } }

        private bool IsMovingCounterClockwise { get { return _currentDirection == SpinDirection.CounterClockwise; } }

        private bool WasMovingClockwise { get { return _lastDirection == SpinDirection.Clockwise; } }

        private bool WasMovingCounterClockwise { get { return _lastDirection == SpinDirection.CounterClockwise; } }

        /// <summary>
        /// Checks the tip against the peg ahead in the spin direction. It only counts as a hit when
        /// the tip plus the error margin falls short of that peg's distance from the pivot.
        /// </summary>
        private bool IsTickerShorterThanPegGap { 
            get { 
                var pegRelevantToDirection = IsMovingClockwise ? TickerPivotToRightPeg : TickerPivotToLeftPeg;
                return (TickerPivotToTip.magnitude + _pegToTickerLengthError) < pegRelevantToDirection.magnitude;
            }
        }

        private float WheelAnglePerPeg { get { return _wheelView.IsStandardWheel ? WheelSettings.StandardRoundAnglePerPeg 
                                                                                 : WheelSettings.BonusRoundAnglePerPeg; } }

        private int WheelNumPegs { get { return _wheelView.IsStandardWheel ? WheelSettings.StandardRoundNumPegs
                                                                           : WheelSettings.BonusRoundNumPegs; } }

        // Note: This is a MASSIVE number; the peg WOULD be inside the wheel, but we get around this by measuring these points from
        // the left and right most regions of the wheel, not from the center.
        private float WheelRadius { get { return _wheelView.IsStandardWheel ? WheelSettings.StandardRoundRadius 
                                                                            : WheelSettings.BonusRoundRadius; } }

        private bool PassedPeg
        {
            get
            {
                if (IsMovingClockwise)
                {
                    // Clockwise angles grow, so the peg counts as passed when it lies between the
                    // last and current angle. Identical angles are excluded so a still wheel never
                    // passes a peg.
                    return _lastAngle <= _nextCollisionAngle
                        && _nextCollisionAngle <= _currentAngle
                        && !Mathf.Approximately(_currentAngle, _lastAngle);
                }
                else
                {
                    var angle = _currentAngle;
                    // Counterclockwise angles shrink. If the current angle is larger, the wheel
                    // has wrapped through 0, so it is shifted down by 360 to keep the range
                    // continuous, e.g. last 5 and current 355 become 5 and -5.
                    if (_currentAngle > _lastAngle)
                        angle -= 360;

                    return _lastAngle >= _nextCollisionAngle
                        && _nextCollisionAngle >= angle
                        && !Mathf.Approximately(_currentAngle, _lastAngle);
                }
            }
        }
        #endregion

        #region Public Methods

        public Vector3 TickerTipPosition { get { return _tickerTipPosition; } }

        // Collision Handling/Force

        // !!WARNING!! This has some bugs: I reccommend not messing with this if possible.
        // a.) Stopping the wheel sometimes interrupts features if called at the wrong time.
        // b.) Letting go while being moved can create collision errors, or confuse the peg that's being hit.
        //
        // Instead of messing with this or having it load the wheel while moving, I recommend the gameobject turn OFF while manually spinning.
        //
        public void EnablePhysics(bool enable)
        {
            if (enable)
            {
                // Keep only the yaw before releasing the body, so any X/Z tilt from earlier is not
                // carried into the simulation.
                transform.localEulerAngles = Vector3.up * transform.localEulerAngles.y;

                IsKinematic = false;

                // Position frozen; rotation only free around Y
                RigidbodyConstraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

                ColliderEnabled = true;
            }
            else
            {
                IsKinematic = true;

                // Frozen, but set to no force 
                RigidbodyConstraints = RigidbodyConstraints.FreezeAll;

                ColliderEnabled = false;

                // Let go because the wheel can get moved afterwards. Beware!
            }
        }

        #endregion

        #region Private Methods

        private void Start()
        {
            // Captured here, not in Awake, so it is the position once the scene is set up. It pins
            // the ticker for the rest of its life.
            _initialLocalPosition = transform.localPosition;
            _tickerMesh = _tickerRenderer.GetComponent<MeshFilter>().sharedMesh;

            _angleHandledLastCollision = _wheelView.StartAngle;
            handledPassedPeg = true;
            _currentAngle = _wheelView.StartAngle;
            _lastAngle = _wheelView.StartAngle;
            // Both angles start equal, so nothing counts as passed on the first frame. The next
            // peg is worked out from the start angle.
            UpdateNextCollisionAngle();
        }

        private void FixedUpdate()
        {
            if (WheelBaseTransform == null)
                return;

            // Time.deltaTime inside FixedUpdate returns the fixed step, so both cooldowns count
            // down in physics time and clamp at 0.
            _currentAudioTimeCooldown = Mathf.Max(0.0f, _currentAudioTimeCooldown - Time.deltaTime);
            _currentCollisionTimeCooldown = Mathf.Max(0.0f, _currentCollisionTimeCooldown - Time.deltaTime);

            UpdatePegPositions();

            // Early in a fast spin the collider is off and peg crossings are tracked by angle
            // only. It comes back on after the set fraction of the spin, or once the wheel enters
            // its slow-down range.
            var isBeginningOfSpin = _wheelView.Spinning && FractionSpinCompleted < _spinFractionDisableManualCollision && !_wheelView.InSlowDownRange;
            ColliderEnabled = !isBeginningOfSpin;

            UpdateHandledPassingPeg(isBeginningOfSpin);

            HandleCollisionMisses();

            RealignTicker();

            // Also called from Update, so the position is pinned both before physics moves and
            // before rendering.
            MoveToInitialPosition(); // This is an artifact that I tried to get rid of earlier; It stays until proven otherwise

            // Uses the angles and directions that UpdatePegPositions read this step, so it has to
            // come after it.
            UpdateNextCollisionAngle(); // This one should always be below the [Update Peg Positions]
        }

        private void Update()
        {
            MoveToInitialPosition();
        }

        private void MoveToInitialPosition()
        {
            // This resets the potential transform.position drift which isn't desired.
            // The rotation drift is handled in the physics update to ensure realignment maximal effect
            
            if (_initialLocalPosition.HasValue)
                transform.localPosition = _initialLocalPosition.Value;
        }

        private void UpdateHandledPassingPeg(bool isBeginningOfSpin)
        {
            if (!_wheelView.Spinning || isBeginningOfSpin)
            {
                if (handledPassedPeg)
                {
                    // It was handled before, so try again
                    float deltaAngle = Mathf.Abs(_currentAngle - _lastAngle) % 360.0f;
                    _distanceSinceLastCollision += deltaAngle;

                    // When not spinning, a new crossing is only looked for after the wheel has
                    // turned past the distance cooldown, so small drags back and forth do not tick
                    // again and again.
                    if (_wheelView.Spinning || _distanceSinceLastCollision > ManualCollisionDistanceCooldown)
                        handledPassedPeg = !PassedPeg;
                }
            }
        }

        private void UpdateNextCollisionAngle()
        {
            // Local copy, unwrapped relative to _lastAngle so the wrap through 0/360 does not
            // break the peg maths below.
            var currentAngle = _currentAngle;

            // Normalize for the peg angle calculation
            if (IsMovingClockwise && _currentAngle < _lastAngle)
                while (currentAngle < _lastAngle)
                    currentAngle += 360;

            if (IsMovingCounterClockwise && _currentAngle > _lastAngle)
                while (currentAngle > _lastAngle)
                    currentAngle -= 360;
            
            // On a reversal the next peg is taken as the boundary just ahead in the new direction.
            // Otherwise a new peg is chosen only once the current target has been passed.
            if (WasMovingClockwise && IsMovingCounterClockwise)
                _nextCollisionAngle = currentAngle + (WheelAnglePerPeg - (currentAngle % WheelAnglePerPeg));
            else if (WasMovingCounterClockwise && IsMovingClockwise) // This assumes no peg at angle 0
                _nextCollisionAngle = currentAngle - (currentAngle % WheelAnglePerPeg);
            else if (IsMovingClockwise && currentAngle > _nextCollisionAngle)
                _nextCollisionAngle = currentAngle + (WheelAnglePerPeg - (Mathf.Abs(currentAngle) % WheelAnglePerPeg));
            else if (IsMovingCounterClockwise && (currentAngle < _nextCollisionAngle || _nextCollisionAngle <= 0.0f))
                _nextCollisionAngle = currentAngle - (Mathf.Abs(currentAngle) % WheelAnglePerPeg);

            // normalizes above 504 and -144 (among others).
            // The wheel can spin into like 1000+ anyway, so this could take a long time if it was a different function
            while (_nextCollisionAngle < 0) _nextCollisionAngle += 360;
            while (_nextCollisionAngle > 360) _nextCollisionAngle -= 360;
        }

        private void UpdatePegPositions()
        {
            _lastDirection = _currentDirection;
            _currentDirection = _wheelView.SpinDirection;
            _lastAngle = _currentAngle;
            _currentAngle = _wheelView.Angle;
            
            var tickerMin = _tickerMesh.bounds.min;
            var tickerMax = _tickerMesh.bounds.max;
            
            // The mesh extends along local Z: the pivot is at max Z and the tip at min Z, both
            // taken in world space.
            _tickerPivotPosition    = transform.TransformPoint(new Vector3(0, 0, tickerMax.z));
            _tickerTipPosition      = transform.TransformPoint(new Vector3(0, 0, tickerMin.z));

            // Wheel yaw within one peg gap. The right peg sits at that offset and the left peg one
            // gap earlier, both on the radius circle in the parent's frame.
            var pivotPointAngle = WheelBaseTransform.localEulerAngles.y % WheelAnglePerPeg;

            _rightPegAngleRadians = pivotPointAngle * Mathf.Deg2Rad;
            var pivotPointOffset = new Vector3(Mathf.Sin(_rightPegAngleRadians), 0, Mathf.Cos(_rightPegAngleRadians)) * WheelRadius;
            _rightPegPosition   = WheelBaseTransform.parent.transform.TransformPoint(pivotPointOffset);

            _leftPegAngleRadians = (pivotPointAngle - WheelAnglePerPeg) * Mathf.Deg2Rad;
            pivotPointOffset = new Vector3(Mathf.Sin(_leftPegAngleRadians), 0, Mathf.Cos(_leftPegAngleRadians)) * WheelRadius;
            _leftPegPosition    = WheelBaseTransform.parent.transform.TransformPoint(pivotPointOffset);
        }

        private void OnEnable()
        {
            // Starts again at zero each time the component is enabled, so a stale count cannot
            // hold off the miss handling.
            _numCollidingObjects = 0;
        }

        private void HandlePhysicsTickerCollision()
        {
            if (_wheelView.Spinning && Mathf.Approximately(_currentCollisionTimeCooldown, 0.0f)
                && _distanceSinceLastCollision > ManualCollisionDistanceCooldown && IsTickerShorterThanPegGap)
            {
                PlayTickerSFX();
                UpdatePassedPeg();
                _currentCollisionTimeCooldown = MaxCollisionTimeCooldown;
            }
        }

        private void HandleCollisionMisses()
        {
            // Runs only when nothing is touching the ticker and the collision cooldown has run
            // out. A crossing still pending is then handled by hand.
            if (_numCollidingObjects == 0 && Mathf.Approximately(_currentCollisionTimeCooldown, 0.0f))
            {   // TL;DR On Missed Peg Collision we currently essentially become peg-relative. Here we find that peg.

                if (!handledPassedPeg)
                {   //this calculation checks its distance to the left or the right peg, even if the transformViewController.parent is spinning
                    // this has the effect where it nudges back a bit if it misses the peg, but was behind. It does two angle calcs because from
                    // frame to frame, its uncertain if it would [Return to Left Peg] or [Stay At Right Peg];
                    var angleTowardsLeftPeg = SignedAngle(TickerPivotToLeftPeg, -WheelBaseTransform.parent.forward);
                    var angleTowardsRightPeg = SignedAngle(TickerPivotToRightPeg, -WheelBaseTransform.parent.forward);

                    if (_wheelView.Spinning)
                    {   // Positive Z = x, negative z = -x; so instead we use signed angles to rotate towards the peg a bit more.
                        // This component could be abstracted as a value or a component itself, to make this whole class (and this chunk) cleaner. I had issues with this though when making classes of its own previously
                        angleTowardsLeftPeg = Mathf.Abs(angleTowardsLeftPeg);
                        angleTowardsRightPeg = -Mathf.Abs(angleTowardsRightPeg);
                    }

                    var signedAngle = IsMovingCounterClockwise ? angleTowardsLeftPeg : angleTowardsRightPeg;
                    var targetRotation = Rigidbody.transform.parent.rotation * Quaternion.Euler(0, signedAngle, 0);

					if (_wheelView.Spinning)
					{   // Positive Z = x, negative z = -x (Basically if our angle was 45 towards, and its at 75, it pushes to 60, so closer).
						// This functionality increases or decreases with direction of spin, and direction of ticker.
                        Rigidbody.MoveRotation(targetRotation);
                        
                        // Stop the O-Ring from moving
                        Rigidbody.angularVelocity = Vector3.zero;
					}	

                    UpdatePassedPeg();

                    _currentCollisionTimeCooldown = MaxCollisionTimeCooldown;
                    
                    PlayTickerSFX();
                }
            }
        }

        private void UpdatePassedPeg()
        {
            handledPassedPeg = true;
            _distanceSinceLastCollision = 0.0f;

            // We cant use the mathematical estimate here, due to floating point error
            // the error can accumulate and MAY result in a near misses. This solves
            // (in part) that problem.

            _angleHandledLastCollision = _wheelView.Angle + Mathf.Epsilon;
            _angleHandledLastCollision = WrapAngle(_angleHandledLastCollision);

            if (IsMovingClockwise)
                _angleHandledLastCollision -= _angleHandledLastCollision % WheelAnglePerPeg;
            else
                _angleHandledLastCollision += WheelAnglePerPeg - (_angleHandledLastCollision % WheelAnglePerPeg);
            
            _angleHandledLastCollision = WrapAngle(_angleHandledLastCollision);
        }

        private float WrapAngle(float angle)
        {
            // C# % keeps the sign of the dividend, so negatives are shifted up. -30 becomes 330,
            // and the result is always in [0, 360).
            var wrappedAngle = angle % 360;

            if (wrappedAngle < 0)
                wrappedAngle += 360;

            return wrappedAngle;
        }

        private void RealignTicker()
        {
            _currentRealignForce = (_numCollidingObjects > 0 ? _currentRealignForce * _realignForceDecayOnCollision : _maxRealignForce);
            // Always the maximum, so the decay computed on the line above never takes effect.
            _currentRealignForce = _maxRealignForce;

            var rotation = transform.localRotation.eulerAngles - _targetLocalRotation;
            rotation.x = 0f;
            rotation.z = 0f;

            // Euler angles come back in [0, 360). Folding into [-180, 180] makes the ticker turn
            // the short way, e.g. 350 becomes -10.
            while (rotation.y > 180)
                rotation.y -= 360;

            while (rotation.y < -180)
                rotation.y += 360;

            if (Mathf.Abs(rotation.y) < _bounceThreshold)
                rotation = Vector3.zero;

            var magnitude = rotation.y * _currentRealignForce;

            // Curves the torque: with power 1.1 a product of 100 gives about 101^1.1 - 1, roughly
            // 160. A negative product is curved by its size and keeps its sign.
            magnitude = Mathf.Sign(magnitude) * (Mathf.Pow(1.0f + Mathf.Abs(magnitude), _realignForcePower) - 1.0f);

            if(float.IsNaN(magnitude))
                magnitude = 0.0f;

            rotation.y = magnitude;

            // Negated so the torque pushes back toward the target rotation.
            Rigidbody.AddRelativeTorque(-rotation, ForceMode.Force);
        }

        private void PlayTickerSFX()
        {
            // Meh it makes a sound
            if (_wheelView.EnableSingleTickSfx && Mathf.Approximately(_currentAudioTimeCooldown, 0.0f))
            {
                AudioManager.Instance.PlaySound(AudioClipName.Effects.WheelSpinSingleTick, false, 0.6f);

                _currentAudioTimeCooldown = _maxAudioTimeCooldown;
            }
        }

        private float SignedAngle(Vector3 a, Vector3 b)
        {
            var angle = Vector3.Angle(a, b);
            // Vector3.Angle is unsigned (0..180). The Y of the cross product gives the turning
            // side about the vertical axis. Parallel vectors give sign 0 and so an angle of 0.
            return angle * Mathf.Sign(Vector3.Cross(a, b).y);
        }

        #endregion
    }
}
