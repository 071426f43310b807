/*
 * Extension methods that map wheel angles in degrees to slices and back, choose random slices by
 * type, money amount or badness, pick landing points along a slice with optional near-miss
 * offsets, apply round buffs, rewrite slice types the client does not support, and choose the
 * animation and sound for a landed slice. Slice i starts at i * 360 / Slices.Count degrees and
 * spans 360 / Slices.Count degrees, so GetSliceIndex(angle) and GetSliceAngle(index) undo each
 * other. Some slice types are split into equal sub slices defined in a lazily built static table,
 * SubSliceSettings. ApplyBuffs updates that table as well as the wheel's own slices. Sub slices
 * are handed out as copies, so buffs must be applied before the copies are taken if they are to
 * carry the protection flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Models.Economy;
using MeldeVex.Common.Models.Game;
using UnityEngine;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class WheelExtensions
    {
        /// <summary>
        /// Slice types the client can show; any type outside this set is rewritten in place by the
        /// DowngradeFuture methods. The money-buff and protection types handled in PlaySliceAudio
        /// are not in it.
        /// </summary>
        private static readonly HashSet<SliceType> SupportedSliceTypes = new HashSet<SliceType>
        {
            { SliceType.Money },
            { SliceType.Bankrupt },
            { SliceType.Surprise },
            { SliceType.LoseATurn },
            { SliceType.Prize },
            { SliceType.BronzeEnvelope },
            { SliceType.YouWillGetRich },
            { SliceType.MinigameWheelWar },
            { SliceType.MinigameCollect },
            { SliceType.MinigameAsteroids },
            { SliceType.MinigameMatch },
            { SliceType.BrassLeague },
            { SliceType.BronzeLeague },
            { SliceType.SilverLeague },
            { SliceType.GoldLeague },
            { SliceType.PlatinumLeague },
            { SliceType.DiamondLeague },
        };

        #region Get Slices
        /// <summary>
        /// Picks uniformly among all slices, so a type that fills several slices is more likely.
        /// Returns null for a null or empty list, which lets GetMatchingSlice tell that there was
        /// nothing to pick.
        /// </summary>
        public static Slice GetRandomSlice(this Wheel wheel)
        {
            if (wheel.Slices == null || wheel.Slices.Count == 0)
            {
                return null;
            }

            var wedgeIndex = RandomUtil.Random.Next(0, wheel.Slices.Count);
            return wheel.Slices[wedgeIndex];
        }

        /// <summary>
        /// Collects every slice whose Type equals the requested one and picks one at random; null
        /// comes back both for an empty wheel and when no slice has that type.
        /// </summary>
        public static Slice GetRandomSliceOfType(this Wheel wheel, SliceType type)
        {
            if (wheel.Slices == null || wheel.Slices.Count == 0)
            {
                return null;
            }

            var slicesOfType = new List<Slice>();
            wheel.Slices.ForEach(slice =>
            {
                if (slice.Type == type)
                {
                    slicesOfType.Add(slice);
                }
            });

            if (slicesOfType.Count == 0)
            {
                return null;
            }

            var wedgeIndex = RandomUtil.Random.Next(0, slicesOfType.Count);
            return slicesOfType[wedgeIndex];
        }

        /// <summary>
        /// A slice qualifies when it is Money and its amount is strictly below amount, or, when
        /// allowBadSlices is set, when IsBadWedge is true; includeMoneyBuffs compares TotalAmount
        /// instead of the base Amount. Example: with amount 500 and money slices of 300 and 500,
        /// only the 300 slice qualifies, and a bad wedge joins it only if allowBadSlices is true.
        /// </summary>
        public static Slice GetRandomSliceWorseThan(this Wheel wheel, bool allowBadSlices, int amount, bool includeMoneyBuffs = false)
        {
            var eligibleSlices = wheel.Slices.Where(x => (x.Type == SliceType.Money && (includeMoneyBuffs ? x.TotalAmount : x.Amount) < amount) || (allowBadSlices && x.IsBadWedge)).ToList();

            if (eligibleSlices.Count == 0)
            {
                return null;
            }

            return RandomUtil.PickOne(eligibleSlices);
        }

        /// <summary>
        /// Returns one of the slices with IsBadWedge set, chosen by RandomUtil.PickOne, or null
        /// when there are none.
        /// </summary>
        public static Slice GetRandomBadSlice(this Wheel wheel)
        {
            var eligibleSlices = wheel.Slices.Where(x => x.IsBadWedge).ToList();

            if (eligibleSlices.Count == 0)
            {
                return null;
            }

            return RandomUtil.PickOne(eligibleSlices);
        }


        /// <summary>
        /// Exact-match counterpart of GetRandomSliceWorseThan: only Money slices whose Amount, or
        /// TotalAmount when includeMoneyBuffs is set, equals amount are candidates. Returns null on
        /// an empty wheel or when no amount matches.
        /// </summary>
        public static Slice GetRandomMoneySliceOfAmount(this Wheel wheel, int amount, bool includeMoneyBuffs = false)
        {
            if (wheel.Slices == null || wheel.Slices.Count == 0)
            {
                return null;
            }

            var slicesOfAmount = new List<Slice>();
            wheel.Slices.ForEach(slice =>
            {
                if (slice.Type == SliceType.Money)
                {
                    if ((includeMoneyBuffs ? slice.TotalAmount : slice.Amount) == amount)
                    {
                        slicesOfAmount.Add(slice);
                    }
                }
            });

            if (slicesOfAmount.Count == 0)
            {
                return null;
            }

            var wedgeIndex = RandomUtil.Random.Next(0, slicesOfAmount.Count);
            return slicesOfAmount[wedgeIndex];
        }

        /// <summary>
        /// Finds a slice on this wheel that resembles targetSliceInfo, which need not itself be on
        /// the wheel. Money targets match on base Amount only, so buffs are not compared; other
        /// types match on Type alone. The result is null only when the wheel has no slices.
        /// </summary>
        public static Slice GetMatchingSlice(this Wheel wheel, Slice targetSliceInfo)
        {
            Slice matchingSlice;

            // First try to get a matching slice based on type and amount
            if (targetSliceInfo.Type == SliceType.Money)
            {
                matchingSlice = wheel.GetRandomMoneySliceOfAmount(targetSliceInfo.Amount);
            }
            else
            {
                matchingSlice = wheel.GetRandomSliceOfType(targetSliceInfo.Type);
            }

            // If we couldn't find a matching slice, just grab a random one.
            // There are some cases where the server will sync up on a slice type
            // that is not on the wheel due to buffs or other conditions, or if certain
            // slice types aren't supported on a client.
            if (matchingSlice == null)
            {
                matchingSlice = wheel.GetRandomSlice();
            }

            return matchingSlice;
        }

        /// <summary>
        /// The types present on the wheel, each listed once however many slices share it.
        /// </summary>
        public static HashSet<SliceType> GetUniqueSliceTypes(this Wheel wheel)
        {
            var uniqueSliceTypes = new HashSet<SliceType>();

            foreach (var slice in wheel.Slices)
            {
                uniqueSliceTypes.Add(slice.Type);
            }

            return uniqueSliceTypes;
        }

        /// <summary>
        /// Base Amount of every Money slice in wheel order, keeping duplicates; buff amounts are
        /// not added.
        /// </summary>
        public static List<int> GetAllBaseMoneyAmounts(this Wheel wheel)
        {
            var moneyAmounts = new List<int>();
            foreach (var slice in wheel.Slices)
            {
                if (slice.Type == SliceType.Money)
                {
                    moneyAmounts.Add(slice.Amount);
                }
            }

            return moneyAmounts;
        }

        /// <summary>
        /// Same filter as GetAllBaseMoneyAmounts, but the HashSet drops repeats, so two 500 slices
        /// yield a single entry.
        /// </summary>
        public static HashSet<int> GetUniqueMoneyAmounts(this Wheel wheel)
        {
            var moneyAmounts = new HashSet<int>();
            foreach (var slice in wheel.Slices)
            {
                if (slice.Type == SliceType.Money)
                {
                    moneyAmounts.Add(slice.Amount);
                }
            }

            return moneyAmounts;
        }

        /// <summary>
        /// Mathf.Repeat folds the angle into 0..360, so negative and multi-turn angles work. The
        /// quotient is rounded to two decimals, then truncated by the int cast, and the modulo
        /// turns a result equal to Count back into 0. Example with 8 slices of 45 degrees: 100
        /// gives 2.22, index 2; 89.999 gives 1.99998, rounded to 2.00, index 2; 359.999 gives 8.00,
        /// and 8 % 8 is 0.
        /// </summary>
        public static int GetSliceIndex(this Wheel wheel, float angle)
        {
            // YO I need to have the angle specified in degrees
            var angleWrapped = Mathf.Repeat(angle, 360);
            // Round so that minute floating point differences in wheel radius (that also need to
            // be an acceptable error range) don't affect the detection
            var preliminaryIndex = (int)Math.Round(angleWrapped / wheel.GetAnglePerSlice(), 2);
            return preliminaryIndex % wheel.Slices.Count;
        }

        /// <summary>
        /// Position of the given slice in Slices, compared with the == operator, or -1 when it is
        /// not found.
        /// </summary>
        public static int GetSliceIndex(this Wheel wheel, Slice slice)
        {
            return wheel.Slices.FindIndex(element => element == slice);
        }

        /// <summary>
        /// Writes index only on success, so on false the caller's value is left as it was; both a
        /// null slice and one absent from the wheel return false.
        /// </summary>
        public static bool FindSliceIndexIfExists(this Wheel wheel, Slice slice, ref int index)
        {
            if(slice == null)
            {
                return false;
            }

            var sliceIndex = wheel.GetSliceIndex(slice);
            if(sliceIndex < 0)
            {
                return false;
            }

            index = sliceIndex;
            return true;
        }

        /// <summary>
        /// Floor-based modulo that, unlike C#'s %, keeps negative inputs in 0..Count-1. With 8
        /// slices, -1 becomes -1 - 8 * floor(-0.125) = -1 + 8 = 7, and 9 becomes 9 - 8 = 1.
        /// </summary>
        public static int GetWrappedSliceIndex(this Wheel wheel, int indexToWrap)
        {
            var sliceCount = wheel.Slices.Count;
            return indexToWrap - sliceCount * Mathf.FloorToInt((float)indexToWrap / sliceCount);
        }

        /// <summary>
        /// Two pi divided by the slice count, converted to degrees, which equals 360 / Count; 8
        /// slices give 45 degrees. Every angle method here works in degrees through this value.
        /// </summary>
        public static float GetAnglePerSlice(this Wheel wheel)
        {
            return Mathf.PI * 2 / wheel.Slices.Count * Mathf.Rad2Deg;
        }

        public static Slice GetSlice(this Wheel wheel, int sliceIndex)
        {
            return wheel.Slices[sliceIndex];
        }

        /// <summary>
        /// Chains the angle-to-index and index-to-slice lookups and returns the wheel's own Slice
        /// instance, not a copy.
        /// </summary>
        public static Slice GetSlice(this Wheel wheel, float angle)
        {
            return wheel.GetSlice(wheel.GetSliceIndex(angle));
        }

        /// <summary>
        /// Angle already travelled into the current slice, from 0 up to the slice width; with
        /// 45-degree slices, 100 gives 10. Unlike GetSliceIndex it applies no rounding.
        /// </summary>
        public static float GetRelativeAngleOnSlice(this Wheel wheel, float angle)
        {
            return Mathf.Repeat(angle, wheel.GetAnglePerSlice());
        }

        /// <summary>
        /// Start angle of the slice plus 20 to 80 percent of its width, keeping the point away from
        /// both edges. With 8 slices, slice 3 starts at 135 and the result lies between 144 and
        /// 171. The call without arguments binds to the private overload, since the public one
        /// needs a direction and a near-miss effect.
        /// </summary>
        public static float GetRandomAngleOnSlice(this Wheel wheel, Slice slice)
        {
            return wheel.GetSliceAngle(slice) + wheel.GetRandomDistanceAlongSlice();
        }

        /// <summary>
        /// Start angle of slice sliceIndex as index / Count of a full turn, wrapped into 0..360.
        /// Slice 3 of 8 gives 135; an index of -1 gives -45, wrapped to 315.
        /// </summary>
        public static float GetSliceAngle(this Wheel wheel, int sliceIndex)
        {
            var sliceFraction = (float)sliceIndex / wheel.Slices.Count;
            return Mathf.Repeat(360f * sliceFraction, 360f);
        }

        /// <summary>
        /// If the slice is not on the wheel, GetSliceIndex returns -1 and this yields the start of
        /// the last slice, 315 with 8 slices.
        /// </summary>
        public static float GetSliceAngle(this Wheel wheel, Slice slice)
        {
            return wheel.GetSliceAngle(wheel.GetSliceIndex(slice));
        }

        /// <summary>
        /// Random offset into a slice: a fraction between the two bounds times the slice width.
        /// UnityEngine.Random.Range with floats can return either bound.
        /// </summary>
        private static float GetRandomDistanceAlongSlice(this Wheel wheel,
                                                         float minRandomSliceRange = 0.2f, float maxRandomSliceRange = 0.8f)
        {
            var randomFactor = UnityEngine.Random.Range(minRandomSliceRange, maxRandomSliceRange);
            return wheel.GetAnglePerSlice() * randomFactor;
        }

        /// <summary>
        /// Returns an offset in degrees from a slice's start, not an absolute angle, to be added to
        /// a start angle such as GetSliceAngle's result. The fraction starts random between the
        /// bounds and is then shaped by the near-miss effect and the spin direction.
        /// </summary>
        public static float GetRandomDistanceAlongSlice(this Wheel wheel,
                                                        SpinDirection direction,
                                                        NearMissEffect nearMissEffect,
                                                        float minRandomSliceRange = 0.2f, float maxRandomSliceRange = 0.8f)
        {
            var absoluteTargetPointAlongSlice = UnityEngine.Random.Range(minRandomSliceRange, maxRandomSliceRange);
            // The drift keeps near-miss landings close to, but not fixed at, the bounds; it is
            // drawn even when the effect ends up not using it.
            const float maxDriftFromTarget = 0.12f;
            var randomDrift = UnityEngine.Random.Range(0f, maxDriftFromTarget);
            // BarelyLandsOnWedge moves the point to min + drift, 0.2 to 0.32 by default, and
            // BarelyMissesNextWedge to max - drift, 0.68 to 0.8; any other effect keeps the random
            // fraction.
            switch (nearMissEffect)
            {
                case NearMissEffect.BarelyLandsOnWedge:
                    absoluteTargetPointAlongSlice = minRandomSliceRange + randomDrift;
                    break;
                case NearMissEffect.BarelyMissesNextWedge:
                    absoluteTargetPointAlongSlice = maxRandomSliceRange - randomDrift;
                    break;
			}

			// If the wheel is spun to the left, the target point should be flipped
			if (direction == SpinDirection.CounterClockwise)
			{
				absoluteTargetPointAlongSlice = 1f - absoluteTargetPointAlongSlice;
			}

			// Example with 45-degree slices: BarelyLandsOnWedge with a drift of 0.05 gives 0.25,
			// or 11.25 degrees, when spinning clockwise; counterclockwise flips it to 0.75, or
			// 33.75 degrees.
			var targetPointDistance = absoluteTargetPointAlongSlice * wheel.GetAnglePerSlice();

            return targetPointDistance;
        }

        /// <summary>
        /// Returns the top slice itself when its type has no sub slices, otherwise a new copy of
        /// the sub slice under angle taken from the shared table, so setting properties on the
        /// result does not alter the table.
        /// </summary>
        public static Slice GetSliceOrSubSlice(this Wheel wheel, float angle)
        {
            // Determine the top slice regardless whether it has sub slices
            var topSlice = wheel.GetSlice(angle);

            if (!topSlice.HasSubSlices())
            {
                return topSlice;
            }

            var subSliceIndex = wheel.GetSubSliceIndex(angle);
            return topSlice.GetSubSlice(subSliceIndex);
        }

        /// <summary>
        /// Splits the slice under angle into equal parts: the fraction already travelled into the
        /// slice times the sub slice count, floored. With 45-degree slices and 3 sub slices, angle
        /// 100 is 10 degrees in, 10 / 45 * 3 = 0.67, index 0; angle 125 is 35 degrees in, 2.33,
        /// index 2.
        /// </summary>
        public static int GetSubSliceIndex(this Wheel wheel, float angle)
        {
            var angleOnSlice = wheel.GetRelativeAngleOnSlice(angle);

            var topSlice = wheel.GetSlice(angle);

            var subSliceCount = topSlice.GetSubSliceCount();

            var rawIndex = angleOnSlice / wheel.GetAnglePerSlice() * subSliceCount;
            // Take floor value, we can't have fractional index numbers ;)
            var index = Mathf.FloorToInt(rawIndex);
            // When angle is over 360, index is equal to the number of subslices. That should actually be index 0.
            index = Mathf.Min(index, subSliceCount - 1);

            // The checks come after the clamp, so a type with no sub slices gives min(0, -1) = -1
            // and fails both conditions; GetSliceOrSubSlice avoids this by testing HasSubSlices
            // first.
            WoFDebug.AssertFormatted(subSliceCount > 0, "There are 0 subslices on slice {0}, angle {1}", topSlice.Type, angle);
            WoFDebug.AssertFormatted(index >= 0, "SubSliceIndex invalid on slice {0}! {1}", topSlice.Type, index);

            return index;
        }


        /// <summary>
        /// Writes buff state into every wheel slice and then into the shared sub-slice table; a
        /// null wheel or manager leaves both unchanged. Sub-slice copies taken before this call
        /// keep their old flags.
        /// </summary>
        public static void ApplyBuffs(this Wheel wheel, RoundBuffsManager buffsManager)
        {
            if(wheel == null || buffsManager == null)
            {
                return;
            }

            for (var i = 0; i < wheel.Slices.Count; i++)
            {
                ApplyBuffsToSlice(buffsManager, wheel.Slices[i]);
            }

            SubSliceSettings.ApplyBuffs(buffsManager);
        }

        /// <summary>
        /// Each field is overwritten with the manager's current answer, so a buff that no longer
        /// applies is cleared just as a new one is set.
        /// </summary>
        private static void ApplyBuffsToSlice(RoundBuffsManager buffsManager, Slice slice)
        {
            slice.HasProtectionBuff = buffsManager.HasProtectionBuff(slice.Type);
            slice.HasPrizeBuff = buffsManager.HasPrizeBuff(slice);
            slice.BuffAmount = buffsManager.GetOnlyBuffMoneyAmount(slice, false);
        }

        #endregion


        #region Sub Slices

        /// <summary>
        /// Both overloads defer to the type, so a slice's amount or color plays no part; only the
        /// keys of SubSliceSettings decide.
        /// </summary>
        public static bool HasSubSlices(this Slice slice)
        {
            return slice.Type.HasSubSlices();
        }

        public static bool HasSubSlices(this SliceType sliceType)
        {
            return SubSliceSettings.TypeHasSubSlices(sliceType);
        }

        public static Slice[] GetSubSlices(this Slice slice)
        {
            return slice.Type.GetSubSlices();
        }

        /// <summary>
        /// Returns the table's array itself, or null for a type without sub slices. Unlike
        /// GetSubSlice it makes no copy, so edits through it change what later calls see.
        /// </summary>
        public static Slice[] GetSubSlices(this SliceType sliceType)
        {
            return SubSliceSettings.GetSubSlicesForType(sliceType);
        }

        public static Slice GetSubSlice(this Slice slice, int subSlice)
        {
            return slice.Type.GetSubSlice(subSlice);
        }

        /// <summary>
        /// Clones the stored entry so each caller gets its own Slice. An index outside the type's
        /// array throws from the array access, and a type without sub slices fails on the null
        /// array.
        /// </summary>
        public static Slice GetSubSlice(this SliceType sliceType, int subSlice)
        {
            return SubSliceSettings.GetSubSliceForType(sliceType, subSlice).Clone();
        }

        public static int GetSubSliceCount(this Slice slice)
        {
            return slice.Type.GetSubSliceCount();
        }

        /// <summary>
        /// The null-conditional falls back to 0 when the type has no table entry.
        /// </summary>
        public static int GetSubSliceCount(this SliceType sliceType)
        {
            return sliceType.GetSubSlices()?.Length ?? 0;
        }

        #endregion

        #region Slice Extension
        /// <summary>
        /// Copies only the properties listed into a new Slice; any other settable property keeps
        /// its default on the copy.
        /// </summary>
        public static Slice Clone(this Slice slice)
        {
            return new Slice()
            {
                Amount = slice.Amount,
                Behavior = slice.Behavior,
                Color = slice.Color,
                NearMissProbability = slice.NearMissProbability,
                Type = slice.Type,
                Weight = slice.Weight,
                AlternateAmount = slice.AlternateAmount,
                BuffAmount = slice.BuffAmount,
                HasPrizeBuff = slice.HasPrizeBuff,
                HasProtectionBuff = slice.HasProtectionBuff
            };
        }
        #endregion

        #region Slice Direction Extensions
        /// <summary>
        /// Maps a sign to a direction; zero counts as clockwise.
        /// </summary>
        public static SpinDirection GetSpinDirection(this float sign)
        {
            return sign >= 0 ? SpinDirection.Clockwise : SpinDirection.CounterClockwise;
        }

        /// <summary>
        /// Inverse of GetSpinDirection: 1 for Clockwise and -1 for any other value.
        /// </summary>
        public static float GetAngleSign(this SpinDirection spinDirection)
        {
            return spinDirection == SpinDirection.Clockwise ? 1 : -1;
        }
        #endregion

        #region SliceType Extensions

        /// <summary>
        /// Membership in SupportedSliceTypes; this is the test the downgrade methods apply to each
        /// slice.
        /// </summary>
        public static bool IsSupportedSliceType(this SliceType sliceType)
        {
            return SupportedSliceTypes.Contains(sliceType);
        }

        /// <summary>
        /// Rewrites, in place, every slice whose type is outside SupportedSliceTypes into a plain
        /// Money slice; supported slices are left untouched.
        /// </summary>
        public static void DowngradeFutureStandardRoundSlices(this Wheel wheel)
        {
            InternalDowngradeFutureSlices(wheel, DowngradeStandardRoundSlice);
        }
        
        /// <summary>
        /// Same walk as the standard round, but unsupported slices become BronzeEnvelope slices
        /// with an amount of 0.
        /// </summary>
        public static void DowngradeFutureBonusRoundSlices(this Wheel wheel)
        {
            InternalDowngradeFutureSlices(wheel, DowngradeBonusRoundSlice);
        }

        /// <summary>
        /// Changes properties of the Slice objects the wheel holds; the list keeps its length and
        /// order, so slice indices and angles stay the same.
        /// </summary>
        private static void InternalDowngradeFutureSlices(Wheel wheel, Action<Slice> downgradeAction)
        {
            foreach (var slice in wheel.Slices)
            {
                if (!slice.Type.IsSupportedSliceType())
                {
                    downgradeAction.Invoke(slice);
                }
            }
        }

        private static void DowngradeStandardRoundSlice(this Slice slice)
        {
            slice.Type = SliceType.Money;
            // Keeps an existing positive amount, so a slice carrying 2500 stays at 2500; only 0 or
            // negative amounts become 500.
            if (slice.Amount <= 0)
            {
                slice.Amount = 500;
            }

            // Only Gold and Neutral colors are replaced; every other color carries over.
            if (slice.Color == SliceColor.Gold || slice.Color == SliceColor.Neutral)
            {
                slice.Color = SliceColor.MoneyNeutral;
            }

            // Near-miss probability, behavior and weight are reset on every downgraded slice,
            // whatever the original type had.
            slice.NearMissProbability = 0;
            slice.Behavior = SliceBehavior.Neutral;
            slice.Weight = 1;
        }

        private static void DowngradeBonusRoundSlice(this Slice slice)
        {
            slice.Type = SliceType.BronzeEnvelope;
            slice.Amount = 0;
            // Unlike the standard downgrade, near-miss probability is set to 1 rather than 0.
            slice.NearMissProbability = 1;
            slice.Behavior = SliceBehavior.Neutral;
            slice.Weight = 1;
        }

        public static bool IsMoneyWedge(this Slice slice)
        {
            return slice.Type == SliceType.Money;
        }

        /// <summary>
        /// The six league types from BrassLeague to DiamondLeague; all six are in
        /// SupportedSliceTypes and also count as special wedges.
        /// </summary>
        public static bool IsLeagueWedge(this Slice slice)
        {
            switch (slice.Type)
            {
                case SliceType.BrassLeague:
                case SliceType.BronzeLeague:
                case SliceType.SilverLeague:
                case SliceType.GoldLeague:
                case SliceType.PlatinumLeague:
                case SliceType.DiamondLeague:
                    return true;
            }

            return false;
        }

        // Checks whether a slice should special animate
        public static bool ShouldAnimateWedge(this Slice slice)
        {
            // BronzeEnvelope and Surprise animate even though IsSpecialWedge returns false for
            // them; every special wedge animates as well.
            switch (slice.Type)
            {
                case SliceType.BronzeEnvelope:
                case SliceType.Surprise:
                    return true;
            }
            return IsSpecialWedge(slice);
        }

        // Checks whether a slice is "special" and will react with an animation + special audio
        public static bool IsSpecialWedge(this Slice slice)
        {
            switch (slice.Type)
            {
                case SliceType.BrassLeague:
                case SliceType.BronzeLeague:
                case SliceType.SilverLeague:
                case SliceType.GoldLeague:
                case SliceType.PlatinumLeague:
                case SliceType.DiamondLeague:
                case SliceType.Bankrupt:
                case SliceType.LoseATurn:
                case SliceType.Prize:
                case SliceType.MinigameWheelWar:
                case SliceType.MinigameCollect:
                case SliceType.MinigameAsteroids:
                case SliceType.MinigameMatch:
                case SliceType.YouWillGetRich:
                    return true;

                case SliceType.Money:
                    // A Money slice is special when it has a prize buff or when its TotalAmount,
                    // buffs included, is at or above GameConfigurations.WedgeAnimateThreshold.
                    // Types not named in the switch are never special.
                    if (slice.HasPrizeBuff || slice.TotalAmount >= GameConfigurations.WedgeAnimateThreshold)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Chooses a clip by slice type and passes it to the AudioManager singleton. Money slices
        /// use the high clip when IsSpecialWedge holds, so a prize-buffed or large money slice
        /// sounds different from an ordinary one. A type matching no case leaves the clip null when
        /// it is passed on.
        /// </summary>
        public static void PlaySliceAudio(this Slice slice)
        {
            AudioClipReference audioClip = null;

            // Define audio based on Wedge Action.
            switch (slice.Type)
            {
                case SliceType.Money:
                    audioClip = AudioClipName.Effects.WheelLandNormal;
                    if (slice.IsSpecialWedge())
                    {
                        audioClip = AudioClipName.Effects.StandardWedgeHigh;
                    }
                    break;

                case SliceType.Bankrupt:
                    audioClip = AudioClipName.Effects.StandardWedgeBankrupt;
                    break;

                case SliceType.LoseATurn:
                    audioClip = AudioClipName.Effects.StandardWedgeLoseturn;
                    break;

                case SliceType.Prize:
                    audioClip = AudioClipName.Effects.StandardWedgePrize;
                    break;

                case SliceType.BronzeEnvelope:
                case SliceType.Surprise:
                case SliceType.YouWillGetRich:
                    audioClip = AudioClipName.Effects.BonusWedge1;
                    break;

                case SliceType.MoneyBuffFlat:
                case SliceType.MoneyBuffNegative:
                case SliceType.MoneyBuffPositive:
                case SliceType.MoneyBuffMultiplier:
                case SliceType.MondayMadness:
                case SliceType.ProtectYourMoneyBank:
                case SliceType.ProtectYourMoneyLoseTurn:
                case SliceType.MinigameWheelWar:
                case SliceType.MinigameCollect:
                case SliceType.MinigameAsteroids:
                case SliceType.MinigameMatch:
                case SliceType.BrassLeague:
                case SliceType.BronzeLeague:
                case SliceType.SilverLeague:
                case SliceType.GoldLeague:
                case SliceType.PlatinumLeague:
                case SliceType.DiamondLeague:
                    audioClip = AudioClipName.Effects.StandardWedgePrize;
                    break;
            }

            Singleton<AudioManager>.Instance.PlaySound(audioClip);
        }
        #endregion

        /// <summary>
        /// Static table of sub-slice layouts keyed by the slice type they split. Only
        /// MinigameWheelWar has an entry, with three equal sub slices: Bankrupt, Money, Bankrupt.
        /// </summary>
        private static class SubSliceSettings
        {
            /// <summary>
            /// Built on first access and then cached in this field for as long as the static class
            /// lives.
            /// </summary>
            private static Dictionary<SliceType, Slice[]> _dictionary;

            private static Dictionary<SliceType, Slice[]> SubSliceDictionary
            {
                get
                {
                    if (_dictionary == null)
                    {
                        // Decided once: whichever mode first reads the table fixes its contents
                        // from then on. In play mode the sub slices carry amounts, 10000 for the
                        // money part; the other layout sets no amounts, leaving Amount at its
                        // default.
                        if (UnityEngine.Application.isPlaying)
                        {
                            _dictionary = new Dictionary<SliceType, Slice[]>
                            {
                                // Wheel war post event wheel configuration
                                {
                                    SliceType.MinigameWheelWar,
                                    new[]
                                    {
                                        new Slice
                                        {
                                            Type = SliceType.Bankrupt,
                                            Amount = 0,
                                            Weight = 2,
                                        },

                                        new Slice
                                        {
                                            Type = SliceType.Money,
                                            Amount = 10000,
                                            Color = SliceColor.SpecialLabel,
                                            Weight = 2,
                                        },

                                        new Slice
                                        {
                                            Type = SliceType.Bankrupt,
                                            Amount = 0,
                                            Weight = 2,
                                        },
                                    }
                                },
                            };
                        }
                        else
                        {
                            _dictionary = new Dictionary<SliceType, Slice[]>
                            {
                                // Wheel war board configuration
                                {
                                    SliceType.MinigameWheelWar,
                                    new[]
                                    {
                                        new Slice
                                        {
                                            Type = SliceType.Bankrupt,
                                            Weight = 2,
                                        },

                                        new Slice
                                        {
                                            Type = SliceType.Money,
                                            Color = SliceColor.SpecialLabel,
                                            Weight = 2,
                                        },

                                        new Slice
                                        {
                                            Type = SliceType.Bankrupt,
                                            Weight = 2,
                                        },
                                    }
                                },
                            };

                        }
                    }

                    return _dictionary;
                }


            }

            /// <summary>
            /// Null for a type without an entry, which GetSubSliceCount turns into 0.
            /// </summary>
            public static Slice[] GetSubSlicesForType(SliceType sliceType)
            {
                return SubSliceDictionary.GetValueOrDefault(sliceType, null);
            }

            public static bool TypeHasSubSlices(SliceType sliceType)
            {
                return SubSliceDictionary.ContainsKey(sliceType);
            }

            /// <summary>
            /// No bounds or null check here; on the GetSliceOrSubSlice path the index has already
            /// been clamped by GetSubSliceIndex.
            /// </summary>
            public static Slice GetSubSliceForType(SliceType sliceType, int subSlice)
            {
                var subSlices = GetSubSlicesForType(sliceType);
                return subSlices[subSlice];
            }

            /// <summary>
            /// Only the protection flag is refreshed; prize buff and buff amount on sub slices stay
            /// as they were. Entries are edited in place, so later GetSubSlice copies carry the new
            /// flag.
            /// </summary>
            public static void ApplyBuffs(RoundBuffsManager buffsManager)
            {
                foreach (var slice in SubSliceDictionary.SelectMany(x => x.Value))
                {
                    slice.HasProtectionBuff = buffsManager.HasProtectionBuff(slice.Type);
                }
            }
        }

    }
}
