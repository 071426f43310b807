/*
 * Result of ending a show: show type, tournament, turn-based game, location, fast-play tier and
 * room, and streak levels. Prize fields come from PrizeResponse.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.TurnBasedAsync;

namespace MeldeVex.Common.Models.Shows {
    [ProtoContract]
    public class ShowEndResponseBase : PrizeResponse
    {
        [ProtoMember(1)]
        public ShowType ShowType { get; set; }

        [ProtoMember(2)]
        public string TournamentId { set; get; }

        [ProtoMember(3)]
        public TurnBasedGame TurnBasedGame { set; get; }

        [ProtoMember(4)]
        public int LocationId { set; get; }

        /// <summary>
        /// Obsolete single streak level, still kept in field 6. The per-location values are in
        /// StreakLevels.
        /// </summary>
        [ProtoMember(6), System.Obsolete("Use StreakLevels")]
        public int StreakLevel { get; set; }

        [ProtoMember(7)]
        public int? FastPlayTierId { get; set; }

        [ProtoMember(8)]
        public string FastPlayRoomId { get; set; }

        /// <summary>
        /// Streak level for each streak location type, in place of the single StreakLevel.
        /// </summary>
        [ProtoMember(9)]
        public Dictionary<StreakLocationType, int> StreakLevels { get; set; }
    }
}
