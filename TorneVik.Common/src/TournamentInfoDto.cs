/*
 * Summarizes a tournament as display text for schedule, free entry and prize, next to its id, game
 * and type. TournamentInfoResponse carries a list of these.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentInfoDto
    {
        /// <summary>
        /// Unlike the string Id that TournamentDto uses, this one is an int.
        /// </summary>
        [ProtoMember(1)]
        public virtual int Id { get; set; }

        /// <summary>
        /// Game is an int here, matching TournamentDto.Game.
        /// </summary>
        [ProtoMember(2)]
        public virtual int Game { get; set; }

        [ProtoMember(3)]
        public virtual string Name { get; set; }

        [ProtoMember(4)]
        public virtual TournamentType Type { get; set; }

        [ProtoMember(5)]
        public virtual string ScheduleText { get; set; }

        [ProtoMember(6)]
        public virtual string FreeEntryText { get; set; }

        [ProtoMember(7)]
        public virtual string PrizeText { get; set; }
    }

    [ProtoContract]
    public class TournamentInfoResponse
    {
        [ProtoMember(1)]
        public List<TournamentInfoDto> TournamentInfo { get; set; }
    }
}
