/*
 * Full protobuf game record that extends the list-item summary with players, round, config, prize
 * drops and messages. The helper properties assume that Players holds Player1 at index 0 and
 * Player2 at index 1. CurrentPlayer finds the mover by looking up CurrentPlayerId in the inherited
 * PlayerIds list, so PlayerIds and Players must be in the same order.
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
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<LegacyTurnBasedGame>))]
    [ProtobufGenericType(typeof(Dictionary<string, LegacyTurnBasedGame>))]
    //TYPE CANNOT BE INHERITED UNTIL NEW VERSIONS OF JAVA PROTOBUF LIBRARIES ARE DEPLOYED
    public class LegacyTurnBasedGame : LegacyTurnBasedGameListItem
    {
        [ProtoMember(1)]
        [WithTitle("Players", true, "Contains the userId of the two players in the game")]
        public List<TurnBasedPlayer> Players { get; set; }

        [ProtoMember(2)]
        [WithTitle("Round", true, "Round information")]
        public StandardRound Round { get; set; }

        [ProtoMember(3)]
        [WithTitle("Config", true, "Game Configuration Constants")]
        public TurnBasedGameConfig Config { get; set; }

        [ProtoMember(4)]
        [WithTitle("Prize Drops", true, "Information about when a prize can be dropped at the time of game creation")]
        public ShowPrizeDrops PrizeDrops { get; set; }

        [ProtoMember(5)]
        [WithTitle("Messages", true, "All account messages that have ever been sent between players")]
        public List<Message> Messages { get; set; }

        public bool IsSearchingForOpponent
        {
            get { return Status == GameStatus.Searching; }
        }

        /// <summary>
        /// Both accessors index Players directly and throw if the list is too short.
        /// </summary>
        public TurnBasedPlayer Player1 { get { return Players[0]; } }

        public TurnBasedPlayer Player2 { get { return Players[1]; } }

        /// <summary>
        /// Returns Player1 for any userId that is not Player1's, including ids that are not in the
        /// game.
        /// </summary>
        public TurnBasedPlayer GetOtherPlayer(int userId)
        {
            return Player1.UserId == userId ? Player2 : Player1;
        }

        /// <summary>
        /// Throws when CurrentPlayerId is absent from PlayerIds, because GetPlayerIndex then
        /// returns -1.
        /// </summary>
        public TurnBasedPlayer CurrentPlayer
        {
            get { return Players[GetPlayerIndex(CurrentPlayerId)]; }
        }

        public bool IsPlayer1(int userId)
        {
            return Player1.UserId == userId;
        }

        public bool BothPlayersHuman { get { return Player1.PlayerType == PlayerType.Human && Player2 != null && Player2.PlayerType == PlayerType.Human; } }

        /// <summary>
        /// Has no ProtoMember attribute, so protobuf serialization leaves it out.
        /// </summary>
        [WithTitle("Analytics Start Type", true, "LEGACY and used by server only")]
        public AnalyticsStartContext AnalyticsStartType { get; set; }
    }
}
