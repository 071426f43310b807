/*
 * Maps integer user ids to each user's VanityItems, which hold a frame commodity key and an avatar
 * key.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Profiles
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public partial class GetVanityItemsResponse
    {
        [ProtoMember(1)]
        public Dictionary<int, VanityItems> VanityItemsByUserId { get; set; }
    }
}
