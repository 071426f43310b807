/*
 * One player's Sit and Go entry: room, entry time, status, rank, entry count, score, rewards and
 * tier metadata, serialized with protobuf. It also declares local DataContract and DataMember
 * attributes, which have no members and act only as tags on this class.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    using System;
    using System.Collections.Generic;

    internal class DataContract : Attribute
    {
    }

    internal class DataMember : Attribute
    {
    }

    [DataContract]
    [ProtoContract]
    public class SitAndGoPlayerModel
    {
        [DataMember]
        [ProtoMember(1)]
        public int UserId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string RoomId { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public DateTime EntryDate { get; set; }

        /// <summary>
        /// Unlike the neighbouring serialized fields, Status carries no DataMember tag;
        /// StatusOrdinal exposes it as an int.
        /// </summary>
        [ProtoMember(4)]
        public SitAndGoStatus Status { get; set; }

        /// <summary>
        /// Casts both ways without range checks, so any int round-trips even if no SitAndGoStatus
        /// member has that value.
        /// </summary>
        public int StatusOrdinal
        {
            get => (int)this.Status;
            set => this.Status = (SitAndGoStatus)value;
        }

        [DataMember]
        [ProtoMember(5)]
        public int? Rank { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public int? NumEntries { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public long Score { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public IList<SitAndGoReward> RewardsWon { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public SitAndGoTierMetadataModel SitAndGoTier { get; set; }

        /// <summary>
        /// Has no ProtoMember, so protobuf does not serialize it.
        /// </summary>
        public IDictionary<string, string> Metadata { get; set; }
    }
}
