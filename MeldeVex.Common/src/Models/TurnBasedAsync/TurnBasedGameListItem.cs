/*
 * Protobuf summary of one turn-based game for a game list: its players, turn state, status, dates,
 * phantom opponent details and flags. Helper members work out whether the game is over, where a
 * player sits in PlayerIds, and whether a user may nudge the current player. They do this from
 * Status and from the turn and nudge dates.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
	[ProtoContract]
    [ProtobufGenericType(typeof(Dictionary<string, TurnBasedGameListItem>))]
    public class TurnBasedGameListItem
    {
        [ProtoMember(1)]
        public List<int> PlayerIds { get; set; }
        [ProtoMember(2)]
        public string GameId { get; set; }
        [ProtoMember(3)]
        public int CurrentTurn { get; set; }
        [ProtoMember(4)]
        public int CurrentPlayerId { get; set; }
        [ProtoMember(5)]
        public StartContext StartContext { get; set; }
        [ProtoMember(6)]
        public GameStatus Status { get; set; }
        [ProtoMember(7)]
        public DateTime StartDate { get; set; }
        [ProtoMember(8)]
        public DateTime? LastTurnDate { get; set; }
        [ProtoMember(9)]
        public int? ResigningPlayerId { get; set; }
        [ProtoMember(10)]
        public int? WinningPlayerId { get; set; }
        [ProtoMember(11)]
        public DateTime? EndDate { get; set; }
        [ProtoMember(12)]
        public int Version { get; set; }

        [ProtoMember(13)]
        public TutorialType TutorialType { get; set; }

        [ProtoMember(14)]
        public DateTime? LastNudged { get; set; }

        [ProtoMember(15)]
        public bool PlayedBonusRound { get; set; }
        [ProtoMember(16)]
        public bool ShowedGameResults { get; set; }

        /// <summary>
        /// True only when a phantom type is set and the phantom user id is non-empty.
        /// </summary>
        public bool IsPhantom
        {
            get
            {
                return PhantomUserType != null && !string.IsNullOrEmpty(PhantomUserId);
            }
        }

        [ProtoMember(17)]
        public PhantomUserType? PhantomUserType { get; set; }
        [ProtoMember(18)]
        public string PhantomUserId { get; set; }

        [ProtoMember(19)]
        public bool IsMatchOfTheDay { get; set; }

        [ProtoMember(20)]
        public string LastTurnDescription { get; set; }

        public bool IsGameOver
        {
            // Any status other than Playing, Requested or Searching counts as over.
            get { return Status != GameStatus.Playing && Status != GameStatus.Requested && Status != GameStatus.Searching; }
        }

        /// <summary>
        /// Position of the user in PlayerIds, or -1 when the user is not in the game.
        /// </summary>
        public int GetPlayerIndex(int userId)
        {
            return PlayerIds.IndexOf(userId);
        }
        
        /// <summary>
        /// Null when nobody resigned; -1 when the resigning id is not among PlayerIds.
        /// </summary>
        public int? ResigningPlayerIndex
        {
            get
            {
                return ResigningPlayerId == null ? null : (int?) GetPlayerIndex(ResigningPlayerId.Value);
            }
        }

        /// <summary>
        /// A nudge needs a game still running, a recorded last turn, and a positive current player
        /// who is not the caller. After that, at least one full day must have passed since the
        /// later of the last turn and the last nudge.
        /// </summary>
        public bool CanNudge(int userId)
        {
            bool nudgeable = !IsGameOver && LastTurnDate != null && CurrentPlayerId != userId && CurrentPlayerId > 0;
            if (!nudgeable)
            {
                return false;
            }

            // A null LastNudged makes the lifted comparison false, so LastTurnDate is used
            // instead. Example: a last turn two days ago and a nudge 12 hours ago give 0.5 days,
            // so no nudge is allowed.
            DateTime nudgeDate = LastNudged != null && LastNudged > LastTurnDate
                                 ? (DateTime) LastNudged
                                 : (DateTime) LastTurnDate;

            double daysAgo = (DateTime.UtcNow - nudgeDate).TotalDays;
            return daysAgo >= 1.0;
        }
    }
}
