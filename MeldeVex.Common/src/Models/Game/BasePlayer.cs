/*
 * Holds the public profile of a player that is serialized for transfer, and defines player
 * identity as the UserId alone. Equals, GetHashCode and the == and != operators all follow that
 * rule. Two instances with different names, levels or badges therefore compare equal when their
 * UserId matches. Clone gives a shallow copy for callers that need to change fields without
 * touching the original.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.WorldTourLeague;
using MeldeVex.Common.Models.Tournaments.Leagues;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.SuggestedUsers;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Game
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<List<BasePlayer>>))]
    public class BasePlayer : ICloneable
    {
        [ProtoMember(1)]
        public int UserId { get; set; }
        [ProtoMember(2)]
        public string Name { get; set; }
        [ProtoMember(3)]
        public string DisplayName { get; set; }
        [ProtoMember(4)]
        public string PictureUrl { get; set; }
        [ProtoMember(5)]
        public int Level { get; set; }
        [ProtoMember(6)]
        public PlayerType PlayerType { get; set; }
        [ProtoMember(7)]
        public VanityItems VanityItems { get; set; }

        /// <summary>
        /// Obsolete members stay serialized under tags 8 and 10. The attribute only raises compiler
        /// warnings where they are used.
        /// </summary>
        [ProtoMember(8)]
        [Obsolete("Tournament Leagues Medal feature does not exist")]
        public TournamentLeagueMedal TournamentMedal { get; set; }

        [ProtoMember(9)]
        public List<Trait> Traits { get; set; }

        [ProtoMember(10)]
        [Obsolete("Use WorldTourLeagueBadgeV2")]
        public LegacyWorldTourLeagueBadge WorldTourLeagueBadge { get; set; }

        [ProtoMember(11)]
        public WorldTourLeagueBadge WorldTourLeagueBadgeV2 { get; set; }

        [ProtoMember(12)]
        public int? HeadToHeadMetaRank { get; set; }

        /// <summary>
        /// This property has no ProtoMember attribute, so the cached picture bytes never travel
        /// with the serialized player.
        /// </summary>
        public byte[] CachedProfilePicture { get; set; }

        /// <summary>
        /// Accepts any BasePlayer, including derived types, and compares only UserId. A null or any
        /// other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is BasePlayer && ((BasePlayer)obj).UserId == UserId;
        }

        public override int GetHashCode()
        {
            // Hashes UserId alone, matching Equals.
            return UserId.GetHashCode();
        }

        public static bool operator ==(BasePlayer a, BasePlayer b)
        {
            if (ReferenceEquals(a, b)) // same instance, or both null
            {
                return true;
            }
            else if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) // only one is null
            {
                return false;
            }
            else // neither player is null, perform a normal value comparision
            {
                return a.Equals(b);
            }
        }
        public static bool operator !=(BasePlayer a, BasePlayer b)
        {
            return !(a == b); // Simply return the inverse of the equals operator
        }

        /// <summary>
        /// MemberwiseClone copies field values only. Reference members such as the Traits list and
        /// the CachedProfilePicture array are shared between the clone and the original.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

    }
}
