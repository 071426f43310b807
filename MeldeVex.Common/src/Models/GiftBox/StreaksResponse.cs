/*
 * Holds two responses about streak rules: StreakResponse carries a single StreakMechanic, and
 * StreaksResponse maps each StreakLocationType to its own mechanic.
 */
using ProtoBuf;
using System.Collections.Generic;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Common.Models.GiftBox
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class StreakResponse
    {
        /// <summary>
        /// StreakMecahnic is the property's actual name, and callers must use that spelling.
        /// </summary>
        [ProtoMember(1)]
        public StreakMechanic StreakMecahnic { get; set; }
    }

    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class StreaksResponse
    {
        [ProtoMember(1)]
        public Dictionary<StreakLocationType, StreakMechanic> StreakMechanics { get; set; }
    }
}
