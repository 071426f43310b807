/*
 * Sends one long score for a list of tags, with an optional user id that stays null when it is not
 * sent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TaggedScoreUpdateRequest : Request
    {
        [ProtoMember(1)]
        public List<string> Tags { get; set; }

        [ProtoMember(2)]
        public long Score { get; set; }

        [ProtoMember(3)]
        public int? SessionTokenUserId { get; set; }
    }
}
