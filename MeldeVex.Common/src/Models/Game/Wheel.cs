/*
 * Represents a configured wheel of slices and the random choices made around a spin. It picks what
 * a surprise wedge becomes, resolves a mystery wedge and decides whether a landing gets a
 * near-miss effect. Each method draws from the Random the caller passes in, so results follow that
 * instance's sequence. Slices is treated as a ring for neighbor lookups, with the first and last
 * entries adjacent. Two static properties build fixed wheels and return a new instance on every
 * read, so callers may change them freely.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Game
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class Wheel
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public List<Slice> Slices { get; set; }

        [ProtoMember(3)]
        public List<Slice> BotSlices { get; set; }

        [ProtoMember(4)]
        public List<SurpriseWedgeReplacement> SurpriseWedgeReplacements { get; set; }

        [ProtoMember(5)]
        public Dictionary<string, string> Metadata { get; set; }

        public SurpriseWedgeReplacement GetSurpriseWedgeReplacement(Random random, Func<SurpriseWedgeReplacement, int> sliceWeightFunc = null)
        {
            // Only a null list triggers this fixed fallback of Money 500; an empty list still goes
            // on to the weighted pick.
            if (SurpriseWedgeReplacements == null)
            {
                return new SurpriseWedgeReplacement
                {
                    Type = SliceType.Money,
                    Amount = 500
                };
            }

            if (sliceWeightFunc == null) 
            {
                // By default each replacement is weighted by its own Weight field.
                sliceWeightFunc = s => s.Weight;
            }

            // The query is deferred, so sliceWeightFunc runs once per replacement only when
            // PickRandomWeighted enumerates it. Each int weight is widened to double.
            var surpriseWedgeWeightPairs = from s in SurpriseWedgeReplacements
                                           select new TorneVik.Common.Tuple<SurpriseWedgeReplacement, double>(s, sliceWeightFunc(s));

            return surpriseWedgeWeightPairs.PickRandomWeighted(random);
        }

        // The Mystery Wedge is handled differently from the Server-side wedges
        // since its outcome is random between Bankrupt and the alternate amount
        public Slice GetMysteryWedgeOutcome(Slice mysteryWedge, Random random)
        {
            // The outcome will be either Bankrupt (50% chance) or the alternate amount (50% chance)
            if (random.Next(0, 2) == 0)
            {
                // The Bankrupt result is a new Slice that never reads mysteryWedge, and its Amount
                // is never assigned.
                return new Slice
                {
                    Type = SliceType.Bankrupt,
					Color = SliceColor.Black,
					Behavior = SliceBehavior.Bad
                };
            }
            
            // Copies mysteryWedge.AlternateAmount into Amount, so an AlternateAmount of 5000 gives
            // a Money slice paying 5000. The passed wedge is left unchanged.
            return new Slice
            {
                Type = SliceType.Money,
                Amount = mysteryWedge.AlternateAmount,
                Color = SliceColor.Green
            };
        }

        /// <summary>
        /// Returns one of three effects for the slice about to be landed on. A slice with a
        /// positive NearMissProbability of its own decides alone. Otherwise its two ring neighbors
        /// are tested with independent rolls, the next wedge first and then the previous one.
        /// </summary>
        public NearMissEffect GetNearMissEffect(Random random, Slice sliceToLandOn, SpinDirection spinDirection)
        {
            // If this wedge has a higher near miss probability defined, 
            // use that instead of its neighbors (no matter the position of the wedge)
            if (sliceToLandOn.NearMissProbability > 0)
            {
                // random.Next(0, 100) yields 0 to 99, so a probability of 30 hits on rolls 0
                // through 29, a 30 in 100 chance.
                bool isNearMiss = sliceToLandOn.NearMissProbability > random.Next(0, Slice.MaxNearMissProbability);

                if (isNearMiss)
                {
                    // Once a near miss happens, a second roll of 0 or 1 splits it evenly between
                    // the two effects.
                    return random.Next(0, 2) == 0
                        ? NearMissEffect.BarelyMissesNextWedge
                        : NearMissEffect.BarelyLandsOnWedge;
                }

                return NearMissEffect.NoEffect;
            }

            // Otherwise, see if the wedges before and after contain some near miss chance
            int sliceToLandOnIndex = Slices.IndexOf(sliceToLandOn);

            // Slice has no Equals override, so IndexOf above matches by reference. Indices wrap:
            // for the last slice the next wedge is index 0, and for index 0 the previous wedge is
            // the last. A slice that is not found gives -1, which makes next index 0 and previous
            // the last slice.
            var nextWedge = Slices[sliceToLandOnIndex + 1 < Slices.Count ? sliceToLandOnIndex + 1 : 0];
            var previousWedge = Slices[sliceToLandOnIndex - 1 >= 0 ? sliceToLandOnIndex - 1 : Slices.Count - 1];

            // If the spin is going in a counter-clock wise direction, then
            // the "next wedge" is actually the previous one and vice-versa
            if (spinDirection == SpinDirection.CounterClockwise) {
                // The swap lets the tests below read nextWedge and previousWedge the same way for
                // both directions.
                var aux = nextWedge;
                nextWedge = previousWedge;
                previousWedge = aux;
            }

            // The next wedge is tested first and wins. The previous wedge is rolled only if this
            // roll misses, so with 50 on both sides the odds are 50% misses-next, 25% lands-on and
            // 25% no effect.
            var isNextWedgeNearMiss = nextWedge.NearMissProbability > random.Next(0, Slice.MaxNearMissProbability);

            if (isNextWedgeNearMiss)
            {
                return NearMissEffect.BarelyMissesNextWedge;
            }

            var isPreviousWedgeNearMiss = previousWedge.NearMissProbability > random.Next(0, Slice.MaxNearMissProbability);

            if (isPreviousWedgeNearMiss)
            {
                return NearMissEffect.BarelyLandsOnWedge;
            }

            return NearMissEffect.NoEffect;
        }

        public static Wheel TutorialWheel
        {
            get
            {
                // Nothing sets SurpriseWedgeReplacements or BotSlices here, so
                // GetSurpriseWedgeReplacement on this wheel returns the Money 500 fallback.
                Wheel w = new Wheel();
				w.Id = -1;
				// All twenty-four slices have Weight 24, so any pick by Weight treats them as
				// equally likely.
				w.Slices = new List<Slice> {
				    new Slice { Type = SliceType.Bankrupt, Amount = 0, Weight = 24, Color = SliceColor.Black, Behavior = SliceBehavior.Bad },
				    new Slice { Type = SliceType.Money,   Amount = 650, Weight = 24, Color = SliceColor.Lavender },
				    new Slice { Type = SliceType.Money,  Amount = 1000, Weight = 24, Color = SliceColor.Yellow, Behavior = SliceBehavior.Good },
				    new Slice { Type = SliceType.Money,    Amount = 700, Weight = 24, Color = SliceColor.Blue },
					new Slice { Type = SliceType.LoseATurn, Amount = 0, Weight = 24, Color = SliceColor.White, Behavior = SliceBehavior.Bad },
				    new Slice { Type = SliceType.Money,    Amount = 800, Weight = 24, Color = SliceColor.Red },
				    new Slice { Type = SliceType.Prize,    Amount = 500, Weight = 24, Color = SliceColor.Lavender },
				    new Slice { Type = SliceType.Money,    Amount = 450, Weight = 24, Color = SliceColor.Pink },
				    new Slice { Type = SliceType.Money,    Amount = 500, Weight = 24, Color = SliceColor.Green },
				    new Slice { Type = SliceType.Money,    Amount = 300, Weight = 24, Color = SliceColor.Orange },
				    new Slice { Type = SliceType.Bankrupt, Amount = 0,   Weight = 24, Color = SliceColor.Black, Behavior = SliceBehavior.Bad },
				    new Slice { Type = SliceType.Money,   Amount = 2500, Weight = 24, Color = SliceColor.Blue, Behavior = SliceBehavior.Good },
				    new Slice { Type = SliceType.Money,    Amount = 500, Weight = 24, Color = SliceColor.Green },
				    new Slice { Type = SliceType.Money,    Amount = 900, Weight = 24, Color = SliceColor.Yellow },
				    new Slice { Type = SliceType.Money,    Amount = 700, Weight = 24, Color = SliceColor.Red },
				    new Slice { Type = SliceType.Money,    Amount = 300, Weight = 24, Color = SliceColor.Blue },
				    new Slice { Type = SliceType.Money,    Amount = 800, Weight = 24, Color = SliceColor.Orange },
				    new Slice { Type = SliceType.Money,    Amount = 500, Weight = 24, Color = SliceColor.Lavender },
				    new Slice { Type = SliceType.Money,    Amount = 400, Weight = 24, Color = SliceColor.Yellow },
				    new Slice { Type = SliceType.Prize,    Amount = 500, Weight = 24, Color = SliceColor.Pink, Behavior = SliceBehavior.Good },
				    new Slice { Type = SliceType.Money,    Amount = 600, Weight = 24, Color = SliceColor.Red },
				    new Slice { Type = SliceType.Money,    Amount = 350, Weight = 24, Color = SliceColor.Blue },
				    new Slice { Type = SliceType.Money,    Amount = 500, Weight = 24, Color = SliceColor.Green },
				    new Slice { Type = SliceType.Money,    Amount = 900, Weight = 24, Color = SliceColor.Pink }
				};
				// Metadata gets an empty dictionary, unlike GachaWheel, which leaves it null.
				w.Metadata = new Dictionary<string, string>();
                return w;
            }
        }

        public static Wheel GachaWheel
        {
            get
            {
                // Id, Metadata, BotSlices and SurpriseWedgeReplacements stay at their defaults of
                // 0 and null.
                var result = new Wheel { Slices = new List<Slice>() };

                for (int i = 0; i < 24; i++)
                {
                    // The tests run in order. i = 0, 8 and 16 give Prize5; 6, 12 and 18 give
                    // Prize4, since 0 is already taken. The other six even values give Prize3, and
                    // the twelve odd values give Prize2.
                    var type = i%8 == 0 ? SliceType.Prize5 : i%6 == 0 ? SliceType.Prize4 : i%2 == 0 ? SliceType.Prize3  : SliceType.Prize2;
                    // NearMissProbability 1 on every slice means GetNearMissEffect always takes
                    // the landed slice's own branch. A near miss then happens only on a roll of 0,
                    // a 1 in 100 chance.
                    result.Slices.Add(new Slice {Amount = 0, NearMissProbability = 1, Behavior = SliceBehavior.Good, Color = SliceColor.White, Type = type, Weight = 1});
                }

                return result;
            }
        }
    }
}
