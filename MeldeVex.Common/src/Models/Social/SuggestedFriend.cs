/*
 * Pairs a suggested player's BasePlayer data with the SuggestedFriendSource value saying where the
 * suggestion came from.
 */
using ProtoBuf;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Social
{
    [ProtoContract]
    public sealed class SuggestedFriend
    {
        [ProtoMember(1)]
        public BasePlayer BasePlayer { get; set; }

        [ProtoMember(2)]
        public SuggestedFriendSource SuggestedFriendSource { get; set; }
    }
}
