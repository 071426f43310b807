/*
 * Exercises the wheel's random outcomes. These are picking a surprise wedge replacement by weight,
 * the fixed fallback when there are none, the mystery wedge's two results, and near-miss effects
 * that look at the landed wedge and then its neighbours. Seeded Random and ScriptedRandom make
 * each draw repeatable. The expected results therefore depend on the exact sequence of rolls each
 * call consumes.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Common.Models.Game;
using Xunit;

namespace MeldeVex.Common.Tests
{
    public class WheelTests
    {
        public WheelTests()
        {
            SharedRandom.Register();
        }

        [Fact]
        public void SurpriseWedgeReplacementIsPickedByWeight()
        {
            var wheel = new Wheel
            {
                SurpriseWedgeReplacements = new List<SurpriseWedgeReplacement>
                {
                    new SurpriseWedgeReplacement { Type = SliceType.Money, Amount = 900, Weight = 0 },
                    new SurpriseWedgeReplacement { Type = SliceType.Prize, Amount = 1, Weight = 5 },
                }
            };

            // The Money entry has weight 0, so with the stored weights only the Prize entry can be
            // chosen, whatever the seed.
            Assert.Equal(SliceType.Prize, wheel.GetSurpriseWedgeReplacement(new Random(1)).Type);
            // The weight function overrides the stored weights.
            Assert.Equal(900, wheel.GetSurpriseWedgeReplacement(new Random(1), s => s.Type == SliceType.Money ? 1 : 0).Amount);
        }

        [Fact]
        public void SurpriseWedgeWithoutReplacementsIsMoney500()
        {
            // A new wheel has no replacements, so the call falls back to 500 Money.
            var replacement = new Wheel().GetSurpriseWedgeReplacement(new Random(1));

            Assert.Equal(SliceType.Money, replacement.Type);
            Assert.Equal(500, replacement.Amount);
        }

        [Fact]
        public void MysteryWedgeIsBankruptOrItsAlternateAmount()
        {
            var wheel = new Wheel();
            var mystery = new Slice { Type = SliceType.Mystery, Amount = 1000, AlternateAmount = 10000 };

            // A roll of 0 turns the mystery wedge into Bankrupt, while a roll of 1 pays its
            // AlternateAmount of 10000 instead of the base 1000.
            Assert.Equal(SliceType.Bankrupt, wheel.GetMysteryWedgeOutcome(mystery, new ScriptedRandom(0)).Type);
            var money = wheel.GetMysteryWedgeOutcome(mystery, new ScriptedRandom(1));
            Assert.Equal(SliceType.Money, money.Type);
            Assert.Equal(10000, money.Amount);
        }

        [Fact]
        public void NearMissUsesTheLandedWedgeFirstThenItsNeighbours()
        {
            var first = new Slice { Type = SliceType.Money, NearMissProbability = 50 };
            var middle = new Slice { Type = SliceType.Money };
            var last = new Slice { Type = SliceType.Bankrupt };
            // The three wedges form a ring, so the first and last are neighbours of each other.
            var wheel = new Wheel { Slices = new List<Slice> { first, middle, last } };

            // The landed wedge's own probability: 50 > 49 is a near miss, then 1 picks the effect.
            Assert.Equal(NearMissEffect.BarelyLandsOnWedge, wheel.GetNearMissEffect(new ScriptedRandom(49, 1), first, SpinDirection.Clockwise));
            // A roll of 50 is not below the probability of 50, so no near miss happens.
            Assert.Equal(NearMissEffect.NoEffect, wheel.GetNearMissEffect(new ScriptedRandom(50), first, SpinDirection.Clockwise));

            // Landing on the last wedge: clockwise the next wedge wraps to the first one.
            Assert.Equal(NearMissEffect.BarelyMissesNextWedge, wheel.GetNearMissEffect(new ScriptedRandom(0), last, SpinDirection.Clockwise));
            // Counter-clockwise the first wedge is the previous one, rolled second.
            Assert.Equal(NearMissEffect.BarelyLandsOnWedge, wheel.GetNearMissEffect(new ScriptedRandom(0, 0), last, SpinDirection.CounterClockwise));
        }
    }
}
