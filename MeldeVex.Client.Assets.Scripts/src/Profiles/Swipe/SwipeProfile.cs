/*
 * Holds tuning values for swipe recognition, with defaults set in the constructor. Setters are
 * protected, so only subclasses, such as the screen-width profiles, can change them.
 */
namespace MeldeVex.Client.Assets.Scripts.Profiles.Swipe
{
	public class SwipeProfile
	{
		public SwipeProfile() 
		{
            RequiredSpeedDependsOnDistance = true;
            // The speed and distance strength ratios default to 0.85 and 0.15, which add up to 1.
            StrengthRatioSpeed = .85f;
            StrengthRatioDistance = .15f;
            VerticalLineThreshold = .85f;
            LineErrorThreshold = 25f;
            CurveErrorThreshold = 8f;
            // The screen-width subclasses lower these three values and keep
            // RequiredSpeedRatioMaxDistance at half of RequiredSpeedRatioInitial, as here with 0.1
            // and 0.2.
            RequiredScreenDistance = .25f;
            MaxScreenDistance = .75f;
            RequiredSpeedRatioInitial = .2f;
            RequiredSpeedRatioMaxDistance = .1f;
            MaxSpeedFactor = 12f;
            RequiredTime = 0f;
		}
        public bool RequiredSpeedDependsOnDistance { get; protected set; }
        public float StrengthRatioSpeed { get; protected set; }
        public float StrengthRatioDistance { get; protected set; }
        public float VerticalLineThreshold { get; protected set; }
        public float LineErrorThreshold { get; protected set; }
        public float CurveErrorThreshold { get; protected set; }
        public float RequiredScreenDistance { get; protected set; }
        public float MaxScreenDistance { get; protected set; }
        public float RequiredSpeedRatioInitial { get; protected set; }
        public float RequiredSpeedRatioMaxDistance { get; protected set; }
        public float MaxSpeedFactor { get; protected set; }
        public float RequiredTime { get; protected set; }
	}
}
