/*
 * Bonus round, adding a wheel and a list of diamond costs for retries to the shared round state.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Round
{
    [ProtoContract]
    public class BonusRound : RoundBase
    {
        [ProtoMember(1)]
        public Wheel Wheel { get; set; }

        [ProtoMember(2)]
        public List<int> RetryCostInDiamonds { get; set; }

        /// <summary>
        /// Builds a new list on every read, so a caller that edits it never changes the defaults
        /// another caller gets: 10, 25, 50, 100.
        /// </summary>
        public static List<int> DefaultRetryCost => new List<int> {10, 25, 50, 100};
    }
}
