/*
 * Models a wheel spin as constant deceleration: the angle at time t is ½·a·t² + v0·t + θ0, and the
 * wheel stops where the velocity reaches zero, at t = −v0 / a. ToAngle picks a start speed so that
 * the default deceleration of −40°/s² covers the distance to a target angle. The constructor and
 * the StartAngle and StartSpeed setters all call AdjustSpinTime. When the stop time falls outside
 * the min/max window for the current SpinSpeed, AdjustSpinTime draws a random duration inside the
 * window and rescales speed and deceleration to cover the same distance in that time.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class WheelSpin
    {
        public enum SpinSpeedType
        {
            Slow,
            Medium,
            Fast
        }

        protected const float InitialDecayAccel = -40f;
        protected float _startAngle;
        protected float _startSpeed;

        public const float DramaticMaxRangeFactor = .12f;

        public WheelSpin(float startAngle, float startSpeed, SpinSpeedType spinSpeedType = SpinSpeedType.Medium, NearMissEffect nearMissEffect = NearMissEffect.NoEffect)
        {
            _startAngle = startAngle;
            _startSpeed = startSpeed;

            // Deceleration always opposes the start speed. Mathf.Sign(0) is 1, so a zero speed
            // gives −40 and a stop time of 0.
            CurrentDecayAccel = InitialDecayAccel * Mathf.Sign(_startSpeed);

            SpinSpeed = spinSpeedType;
            WheelNearMissEffect = nearMissEffect;

            AdjustSpinTime();
        }

        public float StartAngle
        {
            get { return _startAngle; }
            set
            {
                _startAngle = value;
                AdjustSpinTime();
            }
        }

        public float StartSpeed
        {
            get { return _startSpeed; }
            set
            {
                _startSpeed = value;
                AdjustSpinTime();
            }
        }

        public float AnglePerSlice { get; set; }
        public bool Simulated { get; set; }
        public SpinSpeedType SpinSpeed { get; private set; }
        protected float CurrentDecayAccel { get; set; }
        public NearMissEffect WheelNearMissEffect { get; set; }

        protected float MinSpinTime
        {
            get
            {
                switch (SpinSpeed)
                {
                    case SpinSpeedType.Fast:
                        return WheelSettings.WheelSpin.MinTimeFast;
                    case SpinSpeedType.Medium:
                        return WheelSettings.WheelSpin.MinTimeMedium;
                    case SpinSpeedType.Slow:
                        return WheelSettings.WheelSpin.MinTimeSlow;

                    default:
                        // Reached only for values outside the three defined speed types.
                        return 3.4f;
                }
            }
        }

        protected float MaxSpinTime
        {
            get
            {
                switch (SpinSpeed)
                {
                    case SpinSpeedType.Fast:
                        return WheelSettings.WheelSpin.MaxTimeFast;
                    case SpinSpeedType.Medium:
                        return WheelSettings.WheelSpin.MaxTimeMedium;
                    case SpinSpeedType.Slow:
                        return WheelSettings.WheelSpin.MaxTimeSlow;

                    default:
                        return 3.4f;
                }
            }
        }

        public static WheelSpin ToAngle(float startAngle,
                                        float endAngle,
                                        float unsignedMinDistance = 0f,
                                        SpinSpeedType spinSpeedType = SpinSpeedType.Medium,
                                        SpinDirection direction = SpinDirection.Clockwise,
                                        NearMissEffect nearMissEffect = NearMissEffect.NoEffect)
        {
            // The sign of the minimum distance is ignored; direction comes from the direction
            // argument alone.
            unsignedMinDistance = Mathf.Abs(unsignedMinDistance);

            startAngle = Mathf.Repeat(startAngle, 360f);
            endAngle = Mathf.Repeat(endAngle, 360f);

            // The distance travelled in the chosen direction lies in [0, 360). Equal angles going
            // clockwise count as a full 360° turn.
            var distance = direction == SpinDirection.Clockwise
                                        ? startAngle < endAngle
                                                      ? endAngle - startAngle
                                                      : 360f - (startAngle - endAngle)
                                        : startAngle < endAngle
                                                       ? 360f - (endAngle - startAngle)
                                                       : startAngle - endAngle;

            // Adds whole turns until the minimum is met. From 0° to 90° with a minimum of 720, the
            // distance goes 90, 450, 810.
            while (distance < unsignedMinDistance)
            {
                var angleSign = direction.GetAngleSign();
                var minDeg = angleSign * 360f;
                endAngle += minDeg;
                distance += 360f;
            }

            // For 810°, the speed is sqrt(2·40·810) ≈ 254.6°/s, which stops in about 6.4 s before
            // any window adjustment.
            var startSpeed = GetInitialSpinSpeedForDistance(distance * direction.GetAngleSign());

            return new WheelSpin(startAngle, startSpeed, spinSpeedType, nearMissEffect);
        }

        public float GetAngleAtTime(float time)
        {
            return .5f*CurrentDecayAccel*Mathf.Pow(time, 2) + StartSpeed*time + StartAngle;
        }

        public float GetVelocityAtTime(float time)
        {
            return CurrentDecayAccel*time + StartSpeed;
        }

        public float GetSpinLength()
        {
            // Zero deceleration would divide by zero, so such a spin is treated as having zero
            // length.
            if (Mathf.Approximately(CurrentDecayAccel, 0f))
            {
                return 0f;
            }

            var stopTime = -StartSpeed/CurrentDecayAccel;

            return stopTime;
        }

        public float GetEndAngle()
        {
            return GetAngleAtTime(GetSpinLength());
        }

        protected static float GetInitialSpinSpeedForEndAngle(float startAngle, float endAngle)
        {
            var distance = endAngle - startAngle;
            return GetInitialSpinSpeedForDistance(distance);
        }

        protected static float GetInitialSpinSpeedForDistance(float distance)
        {
            // Solves v² = 2·|a|·d for the start speed and keeps the sign of the distance. For
            // example, 90° gives sqrt(7200) ≈ 84.9°/s.
            var startSpeed = Mathf.Sign(distance)*Mathf.Sqrt(2f*-InitialDecayAccel*Mathf.Abs(distance));

            return startSpeed;
        }

        /// <summary>
        /// Returns early when the stop time is already inside the window, so repeated calls with
        /// unchanged values keep the same spin.
        /// </summary>
        protected void AdjustSpinTime()
        {
            var spinTime = GetSpinLength();
            if (spinTime <= MaxSpinTime && spinTime >= MinSpinTime)
            {
                return;
            }

            var adjustedTime = UnityEngine.Random.Range(MinSpinTime, MaxSpinTime);
            // Measured with the current speed and deceleration, before either is replaced.
            var unadjustedDistance = GetEndAngle() - StartAngle;

            // With v = 2D / T and a = −v / T, the distance covered, v² / (2|a|) = vT / 2, is still
            // D, and the spin stops after exactly T seconds.
            _startSpeed = 2*unadjustedDistance/adjustedTime;
            CurrentDecayAccel = -_startSpeed/(adjustedTime);
        }

        public static SpinSpeedType GetSpeedType(float strength)
        {
            // Only the magnitude counts. Values up to 0.35 inclusive are Slow and up to 0.7 are
            // Medium, so −0.5 maps to Medium.
            strength = Mathf.Abs(strength);
            if (strength <= .35f)
            {
                return SpinSpeedType.Slow;
            }
            if (strength <= .7f)
            {
                return SpinSpeedType.Medium;
            }

            return SpinSpeedType.Fast;
        }
    }
}
