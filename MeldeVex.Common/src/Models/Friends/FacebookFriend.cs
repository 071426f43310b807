/*
 * Pairs a social-network friend's identity and picture with their game player record and keeps two
 * timestamps as raw tick counts. Only the tick values are serialized. AddedDate and LastActiveDate
 * are rebuilt from them on each read, and 0 ticks means no date.
 */
using ProtoBuf;
using System;
using System.Security.Cryptography;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments.Leagues;
using MeldeVex.Common.Models.WorldTourLeague;

namespace MeldeVex.Common.Models.Friends
{
    [ProtoContract]
    public class FacebookFriend
    {
        [ProtoMember(1)]
        public long FacebookUid { get; set; }

        [ProtoMember(2)]
        public string FacebookName { get; set; }

        [ProtoMember(3)]
        public bool HasDevice { get; set; }

        [ProtoMember(4)]
        public string PictureUrl { get; set; }

        [ProtoMember(5)]
        public BasePlayer Player { get; set; }

        [ProtoMember(6)]
        public long AddedDateTicks { get; set; }
        /// <summary>
        /// Any nonzero value becomes a DateTime of Unspecified kind. A tick count outside
        /// DateTime's range makes the constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public DateTime? AddedDate {
            get
            {
                if (AddedDateTicks == 0)
                    return null;

                return new DateTime(AddedDateTicks);
            }
        }

        [ProtoMember(7)]
        public long LastActiveDateTicks { get; set; }

        /// <summary>
        /// Follows the same rule as AddedDate, applied to LastActiveDateTicks.
        /// </summary>
        public DateTime? LastActiveDate
        {
            get
            {
                if (LastActiveDateTicks == 0)
                    return null;

                return new DateTime(LastActiveDateTicks);
            }
        }
    }
}
