using ProtoBuf;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    /// <summary>
    /// Pairs the season with the player's standing in it so both arrive in one message.
    /// </summary>
    [ProtoContract]
    public class WorldTourLeagueSeasonResults
    {
        /// <summary>
        /// The full season information
        /// </summary>
        [ProtoMember(1)]
        public WorldTourLeagueSeason Season { get; set; }

        /// <summary>
        /// The player's status within the league
        /// </summary>
        [ProtoMember(2)]
        public WorldTourLeaguePlayerStatusResponse PlayerStatus { get; set; }
    }
}
