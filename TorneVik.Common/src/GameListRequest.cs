/*
 * Protobuf request for a user's game list, sending the game versions already held and whether to
 * include message counts.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class GameListRequest : Request
    {
        /// <summary>
        /// Starts ExistingGames empty so callers can add without a null check.
        /// </summary>
        public GameListRequest()
        {
            ExistingGames = new List<GameVersionDto>();
        }

        [ProtoMember(1)]
        public int UserId { get; set; }

        [ProtoMember(2)]
        public List<GameVersionDto> ExistingGames { get; set; }

        [ProtoMember(3)]
        public bool IncludeMessageCounts { get; set; }
    }
}
