/*
 * A response payload carrying a list of club newsfeed items as ClubNewsfeedItemDto entries.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;
namespace MeldeVex.Common.Models.ClubFeed
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class ClubNewsfeedResponse
    {
        public IList<ClubNewsfeedItemDto> Items { get; set; }
    }
}
