/*
 * Protobuf contract extending BasePlayer with an average score and a nearby flag, used when
 * suggesting users to play.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.SuggestedUsers
{
    [ProtoContract]
    public sealed class SuggestedUser : BasePlayer
    {

        [ProtoMember(1)]
        public int AverageScore { get; set; }

        [ProtoMember(2)]
        public bool Nearby { get; set; }

    }
}
