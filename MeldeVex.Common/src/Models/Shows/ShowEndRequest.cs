/*
 * Request sent when a show ends. It carries the ids of the show, the user, the winner and the
 * location, the round records, prizes won, outcomes and several flags. Computed properties find
 * this user's standard round record and work out win flags. Both constructors default leaderboard
 * tracking to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.RoundRecord;

namespace MeldeVex.Common.Models.Shows
{
    [ProtoContract]
    public class ShowEndRequest : TorneVik.Common.Request
    {
        [ProtoMember(1)]
        public string ShowId { get; set; }

        [ProtoMember(2)]
        public int UserId { get; set; }

        [ProtoMember(3)]
        public int WinningUserId { get; set; }

        [ProtoMember(5)]
        public List<RoundRecordStandard> StandardRecords { get; set; }

        /// <summary>
        /// Returns the first standard record whose UserId equals this request's UserId. It is null
        /// when the list is null or no record matches.
        /// </summary>
        public RoundRecordStandard PlayerStandardRecord => StandardRecords?.FirstOrDefault(r => r.UserId == UserId);

        [ProtoMember(6)]
        public RoundRecordBonus PlayerBonusRecord { get; set; }

        [ProtoMember(7)]
        public List<Prize> PrizesWon { get; set; }

        [ProtoMember(8)]
        public int LocationId { get; set; }

        [ProtoMember(9)]
        public LocationKey LocationKey { get; set; }

        [ProtoMember(10)]
        public string TournamentId { get; set; }

        [ProtoMember(11)]
        public int? FastPlayTierId { get; set; }

        [ProtoMember(12)]
        public bool IsDebugSolve { get; set; }

        [ProtoMember(13)]
        public ShowOutcome SuggestedOutcome { get; set; }

        [ProtoMember(14)]
        public ShowOutcome ActualOutcome { get; set; }	

        [ProtoMember(15)]
        public bool TrackScoreInLeaderboard { get; set; }

		[ProtoMember(16)]
        public int WheelId { get; set; }

        [ProtoMember(17)]
        public bool IsFirstBonusRoundCompleted { get; set; }

        /// <summary>
        /// True only when the two ids are equal. For example, UserId 7 and WinningUserId 7 give
        /// true.
        /// </summary>
        public bool DidUserWin => WinningUserId == UserId;
        /// <summary>
        /// Needs a matching standard record. If PlayerStandardRecord is null, reading this throws
        /// NullReferenceException.
        /// </summary>
        public bool DidUserWinStandardRound => PlayerStandardRecord.Solved; 

        /// <summary>
        /// Passing true makes any direct call a compile error, so only the serializer builds
        /// instances this way.
        /// </summary>
        [Obsolete("For serializer use only", true)]
        public ShowEndRequest()
        {
            TrackScoreInLeaderboard = true;
        }

        /// <summary>
        /// For use by code. It sets the user and show, and like the serializer constructor it turns
        /// leaderboard tracking on.
        /// </summary>
        public ShowEndRequest(int userId, string showId)
        {
            UserId = userId;
            ShowId = showId;
            TrackScoreInLeaderboard = true;
        }
    }
}
