/*
 * Protobuf response that reports whether the player has an active show, how their streak changed
 * and which prizes were recovered. GetDefault builds the "none found" answer, with zeroed streak
 * values and the WorldTour streak type.
 */
using TorneVik.Common;
using ProtoBuf;
using MeldeVex.Common.Enums;
using System.Collections.Generic;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Shows
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class ActiveCheckResponse : Response
    {
        [ProtoMember(1)]
        public bool ActiveShowFound { get; set; }

        [ProtoMember(2)]
        public int StreakReduction { get; set; }

        [ProtoMember(3)]
        public int StreakLevel { get; set; }

        [ProtoMember(4)]
        public StreakLocationType StreakType { get; set; }

        [ProtoMember(5)]
        public List<Prize> RecoveredPrizes { get; set; }

        /// <summary>
        /// RecoveredPrizes is left null here rather than set to an empty list, so readers of the
        /// default must handle null.
        /// </summary>
        public static ActiveCheckResponse GetDefault()
        {
            return new ActiveCheckResponse{
                ActiveShowFound = false,
                StreakReduction = 0,
                StreakLevel = 0,
                StreakType = StreakLocationType.WorldTour
            };
        }
    }
}
