/*
 * Protobuf contract for one player's state in an active tournament: entry count, free-entry and
 * video flags, and a nullable high score.
 */
namespace TorneVik.Common
{
    using ProtoBuf;

    [ProtoContract]
    public class ActiveTournamentV4PlayerModel
    {
        [ProtoMember(1)]
        public int NumEntries { get; set; }

        [ProtoMember(2)]
        public bool HasFreeEntry { get; set; }

        /// <summary>
        /// Nullable, so a player with no recorded score can be sent without a value.
        /// </summary>
        [ProtoMember(3)]
        public long? HighScore { get; set; }

        [ProtoMember(4)]
        public bool CanUseIncentivizedVideo { get; set; }
    }
}
