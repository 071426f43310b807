using ProtoBuf;

namespace MeldeVex.Common.Models.HeadToHead
{
    [ProtoContract]
    public partial class MetaGameRank
    {
        /// <summary>
        /// Title of the rank
        /// </summary>
        [ProtoMember(1)]
        public string Title { get; set; }

        /// <summary>
        /// Rank level
        /// </summary>
        [ProtoMember(2)]
        public int Rank { get; set; }

        /// <summary>
        /// Meaning is not stated here; it is serialized with each rank.
        /// </summary>
        [ProtoMember(3)]
        public int Challenge { get; set; }
    }
}
