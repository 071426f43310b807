/*
 * Wraps a list of MetaGameRank entries in one protobuf message; repeated protobuf fields keep
 * their order on the wire.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MeldeVex.Common.Models.HeadToHead
{
    [ProtoContract]
    public partial class MetaGameRankConfig
    {
        [ProtoMember(1)]
        public List<MetaGameRank> OrderedRanks { get; set; }
    }
}
