/*
 * Easing functions that share one signature: given currentTime elapsed out of duration, each
 * returns startValue at time zero and moves toward startValue plus deltaValue at duration. They
 * differ only in the shape of the curve in between. duration must be nonzero, since every function
 * divides by it.
 */
namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    //This is a set of easing curves that we can use wherever.
    public static class EasingCurve
    {
        public static float LinearTween(float currentTime, float startValue, float deltaValue, float duration)
        {
            return deltaValue * currentTime / duration + startValue;
        }

        public static float SineEaseOut(float currentTime, float startValue, float deltaValue, float duration)
        {
            return deltaValue * UnityEngine.Mathf.Sin(currentTime / duration * (UnityEngine.Mathf.PI / 2)) + startValue;
        }

        public static float QuadEaseOut(float currentTime, float startValue, float deltaValue, float duration)
        {
            // The compound assignment normalises currentTime to 0..1 first; halfway, 0.5 gives
            // -deltaValue * 0.5 * -1.5, which is 0.75 of deltaValue.
            return -deltaValue * (currentTime /= duration) * (currentTime - 2) + startValue;
        }

        public static float QuadEaseInOut(float currentTime, float startValue, float deltaValue, float duration)
        {
            // currentTime is rescaled to half-durations, so values below 1 are the first half,
            // which eases in; the second half is shifted down by one and mirrored.
            if ((currentTime /= duration / 2) < 1) return deltaValue / 2 * currentTime * currentTime + startValue;
            return -deltaValue / 2 * ((--currentTime) * (currentTime - 2) - 1) + startValue;
        }

        public static float CubicEaseOut(float currentTime, float startValue, float deltaValue, float duration)
        {
            // currentTime becomes currentTime/duration - 1, running from -1 to 0, so the cube plus
            // one runs from 0 to 1.
            return deltaValue * ((currentTime = currentTime / duration - 1) * currentTime * currentTime + 1) + startValue;
        }

        public static float QuinticEaseOut(float currentTime, float startValue, float deltaValue, float duration)
        {
            currentTime /= duration; currentTime--;
            return deltaValue * (currentTime * currentTime * currentTime * currentTime * currentTime + 1) + startValue;
        }

        public static float QuinticEaseInOut(float currentTime, float startValue, float deltaValue, float duration)
        {
            currentTime /= duration / 2;
            if (currentTime < 1) return deltaValue / 2 * currentTime * currentTime * currentTime * currentTime + startValue;
            currentTime -= 2;
            return -deltaValue / 2 * (currentTime * currentTime * currentTime * currentTime - 2) + startValue;
        }

        public static float ExpoEaseOut(float currentTime, float startValue, float deltaValue, float duration)
        {
            // At currentTime equal to duration this gives 1 - 2^-10, about 0.999 of deltaValue,
            // rather than exactly deltaValue.
            return deltaValue * (-(float)System.Math.Pow(2, -10 * currentTime / duration) + 1) + startValue;
        }

        public static float CircularEaseOut(float currentTime, float startValue, float deltaValue, float duration)
        {
            return deltaValue * (float)System.Math.Sqrt(1 - (currentTime = currentTime / duration - 1) * currentTime) + startValue;
        }
    }
}
