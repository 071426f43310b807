/*
 * Protobuf contracts for content lookup. Each ContentItem pairs an item name with its URL, string
 * metadata and small, medium and large thumbnail URLs, and GetContentResponse returns a list of
 * them tagged with a content version and a game version.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class ContentItem
    {
        [ProtoMember(1)]
        public string Item { get; set; }

        [ProtoMember(2)]
        public string Url { get; set; }

        [ProtoMember(3)]
        public Dictionary<string, string> Metadata { get; set; }

        [ProtoMember(4)]
        public string ThumbnailSmallUrl { get; set; }

        [ProtoMember(5)]
        public string ThumbnailMediumUrl { get; set; }

        [ProtoMember(6)]
        public string ThumbnailLargeUrl { get; set; }
    }

    [ProtoContract, ProtobufGenericType(typeof(Response<>))]
    public class GetContentResponse
    {
        [ProtoMember(1)]
        public List<ContentItem> Content { get; set; }

        [ProtoMember(2)]
        public string Version { get; set; }

        [ProtoMember(3)]
        public string GameVersion { get; set; }
    }
}
