/*
 * Protobuf contract for a full turn-based game, adding players, round, config, messages and loot
 * settings to the fields it inherits from its list-item base. Its helper members read the Players
 * list by position: the first entry is Player1, the second is Player2, and CurrentPlayer is found
 * through the base GetPlayerIndex lookup on CurrentPlayerId. Members without a ProtoMember
 * attribute, such as these helpers and AnalyticsStartType, are not serialized.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Shows.Prizes;
using TorneVik.Common;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    /// <summary>
    /// Current game contract; unlike the legacy type it also carries loot settings.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<TurnBasedGame>))]
    public class TurnBasedGame : TurnBasedGameListItem
    {
        /// <summary>
        /// Player1 reads index 0 and Player2 reads index 1, so the helpers below depend on this
        /// order.
        /// </summary>
        [ProtoMember(1)]
        [WithTitle("Players", true, "Contains the userId of the two players in the game")]
        public List<TurnBasedPlayer> Players { get; set; }

        [ProtoMember(2)]
        [WithTitle("Round", true, "Round information")]
        public StandardRound Round { get; set; }

        [ProtoMember(3)]
        [WithTitle("Config", true, "Game Configuration Constants")]
        public TurnBasedGameConfig Config { get; set; }

        /// <summary>
        /// Obsolete only warns at compile time; the property is still serialized as field 4.
        /// </summary>
        [ProtoMember(4)]
        [WithTitle("Prize Drops", true, "Information about when a prize can be dropped at the time of game creation")]
        [Obsolete]
        public ShowPrizeDrops PrizeDrops { get; set; }

        [ProtoMember(5)]
        [WithTitle("Messages", true, "All account messages that have ever been sent between players")]
        public List<Message> Messages { get; set; }

        [ProtoMember(6)]
        public ShowLootConfigDto LootConfig { get; set; }

        [ProtoMember(7)]
        public List<WedgeLootConfigDto> PrizeWedgeLootConfigs { get; set; }

        public bool IsSearchingForOpponent
        {
            get { return Status == GameStatus.Searching; }
        }

        public TurnBasedPlayer Player1 { get { return Players[0]; } }

        public TurnBasedPlayer Player2 { get { return Players[1]; } }

        /// <summary>
        /// Returns Player2 only when userId is Player1's; any other id, even one not in the game,
        /// returns Player1.
        /// </summary>
        public TurnBasedPlayer GetOtherPlayer(int userId)
        {
            return Player1.UserId == userId ? Player2 : Player1;
        }

        public TurnBasedPlayer CurrentPlayer
        {
            // Throws when CurrentPlayerId is not in PlayerIds, since the index is then -1.
            get { return Players[GetPlayerIndex(CurrentPlayerId)]; }
        }

        public bool IsPlayer1(int userId)
        {
            return Player1.UserId == userId;
        }

        /// <summary>
        /// Player2 is checked for null because it may not be filled in yet.
        /// </summary>
        public bool BothPlayersHuman { get { return Player1.PlayerType == PlayerType.Human && Player2 != null && Player2.PlayerType == PlayerType.Human; } }

        /// <summary>
        /// Has no ProtoMember, so it is not serialized and only lives in memory.
        /// </summary>
        [WithTitle("Analytics Start Type", true, "LEGACY and used by server only")]
        public AnalyticsStartContext AnalyticsStartType { get; set; }
    }
}
