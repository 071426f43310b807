/*
 * Protobuf response listing a user's games: summaries to show, ids of games to hide, player
 * records keyed by user id, and per-user counts of messages sent. Each item is a
 * LegacyTurnBasedGameListItem, which can carry the full LegacyTurnBasedGame subtype through its
 * ProtoInclude.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<LegacyTurnBasedGameList>))]
    public class LegacyTurnBasedGameList
    {
        /// <summary>
        /// Initialises every collection to empty so callers can fill them directly without null
        /// checks.
        /// </summary>
        public LegacyTurnBasedGameList()
        {
            ShowGames = new List<LegacyTurnBasedGameListItem>();
            HideGameIds = new List<string>();
            Users = new Dictionary<int, Player>();
            MessageUserCounts = new Dictionary<int, int>();
        }

        [ProtoMember(1)]
        [WithTitle("Show Game", true, "A list of summary game objects that should be shown to the player")]
        public List<LegacyTurnBasedGameListItem> ShowGames { get; set; }

        [ProtoMember(2)]
        [WithTitle("Hide Game", true, "A list of games that the user previously had joined but they should not be shown in the account page")]
        public List<string> HideGameIds { get; set; }

        [ProtoMember(3)]
        [WithTitle("Users", true, "A list of custom users")]
        public Dictionary<int, Player> Users { get; set; }

        [ProtoMember(4)]
        [WithTitle("Message User Counts", true, "A list of all users whom we have sent messages to, and the count of messages we've sent them", "UserId", "Count of messages sent to the user in full game, not truncated")]
        public Dictionary<int, int> MessageUserCounts { get; set; }
    }
}
