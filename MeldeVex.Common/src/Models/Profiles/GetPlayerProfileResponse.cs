/*
 * Protobuf profile response that bundles a player's overall and daily wheel stats, the Player
 * record and a nullable friend-request status. NumFriends remains on the contract as field 4 but
 * is marked Obsolete.
 */
using System;
using ProtoBuf;
using TorneVik.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Stats;

namespace MeldeVex.Common.Models.Profiles
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public partial class GetPlayerProfileResponse
    {
        [ProtoMember(1)]
        public WheelUserStats UserStats { get; set; }

        [ProtoMember(2)]
        public WheelUserDailyStats UserDailyStats { get; set; }

        [ProtoMember(3)]
        public Player Player { get; set; }

        [Obsolete]
        [ProtoMember(4)]
        public int NumFriends { get; set; }

        /// <summary>
        /// Nullable, so the response can leave the status unset.
        /// </summary>
        [ProtoMember(5)]
        public FriendRequestStatus? FriendRequestStatus { get; set; }
    }
}
