/*
 * The state of one club donation request: its id, requester and commodity, the requested and
 * fulfilled quantities, the send time and the cooldown end.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Common.Models.ClubDonations
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class DonationRequestDto
    {
        [ProtoMember(1)]
        public string RequestId { get; set; }

        [ProtoMember(2)]
        public int RequestingUserId { get; set; }

        [ProtoMember(3)]
        public string CommodityKey { get; set; }

        [ProtoMember(4)]
        public int QuantityRequested { get; set; }

        [ProtoMember(5)]
        public int QuantityFulfilled { get; set; }

        [ProtoMember(6)]
        public DateTime SentDate { get; set; }

        [ProtoMember(7)]
        public DateTime CooldownEndDate { get; set; }

        /// <summary>
        /// Keyed and valued by int. This type keeps no link between this map and QuantityFulfilled.
        /// </summary>
        [ProtoMember(8)]
        public Dictionary<int, int> MemberContributions { get; set; }

    }
}
