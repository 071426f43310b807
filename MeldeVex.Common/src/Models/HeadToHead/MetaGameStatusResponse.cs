/*
 * Reports one head-to-head meta game cycle: its id and start and end times, the rank configuration
 * and a player status.
 */
using System;
using TorneVik.Common;

namespace MeldeVex.Common.Models.HeadToHead
{
    /// <summary>
    /// This type derives from Response as well as carrying the generic-type attribute. The ProtoBuf
    /// attributes are fully qualified because the file imports only System and TorneVik.Common.
    /// </summary>
    [ProtoBuf.ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class MetaGameStatusResponse : Response
    {
        [ProtoBuf.ProtoMember(1)]
        public DateTime CycleStart { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public DateTime CycleEnd { get; set; }

        [ProtoBuf.ProtoMember(3)]
        public int CycleId { get; set; }

        [ProtoBuf.ProtoMember(4)]
        public MetaGameRankConfig RankConfig { get; set; }

        [ProtoBuf.ProtoMember(5)]
        public MetaGamePlayerStatus PlayerStatus { get; set; }
    }
}
