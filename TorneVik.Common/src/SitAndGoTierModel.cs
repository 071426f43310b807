/*
 * Protobuf view of a Sit and Go tier for listing: its metadata, an average score, the user's
 * entries today and the cost of the next entry.
 */
namespace TorneVik.Common
{
    using ProtoBuf;

    [ProtoContract]
    public class SitAndGoTierModel
    {
        [ProtoMember(1)]
        public SitAndGoTierMetadataModel TierMetadata { get; set; }

        [ProtoMember(2)]
        public long AverageScore { get; set; }

        [ProtoMember(3)]
        public int NumUserEntriesToday { get; set; }

        [ProtoMember(4)]
        public string NextEntryCommodityKey { get; set; }

        [ProtoMember(5)]
        public int NextEntryCommodityQuantity { get; set; }
    }
}
