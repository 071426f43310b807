using UnityEngine;
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public class SwipeDetector : MonoBehaviour
    {
        #region CONSTANTS
        
        private const int InitialTouchPositionsCapacity = 256;
        private const int InitialFilteredTouchPositionsCapacity = 128;

        /// <summary>
        /// A flick only needs a tenth of InitialRequiredSpeed.
        /// </summary>
        private const float FlickRequiredSpeedModifier = 0.1f;

        #endregion CONSTANTS

        #region UNENCAPSULATED FIELDS

        /// <summary>
        ///    Camera that is used to render the scene.
        ///    This is used to raycast a touch point when a LayerMask is present.
        /// </summary>
        [SerializeField] private Camera _camera;

        /// <summary>
        /// If there are several touch objects in the scene, use this to specify the object to check for.
        /// </summary>
        public LayerMask TouchLayerMask;

        #endregion UNENCAPSULATED FIELDS


        #region ENCAPSULATED FIELDS

        /// <summary>
        ///    The percent of screen that the user must swipe before it is recognized as a swipe versus a flick.
        /// </summary>
        private float _requiredScreenDistance;

        /// <summary>
        ///    The user must swipe at this speed or greater to be recognized as a swipe versus a flick.
        ///    This serves as the initial required speed, and the reqiured speeds after that are based on hte user's drag distance compared to the max distance.
        /// </summary>
        private float _initialRequiredSpeed;

        /// <summary>
        ///    The required speed for a swipe when the user's drag distance is at its max.
        /// </summary>
        private float _requiredSpeedAtMaxDistance;

        /// <summary>
        ///    The amount of time that the user must touch down before it is considered a swipe.
        /// </summary>
        private float _requiredTime;

        /// <summary>
        /// The value the user swipe distance must reach to obtain a SwipeStrength of 1.
        /// </summary>
        private float _maxTrackedScreenDistance = 1.0f;

        /// <summary>
        /// Infinite by default, so RatioCurrentSpeedToMax stays at 0 until a finite maximum is set.
        /// </summary>
        private float _maxTrackedSpeed = float.PositiveInfinity;

        /// <summary>
        /// The amount of influence user swipe distance will have on the output of SwipeStrength.
        /// </summary>
        private float _strengthRatioDistance = 0.15f;

        /// <summary>
        /// The amount of influence user swipe speed will have on the output of SwipeStrength.
        /// </summary>
        private float _strengthRatioSpeed = 0.85f;

        /// <summary>
        /// If the slope between two points on a line segment is above this value, the line will be treated as a vertical line.
        /// </summary>
        private float _verticalLineThreshold = 0.75f;

        /// <summary>
        /// When a finger drags in a line, this controls how much deviation from the line there can be.
        /// </summary>
        private float _lineErrorThreshold = 25.0f;

        /// <summary>
        /// To recognized a curve and filter the points passed in, the curve must deviate at least this amount
        /// from the previosuly stored curve.
        /// A flicking drag is a curve and passes in a LOT of positions, so we need some filtering to determine
        /// if the drag is a concave curve, convex curve, or line.
        /// </summary>
        private float _curveErrorThreshold = 8.0f;

        #endregion ENCAPSULATED FIELDS


        #region UNALTERING FIELDS

        /// <summary>
        /// A position meaning no touch; it is compared exactly against current and beginning
        /// positions.
        /// </summary>
        private readonly Vector3 NullTouchPosition = new Vector3( -1, -1, -1 );

        #endregion UNALTERING FIELDS


        #region ACCESSORS/PROPERTIES

        public Camera Camera
        {
            get { return _camera; }
            set { _camera = value; }
        }

        /// <summary>
        ///    The percent of screen that the user must swipe before it is recognized as a swipe versus a flick.
        /// </summary>
        public float RequiredScreenDistance
        {
            get { return _requiredScreenDistance; }
            set
            {
                _requiredScreenDistance = Mathf.Clamp01( value );
                // Assigning the property to itself clamps the maximum again against the new
                // minimum.
                MaxTrackedScreenDistance = MaxTrackedScreenDistance;
            }
        }

        /// <summary>
        /// The value the user swipe distance must reach to obtain a SwipeStrength of 1.
        /// </summary>
        public float MaxTrackedScreenDistance
        {
            get { return _maxTrackedScreenDistance; }
            set { _maxTrackedScreenDistance = Mathf.Clamp( value, RequiredScreenDistance, 1 ); }
        }

        public float CurrentScreenDistance
        {
            // A fraction of the screen width; both axes of TotalDistance count toward it.
            get { return TotalDistance.magnitude / Screen.width; }
        }

        /// <summary>
        ///    The user must swipe at this speed or greater to be recognized as a swipe versus a flick.
        ///    This serves as the initial required speed, and the reqiured speeds after that are based on hte user's drag distance compared to the max distance.
        /// </summary>
        public float InitialRequiredSpeed
        {
            get { return _initialRequiredSpeed; }
            set
            {
                _initialRequiredSpeed = Mathf.Max( 0, value );
                // Clamps the speed at maximum distance again so it never exceeds the initial
                // speed.
                RequiredSpeedAtMaxDistance = RequiredSpeedAtMaxDistance;
            }
        }

        /// <summary>
        ///    The required speed for a swipe when the user's drag distance is at its max.
        /// </summary>
        public float RequiredSpeedAtMaxDistance
        {
            get { return _requiredSpeedAtMaxDistance; }
            set
            {
                _requiredSpeedAtMaxDistance = Mathf.Clamp( value, 0, _initialRequiredSpeed );
            }
        }

        public float CurrentRequiredSpeed
        {
            get
            {
                if ( !RequiredSpeedDependsOnDistance )
                {
                    return InitialRequiredSpeed;
                }

                float maxDistance = MaxTrackedScreenDistance * Screen.width;
                float currentDistance = Mathf.Clamp( TotalDistance.magnitude, 0, maxDistance );
                // Example: maximum 0.5 on a 1000-pixel-wide screen gives 500 px; a 250 px drag is
                // halfway, so the required speed is the midpoint between the initial speed and the
                // speed at maximum distance.
                float distanceRatio = Mathf.InverseLerp( 0, maxDistance, currentDistance );

                return Mathf.Lerp( InitialRequiredSpeed, RequiredSpeedAtMaxDistance, distanceRatio );
            }
        }

        public float MaxTrackedSpeed
        {
            get { return _maxTrackedSpeed; }
            set { _maxTrackedSpeed = Mathf.Max( 0, value ); }
        }

        /// <summary>
        ///    The amount of time that the user must touch down before it is considered a swipe.
        /// </summary>
        public float RequiredTime
        {
            get { return _requiredTime; }
            set { _requiredTime = Mathf.Max( 0, value ); }
        }

        [HideInInspector] public bool RequiredSpeedDependsOnDistance = true;

        /// <summary>
        /// The amount of influence user swipe distance will have on the output of SwipeStrength.
        /// </summary>
        public float StrengthRatioDistance
        {
            get { return _strengthRatioDistance; }
            set { _strengthRatioDistance = Mathf.Clamp01( value ); }
        }

        /// <summary>
        /// The amount of influence user swipe speed will have on the output of SwipeStrength.
        /// </summary>
        public float StrengthRatioSpeed
        {
            get { return _strengthRatioSpeed; }
            set { _strengthRatioSpeed = Mathf.Clamp01( value ); }
        }

        private float RatioCurrentDistanceToMax
        {
            get
            {
                // The upper bound subtracts the required distance, so with 0.2 and 0.6 the ratio
                // reaches 1 at 0.4 of the screen width.
                return Mathf.InverseLerp( RequiredScreenDistance, MaxTrackedScreenDistance - RequiredScreenDistance, CurrentScreenDistance );
            }
        }

        private float RatioCurrentSpeedToMax
        {
            get
            {
                // Only horizontal speed counts toward strength.
                return Mathf.InverseLerp( CurrentRequiredSpeed, MaxTrackedSpeed, Mathf.Abs( CurrentVelocity.x ) );
            }
        }

        public float SwipeStrength
        {
            // With the default weights, 0.15 and 0.85, distance and speed fill up to full
            // strength.
            get { return Mathf.Clamp01( ( StrengthRatioDistance * RatioCurrentDistanceToMax ) + ( StrengthRatioSpeed * RatioCurrentSpeedToMax ) ); }
        }

        /// <summary>
        /// If the slope between two points on a line segment is above this value, the line will be treated as a vertical line.
        /// </summary>
        public float VerticalLineThreshold
        {
            get { return _verticalLineThreshold; }
            set { _verticalLineThreshold = Mathf.Clamp01( value ); }
        }

        /// <summary>
        /// When a finger drags in a line, this controls how much deviation from the line there can be.
        /// </summary>
        public float LineErrorThreshold
        {
            get { return _lineErrorThreshold; }
            set { _lineErrorThreshold = Mathf.Max( 0, value ); }
        }

        /// <summary>
        /// To recognized a curve and filter the points passed in, the curve must deviate at least this amount
        /// from the previosuly stored curve.
        /// A flicking drag is a curve and passes in a LOT of positions, so we need some filtering to determine
        /// if the drag is a concave curve, convex curve, or line.
        /// </summary>
        public float CurveErrorThreshold
        {
            get { return _curveErrorThreshold; }
            set { _curveErrorThreshold = Mathf.Max( 0, value ); }
        }

        /// <summary>
        ///    The velocity of the touch in the previous frame.
        /// </summary>
        public Vector2 PreviousVelocity { get; private set; }

        /// <summary>
        ///    The velocity of the touch in the current frame.
        /// </summary>
        public Vector2 CurrentVelocity { get; private set; }

        /// <summary>
        ///    The average velocity of this swipe, taken by getting the drag distance divided by drag time.
        /// </summary>
        public Vector2 AvgVelocity
        {
            get
            {
                // Zero while the touch is up, because DragTime is then zero.
                Vector2 outVelocity = DragTime <= 0.0f ? Vector2.zero : TotalDistance / DragTime;
                outVelocity.x = Mathf.Clamp( outVelocity.x, -InitialRequiredSpeed, MaxTrackedSpeed );

                return outVelocity;
            }
        }

        /// <summary>
        ///    The amount of time the touch has been down.
        /// </summary>
        public float DragTime
        {
            // Time.time is used here, while CurrentTouchTime is updated only while touching.
            get { return IsTouchUp ? 0.0f : Time.time - BeginningTouchTime; }
        }

        /// <summary>
        ///    Whether the user is currently dragging at this moment.
        /// </summary>
        public bool IsDragging
        {
            get { return IsTouchDown && BeginningTouchPosition != NullTouchPosition; }
        }

        /// <summary>
        ///    Whether the user is touching down at this moment.
        /// </summary>
        public bool IsTouchDown { get; private set; }

        /// <summary>
        ///    Whether the user is not touching down at this moment.
        /// </summary>
        public bool IsTouchUp
        {
            get { return !IsTouchDown; }
        }

        /// <summary>
        ///    The deltaX/deltaY of this touch's drag, combining all deltas.
        /// </summary>
        public Vector2 TotalDistance { get; private set; }

        public Vector2 LastDirection { get; private set; }

        public Vector2 CurrentDirection { get; private set; }

        /// <summary>
        ///    The position where this touch began.
        /// </summary>
        public Vector3 BeginningTouchPosition { get; private set; }

        /// <summary>
        ///    The position where this touch was in the previous frame.
        /// </summary>
        public Vector3 PreviousTouchPosition { get; private set; }

        /// <summary>
        ///    The position where this touch is currently.
        /// </summary>
        public Vector3 CurrentTouchPosition { get; private set; }

        /// <summary>
        ///    The time in seconds where this touch started down.
        /// </summary>
        public float BeginningTouchTime { get; private set; }

        /// <summary>
        ///    The time in seconds where this touch was in the previous frame.
        /// </summary>
        public float PreviousTouchTime { get; private set; }

        /// <summary>
        ///    The time in seconds where this touch is currently.
        /// </summary>
        public float CurrentTouchTime { get; private set; }

        /// <summary>
        ///    The velocity of a drag when the touch is let up (used to determine a flick velocity).
        /// </summary>
        public Vector2 FlickVelocity { get; private set; }

        #region PRIVATE ACCESSORS

        private int FramesSinceDragging { get; set; }

        /// <summary>
        /// Remains true for up to two frames after release, the window in which IsFlicked can
        /// report true.
        /// </summary>
        private bool WasDragging { get { return FramesSinceDragging <= 2; } }

        private List<Vector3> TouchPositions { get; set; }

        private List<Vector3> FilteredTouchPositions { get; set; }

        #endregion

        #endregion ACCESSORS/PROPERTIES

        #region PUBLIC METHODS

        /// <summary>
        /// Start is called just before any of the Update methods is called the first time.
        /// </summary>
        private void Start()
        {
            BeginningTouchPosition = NullTouchPosition;
            PreviousTouchPosition = NullTouchPosition;
            CurrentTouchPosition = NullTouchPosition;
            PreviousVelocity = Vector2.zero;
            CurrentVelocity = Vector2.zero;
            TouchPositions = new List<Vector3>( InitialTouchPositionsCapacity );
            FilteredTouchPositions = new List<Vector3>( InitialFilteredTouchPositionsCapacity );
        }

        /// <summary>
        /// Update is called once per frame.
        /// </summary>
        private void Update()
        {
            // These lines must run before UpdateTouchInput overwrites the current position and
            // velocity.
            PreviousTouchPosition = CurrentTouchPosition;
            PreviousVelocity = CurrentVelocity;
			
			// Only touch input is read; UpdateMouseInput is never called here.
			UpdateTouchInput();
			
            if ( PreviousTouchPosition == NullTouchPosition )
            {
                // On the first frame of a touch the delta is zero instead of a jump from (-1, -1,
                // -1).
                PreviousTouchPosition = CurrentTouchPosition;
            }

            if ( IsTouchDown )
            {
                if ( BeginningTouchPosition == NullTouchPosition )
                {
                    // The first frame of a touch sets the start; the touch times stay at zero
                    // until the next frame.
                    ResetTouchPositions();
                }
                else
                {
                    PreviousTouchTime = CurrentTouchTime;
                    CurrentTouchTime = Time.time;
                }

                var delta = CurrentTouchPosition - PreviousTouchPosition;

                // Absolute deltas add up the path length on each axis, so moving back and forth
                // keeps adding distance.
                TotalDistance += new Vector2( Mathf.Abs( delta.x ), Mathf.Abs( delta.y ) );

                var time = ( CurrentTouchTime - PreviousTouchTime );
                // On the first frames there is no previous touch time, so the velocity stays zero.
                CurrentVelocity = time > 0.0f && PreviousTouchTime > 0.0f ? (Vector2)delta / time : Vector2.zero;

                if ( CurrentTouchPosition != PreviousTouchPosition )
                {
                    LastDirection = CurrentDirection;

                    CurrentDirection = delta.normalized;

                    TouchPositions.Add( CurrentTouchPosition );
                    UpdateFilteredTouchPositions();
                }

                FramesSinceDragging = 0;
                FlickVelocity = CurrentVelocity;
            }
            else
            {
                FramesSinceDragging++;

                ResetSwipe();
            }

            // A change of horizontal direction starts a new swipe from the current point; since
            // LastDirection starts at zero, the first move also counts as a change.
            if ( HasDirectionChanged() )
            {
                ResetTouchPositions();
            }
        }

        private void ResetSwipe()
        {
            BeginningTouchPosition = NullTouchPosition;
            BeginningTouchTime = 0.0f;
            TotalDistance = Vector2.zero;
            CurrentVelocity = Vector2.zero;
            PreviousTouchTime = 0.0f;
            CurrentTouchTime = 0.0f;
            LastDirection = Vector2.zero;
            CurrentDirection = Vector2.zero;
            TouchPositions.Clear();
            FilteredTouchPositions.Clear();
        }

        private void ResetTouchPositions()
        {
            TouchPositions.Clear();
            FilteredTouchPositions.Clear();
            BeginningTouchPosition = CurrentTouchPosition;
            BeginningTouchTime = CurrentTouchTime;
            TotalDistance = Vector2.zero;
        }

        /// <summary>
        /// If the mouse/finger changes direction during a swipe, we need to separate the swipe into two swipes.
        /// </summary>
        private bool HasDirectionChanged()
        {
            // Only the x sign counts, so vertical turns never split a swipe.
            return ( CurrentDirection.x > 0 && LastDirection.x <= 0 ) || ( CurrentDirection.x < 0 && LastDirection.x >= 0 );
        }

        private void UpdateMouseInput()
        {
            IsTouchDown = Input.GetMouseButton( 0 ) && new Rect( 0.0f, 0.0f, 1.0f, 1.0f ).Contains( _camera.ScreenToViewportPoint( Input.mousePosition ) );

            if ( TouchLayerMask.value != 0 )
            {
                IsTouchDown = IsTouchDown && Physics.Raycast( _camera.ScreenPointToRay( Input.mousePosition ), Mathf.Infinity, TouchLayerMask );
            }

            CurrentTouchPosition = IsTouchDown ? Input.mousePosition : NullTouchPosition;
        }

        private void UpdateTouchInput()
        {
            // A second finger ends the touch and resets the swipe.
            IsTouchDown = Input.touchCount == 1;

            var touchPosition = NullTouchPosition;
            if ( IsTouchDown )
            {
                touchPosition = new Vector3( Input.GetTouch( 0 ).position.x, Input.GetTouch( 0 ).position.y, 0 );

                // When a mask is set, a touch counts only while its ray hits a collider on that
                // layer.
                if ( TouchLayerMask.value != 0 )
                {
                    IsTouchDown = IsTouchDown && Physics.Raycast( _camera.ScreenPointToRay( touchPosition ), Mathf.Infinity, TouchLayerMask );
                }
            }

            CurrentTouchPosition = touchPosition;
        }

        /// <summary>
        /// This helps detecting a curve accurately, since the user is given some lee-way with their finger staying within a small bounding box.
        /// </summary>
        private void UpdateFilteredTouchPositions()
        {
            FilteredTouchPositions.Clear();

            if ( TouchPositions.Count == 0 )
            {
                return;
            }

            var previousTouchPosition = TouchPositions[0];
            FilteredTouchPositions.Add( previousTouchPosition );

            for ( var i = 1; i < TouchPositions.Count; ++i )
            {
                var touchPosition = TouchPositions[i];

                // A point is kept only when it moved more than the threshold on both axes from the
                // last kept point, so purely horizontal or vertical movement is never kept.
                if ( Mathf.Abs( previousTouchPosition.x - touchPosition.x ) > CurveErrorThreshold &&
                    Mathf.Abs( previousTouchPosition.y - touchPosition.y ) > CurveErrorThreshold )
                {
                    FilteredTouchPositions.Add( touchPosition );
                    previousTouchPosition = touchPosition;
                }
            }
        }

        private bool MetSwipeRequirements()
        {
            var requiredDistance = RequiredScreenDistance * Screen.width;

            // The drag length since the swipe began is compared to RequiredTime.
            return TotalDistance.magnitude > requiredDistance && AvgVelocity.magnitude > CurrentRequiredSpeed &&
                CurrentTouchTime - BeginningTouchTime > RequiredTime;
        }

        private bool IsSteepLineSegment( Vector3 point1, Vector3 point2 )
        {
            var xDiff = Mathf.Abs( point2.x - point1.x );
            var yDiff = Mathf.Abs( point2.y - point1.y );

            // Steep when the horizontal change is at most 0.75 of the vertical one with the
            // default threshold.
            return VerticalLineThreshold * yDiff >= xDiff;
        }

        private float GetSlope( Vector3 point1, Vector3 point2 )
        {
            // A vertical segment divides by zero and gives infinity or NaN.
            return ( point2.y - point1.y ) / ( point2.x - point1.x );
        }

        private float LineSegmentInverseLerp( Vector3 from, Vector3 to, Vector3 point )
        {
            if ( IsSteepLineSegment( from, to ) )
            {
                // Steep segments measure progress along y, because the x span may be near zero.
                return ( point.y - from.y ) / ( to.y - from.y );
            }

            return ( point.x - from.x ) / ( to.x - from.x );
        }

        /// <summary>
        /// Returns whether the current drag movement is a line, based off of the Line settings in the Inspector.
        /// </summary>
        public bool IsLine()
        {
            if ( !MetSwipeRequirements() )
            {
                return false;
            }

            for ( var i = 0; i < TouchPositions.Count; ++i )
            {
                var point = TouchPositions[i];
                // Each stored point is projected by its progress between the start and current
                // positions; a deviation over LineErrorThreshold pixels means it is not a line.
                var percent = LineSegmentInverseLerp( BeginningTouchPosition, CurrentTouchPosition, point );
                var lerpedPosition = Vector3.Lerp( BeginningTouchPosition, CurrentTouchPosition, percent );
                var diff = Vector3.Distance( point, lerpedPosition );

                if ( diff > LineErrorThreshold )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns whether the current drag movement is a line that is vertical, or close to vertical, based off of
        /// the VerticalLine settings in the Inspector.
        /// </summary>
        public bool IsVerticalLine()
        {
            return IsLine() && IsSteepLineSegment( BeginningTouchPosition, CurrentTouchPosition );
        }

        /// <summary>
        /// Returns whether the current drag movement is a line that is horizontal, based off of
        /// the HorizontalLine settings in the Inspector.
        /// </summary>
        public bool IsHorizontalLine()
        {
            return IsLine() && !IsSteepLineSegment( BeginningTouchPosition, CurrentTouchPosition );
        }

        /// <summary>
        /// Returns whether the current drag movement is a curve, based off of the Curve settings in the Inspector.
        /// </summary>
        public bool IsCurve()
        {
            if ( !MetSwipeRequirements() )
            {
                return false;
            }

            var point1 = BeginningTouchPosition;
            // Assumes FilteredTouchPositions is not empty; the middle and last filtered points
            // outline the curve.
            var point2 = FilteredTouchPositions[FilteredTouchPositions.Count / 2];
            var point3 = FilteredTouchPositions[FilteredTouchPositions.Count - 1];
            var numLocalExtremes = 0;
            var previousSlope = GetSlope( point1, point2 );
            var currentSlope = GetSlope( point2, point3 );

            // A curve needs a change of slope sign between its two halves.
            if ( previousSlope > 0 && currentSlope > 0 ||
                previousSlope < 0 && currentSlope < 0 )
            {
                return false;
            }

            for ( var i = 0; i < FilteredTouchPositions.Count - 2; ++i )
            {
                point1 = FilteredTouchPositions[i];
                point2 = FilteredTouchPositions[i + 1];
                point3 = FilteredTouchPositions[i + 2];

                previousSlope = GetSlope( point1, point2 );
                currentSlope = GetSlope( point2, point3 );

                if ( ( previousSlope <= 0 && currentSlope >= 0 ) || ( previousSlope >= 0 && currentSlope <= 0 ) )
                {
                    if ( !Mathf.Approximately( previousSlope, currentSlope ) )
                    {
                        numLocalExtremes += 1;
                    }
                }
            }

            // Exactly one turning point is required; a wavy path fails.
            return numLocalExtremes == 1;
        }

        public bool IsConvexCurve()
        {
            if ( !IsCurve() )
            {
                return false;
            }

            var point1 = BeginningTouchPosition;
            var point2 = FilteredTouchPositions[FilteredTouchPositions.Count / 2];
            var point3 = FilteredTouchPositions[FilteredTouchPositions.Count - 1];

            // A dip in screen y means the middle point is lowest, since y grows upward.
            return point1.y >= point2.y && point2.y <= point3.y;
        }

        public bool IsConcaveCurve()
        {
            if ( !IsCurve() )
            {
                return false;
            }

            var point1 = BeginningTouchPosition;
            var point2 = FilteredTouchPositions[FilteredTouchPositions.Count / 2];
            var point3 = FilteredTouchPositions[FilteredTouchPositions.Count - 1];

            return point1.y <= point2.y && point2.y >= point3.y;
        }

        /// <summary>
        /// Determines if a flick was performed after the touch was let-up.
        /// </summary>
        public bool IsFlicked()
        {
            // Compares against the raw field; the flick velocity is the last velocity held while
            // touching.
            return !IsDragging && WasDragging && FlickVelocity.magnitude >= _initialRequiredSpeed * FlickRequiredSpeedModifier;
        }
        #endregion PUBLIC METHODS
    }
}
