/*
 * Holds fixed layout, shader and timing values for the prize wheels. These cover peg counts and
 * radii for the standard and bonus rounds, shader property names and an animation pose for slices,
 * prefab paths, and spin timing ranges. Nothing here holds state, and the angle per peg is
 * computed from the peg count on each read.
 */
namespace MeldeVex.Client.Assets.Scripts.Constants {
    using UnityEngine;

    public static class WheelSettings {
        // Standard Settings
        public const int StandardRoundNumPegs = 72;
        public const float StandardRoundRadius = 8.205f;
        public const float StandardRoundRadiusToSlice = 5.47f;
        /// <summary>
        /// Degrees between adjacent pegs, recomputed on each read: 360 / 72 gives 5 degrees.
        /// </summary>
        public static float StandardRoundAnglePerPeg { get { return 360f / StandardRoundNumPegs; } }

        // Bonus Settings
        public const int BonusRoundNumPegs = 48;
        public const float BonusRoundRadius = 8.205f;
        public const float BonusRoundRadiusToSlice = 5.47f;
        public const int BonusRoundStartSliceIndex = 2;
        /// <summary>
        /// 360 / 48 gives 7.5 degrees per peg, so bonus pegs sit further apart than standard pegs
        /// even though both wheels use the same radius values.
        /// </summary>
        public static float BonusRoundAnglePerPeg { get { return 360f / BonusRoundNumPegs; } }

        public static class Slice {
            /// <summary>
            /// These strings must match the property names declared in the slice shader, or setting
            /// material values by name has no effect.
            /// </summary>
            public const string ShaderTexturePropertyName = "_MainTex";
            public const string ShaderSwapUVPropertyName = "_SwapUVs";
            public const string ShaderInnerColorPropertyName = "_InnerColor";
            public const string ShaderOuterColorPropertyName = "_OuterColor";
            public const float MoveToAnimationRootLength = 1f;

            public static readonly Vector3 AnimationRootPosition = new Vector3(0f, -0.0775f, 2.0337f);
            /// <summary>
            /// Each component is ±0.5, so the quaternion has unit length, which Unity rotations
            /// require.
            /// </summary>
            public static readonly Quaternion AnimationRootRotation = new Quaternion(-0.5f, 0.5f, -0.5f, 0.5f);

            public enum SliceAnimationType {
                Exciting,
                QuickSpin
            }
        }

        public static class PrefabPaths {
            public const string DirectoryPath = "Wheels/";
            public const string StandardWheel = "StandardWheel";
        }
        /// <summary>
        /// the time at which the wheel should start to slow down
        /// so that it stops AT the target slice.
        /// </summary>
        public static class WheelSpin {
            /// <summary>
            /// Each Min/Max pair bounds the time for one spin speed. The slow, medium and fast
            /// ranges overlap or meet at their edges: medium contains all of slow, and medium ends
            /// at 3.75 where fast begins.
            /// </summary>
            public const float MinTimeSlow = 3.5f;
            public const float MaxTimeSlow = 3.7f;

            public const float MinTimeMedium = 3.4f;
            public const float MaxTimeMedium = 3.75f;

            public const float MinTimeFast = 3.75f;
            public const float MaxTimeFast = 4.5f;

            public const float QuickSpinSpeed = 300f;
            public const float QuickSpinDuration = 0.25f;

            public const float SlowSpinRatio = 0.35f;
            public const float MediumSpinRatio = 0.7f;

            public const float SlowMotionRatio = 0.50f;

            public const int PegsInSlowdownRange = 8;

            public const float WheelZoomDistance = 0.27f;
            public const float WheelZoomOutDuration = 1.0f;
        }
    }
}
