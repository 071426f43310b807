/*
 * Serializes tournament metadata that TournamentModel and TournamentHistoryModel embed: identity,
 * text, timing, type, status, icon and entry cost.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentMetadataModel
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public string Description { get; set; }

        [ProtoMember(4)]
        public DateTime Start { get; set; }

        /// <summary>
        /// End and LastEntry are nullable, while Start is a plain DateTime and so always holds a
        /// value.
        /// </summary>
        [ProtoMember(5)]
        public DateTime? End { get; set; }

        [ProtoMember(6)]
        public DateTime? LastEntry { get; set; }

        [ProtoMember(7)]
        public TournamentType Type { get; set; }

        /// <summary>
        /// A list, so the entry cost can name several commodities.
        /// </summary>
        [ProtoMember(8)]
        public List<TournamentCommodity> EntryCost { get; set; }

        [ProtoMember(9)]
        public TournamentStatus Status { get; set; }

        [ProtoMember(10)]
        public string IconUrl { get; set; }
    }
}
