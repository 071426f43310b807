/*
 * Protobuf-net contract describing one friend: a Facebook uid and name, an optional user id and
 * level, the added and last-active dates, a HasDevice flag, a picture URL, vanity items, presence
 * and a display name.
 */
using System;
using ProtoBuf;
using TorneVik.Common.Presence;

namespace TorneVik.Common
{
    [ProtoContract]
    public class FriendDto
    {
        [ProtoMember(1)]
        public long FacebookUid { get; set; }
        [ProtoMember(2)]
        public string FacebookName { get; set; }
        /// <summary>
        /// UserId and Level are nullable, so they can be absent rather than reading as 0.
        /// </summary>
        [ProtoMember(3)]
        public int? UserId { get; set; }
        [ProtoMember(4)]
        public string Name { get; set; }
        [ProtoMember(5)]
        public DateTime AddedDate { get; set; }
        [ProtoMember(6)]
        public DateTime LastActiveDate { get; set; }
        [ProtoMember(7)]
        public bool HasDevice { get; set; }
        [ProtoMember(8)]
        public string PictureUrlLarge { get; set; }
        [ProtoMember(9)]
        public int? Level { get; set; }
        [ProtoMember(10)]
        public EquippedVanityItems EquippedVanityItems { get; set; }
        /// <summary>
        /// Presence has tag 12 and DisplayName has tag 11. The wire format follows tags, not
        /// declaration order, so this ordering has no effect, and any new field needs an unused tag
        /// of 13 or above.
        /// </summary>
        [ProtoMember(12)]
        public PresenceDto Presence { get; set; }

        [ProtoMember(11)]
        public string DisplayName { get; set; }
    }
}
