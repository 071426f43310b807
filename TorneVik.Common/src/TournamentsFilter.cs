using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// Type is always sent; a null SubType matches every subtype.
    /// </summary>
    [ProtoContract]
    public class TournamentsFilter
    {
        /// <summary>
        /// Type of tournament to filter on
        /// </summary>
        [ProtoMember(1)]
        public TournamentType Type { get; set; }
        /// <summary>
        /// Subtype of tournament to filter on, if applicable
        /// </summary>
        [ProtoMember(2)]
        public TournamentSubType? SubType { get; set; }
        /// <summary>
        /// Related to pagination, limit how many entries we receive in our response
        /// </summary>
        [ProtoMember(3)]
        public int? Count { get; set; }
    }
}
