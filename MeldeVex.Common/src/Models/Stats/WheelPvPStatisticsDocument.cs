/*
 * Protobuf document of one player's head-to-head totals: wins, losses, the current win/loss streak
 * and games played. It also holds summed scores and summed turns to solve, for both the player and
 * their opponents.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Stats
{
	[ProtoContract]
	[ProtobufGenericType(typeof(Response<>))]
	public class WheelPvPStatisticsDocument
	{
        [ProtoMember(1)]
	    public int Wins { get; set; }

        [ProtoMember(2)]
        public int Losses { get; set; }

        [ProtoMember(3)]
        public int WinLossStreak { get; set; }

        [ProtoMember(4)]
        public int TotalPlayed { get; set; }

        [ProtoMember(5)]
        public int TotalScore { get; set; }

	    [ProtoMember(6)]
        public int OpponentTotalScore { get; set; }

        [ProtoMember(7)]
        public int TotalTurnsToSolve { get; set; }

        [ProtoMember(8)]
        public int OpponentTotalTurnsToSolve { get; set; }
    }
}
