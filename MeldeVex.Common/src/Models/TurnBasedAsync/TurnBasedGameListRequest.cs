/*
 * Protobuf request for a user's turn-based game list, sending the games already held, keyed by
 * game id with an int for each.
 */
using System.Collections.Generic;
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    [ProtoContract]
    public class TurnBasedGameListRequest : Request
    {
        public TurnBasedGameListRequest()
        {
            ExistingGames = new Dictionary<string, int>();
        }

        [ProtoMember(1)]
        public Dictionary<string, int> ExistingGames { get; set; }
    }
}
