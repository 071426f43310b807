/*
 * Holds serializable settings for one screen shake: duration, power curve, and ranges for
 * position, rotation and scale. The copy constructor copies the vectors by value but shares the
 * same AnimationCurve object, so editing the curve changes both configs.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
    [System.Serializable]
    public class ScreenShakeConfig
    {
        public float ShakeTime;

        public AnimationCurve PowerCurve;

        public Vector3 PositionRange;

        public Vector3 RotationRange;

        public Vector3 ScaleRange;

        public ScreenShakeConfig()
        {
        }

        public ScreenShakeConfig(ScreenShakeConfig config)
        {
            ShakeTime = config.ShakeTime;
            PowerCurve = config.PowerCurve;
            PositionRange = config.PositionRange;
            RotationRange = config.RotationRange;
            ScaleRange = config.ScaleRange;
        }
    }
}
