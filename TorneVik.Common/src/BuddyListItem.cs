/*
 * Protobuf-net contract for one buddy-list entry. It carries an id, a name and a display name,
 * three sizes of picture URL, two last-played times (overall and together), player type, level,
 * equipped vanity items and presence. Each member has a fixed tag from 1 to 12 and none is
 * required, so a reader accepts any of them being missing.
 */
using System;
using ProtoBuf;
using TorneVik.Common.Presence;

namespace TorneVik.Common
{
    [ProtoContract]
    public class BuddyListItem
    {
        [ProtoMember(1, IsRequired = false)]
        public int Id { get; set; }
        [ProtoMember(2, IsRequired = false)]
        public string Name { get; set; }
        [ProtoMember(3, IsRequired = false)]
        public string DisplayName { get; set; }
        [ProtoMember(4, IsRequired = false)]
        public string PictureUrlSmall { get; set; }

        [ProtoMember(5, IsRequired = false)]
        public string PictureUrlMedium { get; set; }

        [ProtoMember(6, IsRequired = false)]
        public string PictureUrlLarge { get; set; }

        /// <summary>
        /// These DateTime properties have no initializer, so when a value is absent they keep
        /// DateTime's default.
        /// </summary>
        [ProtoMember(7, IsRequired = false)]
        public DateTime LastPlayed { get; set; }
        [ProtoMember(8, IsRequired = false)]
        public DateTime LastPlayedTogether { get; set; }
        [ProtoMember(9, IsRequired = false)]
        public PlayerType PlayerType { get; set; }
        
        /// <summary>
        /// Level is a plain int, so an unset level reads as 0 rather than null.
        /// </summary>
        [ProtoMember(10, IsRequired = false)]
        public int Level { get; set; }

        [ProtoMember(11, IsRequired = false)]
        public EquippedVanityItems EquippedVanityItems { get; set; }

        /// <summary>
        /// PresenceDto comes from TorneVik.Common.Presence, and a new field here must take tag 13
        /// or above.
        /// </summary>
        [ProtoMember(12, IsRequired = false)]
        public PresenceDto Presence { get; set; }
    }
}
