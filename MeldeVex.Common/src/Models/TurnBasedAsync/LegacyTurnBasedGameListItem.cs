/*
 * Protobuf summary of one turn-based game and the base type of LegacyTurnBasedGame, which is sent
 * as subtype tag 100. Besides the schema fields, it derives several values: whether the game is
 * over, from Status; a player's index, from their position in PlayerIds; whether the game is
 * phantom, from the phantom fields; and whether a user may nudge, from the turn and nudge dates.
 * The nudge rule subtracts the stored dates from DateTime.UtcNow, so those dates are treated as
 * UTC.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Dictionary<string, LegacyTurnBasedGameListItem>))]
    [ProtoInclude(100, typeof(LegacyTurnBasedGame))]
    public class LegacyTurnBasedGameListItem
    {
        [ProtoMember(1)]
        [WithTitle("Player IDs", false, "Contains the userId of the two players in the game")]
        public List<int> PlayerIds { get; set; }

        [ProtoMember(2)]
        [WithTitle("Game Id", true, "Enables GET laziness")]
        public string GameId { get; set; }

        [ProtoMember(3)]
        [WithTitle("Current Turn", true, "Game is over when this value is greater than two")]
        public int CurrentTurn { get; set; }

        [ProtoMember(4)]
        [WithTitle("Current Player Id", true, "Player that needs to make the next move in the game. This is not consulted if LastTurnDate is null.")]
        public int CurrentPlayerId { get; set; }

        [ProtoMember(5)]
        [WithTitle("Start Context", true, "Method through which this game was entered")]
        public StartContext StartContext { get; set; }

        [ProtoMember(6)]
        [WithTitle("Status", true, "Status of the game match")]
        public GameStatus Status { get; set; }

        [ProtoMember(7)]
        [WithTitle("Start Date", true, "Date that the game request was sent")]
        public DateTime StartDate { get; set; }

        [ProtoMember(8)]
        [WithTitle("Last Turn Date", true, "Date that last players made a play in the game")]
        public DateTime? LastTurnDate { get; set; }

        [ProtoMember(9)]
        [WithTitle("Resigning Player Id", true, "Player that quit the game (one of two: Player1.UserId or Player2.UserId)")]
        public int? ResigningPlayerId { get; set; }

        [ProtoMember(10)]
        [WithTitle("Winning Player", true, "The player's index in this.Players")]
        public int? WinningPlayerId { get; set; }

        [ProtoMember(11)]
        [WithTitle("End Date", true, "Date and time of when the game was officially concluded")]
        public DateTime? EndDate { get; set; }

        [ProtoMember(12)]
        [WithTitle("Version", true, "Current version of the game")]
        public int Version { get; set; }

        [ProtoMember(13)]
        [WithTitle("Tutorial Type", true, "Depicts normal game versus tutorial game and also what tutorial game we're in. There is one tutorial type for each tutorial game")]
        public TutorialType TutorialType { get; set; }

        [ProtoMember(14)]
        [WithTitle("Last Nudged", true)]
        public DateTime? LastNudged { get; set; }

        [ProtoMember(15)]
        [WithTitle("Played Bonus Round", true, "Enables the round results page to show bonus round first")]
        public bool PlayedBonusRound { get; set; }

        [ProtoMember(16)]
        [WithTitle("Showed Game Results", true, "Enables the round results page to be shown to the user one time only")]
        public bool ShowedGameResults { get; set; }

        /// <summary>
        /// Phantom only when a type is set and the id is non-empty; either one alone is not enough.
        /// </summary>
        public bool IsPhantom { get { return PhantomUserType.HasValue && !string.IsNullOrEmpty(PhantomUserId); } }

        [ProtoMember(17)]
        [WithTitle("Phantom User Type")]
        public PhantomUserType? PhantomUserType { get; set; }

        [ProtoMember(18)]
        [WithTitle("Phantom User Id")]
        public string PhantomUserId { get; set; }

        [ProtoMember(19)]
        [WithTitle("Is Match of the Day")]
        public bool IsMatchOfTheDay { get; set; }

        [ProtoMember(20)]
        [WithTitle("Last Turn Description", true)]
        public string LastTurnDescription { get; set; }

        /*
         * -----------------------------------------------------
         * End of Schema Properties, the rest are helper methods
         * -----------------------------------------------------
        */
        public bool IsGameOver
        {
            // Any status other than Playing, Requested or Searching counts as over.
            get { return Status != GameStatus.Playing && Status != GameStatus.Requested
                && Status != GameStatus.Searching; }
        }

        /// <summary>
        /// Returns -1 when userId is not in PlayerIds; PlayerIds has no initialiser, so it must be
        /// set before this is called.
        /// </summary>
        public int GetPlayerIndex(int userId)
        {
            return PlayerIds.IndexOf(userId);
        }

        /// <summary>
        /// Null when no one resigned; otherwise the position of the resigning id in PlayerIds, or
        /// -1 if that id is not there.
        /// </summary>
        public int? ResigningPlayerIndex
        {
            get
            {
                return ResigningPlayerId != null ? GetPlayerIndex(ResigningPlayerId.Value) : (int?)null;
            }
        }

        /// <summary>
        /// True only for a player who is waiting: the game must still be running, someone must have
        /// moved, and the caller must not be the current mover.
        /// </summary>
        public bool CanNudge(int userId)
        {
            // A CurrentPlayerId of zero or less is treated as having no mover, so the nudge is
            // refused.
            if (IsGameOver || LastTurnDate == null || CurrentPlayerId == userId || CurrentPlayerId <= 0)
                return false;

            // Only allow a nudge if we haven't already nudged within the last day
            var targetTime = (LastNudged != null && LastNudged > LastTurnDate ? LastNudged : LastTurnDate).Value;
            // Measures from the later of the last nudge and the last turn. For example, a last
            // turn 30 hours ago and a last nudge 10 hours ago give 10 hours, which is under one
            // day, so the result is false.
            return (DateTime.UtcNow - targetTime).TotalDays >= 1;
        }
    }
}
