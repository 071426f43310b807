/*
 * Protobuf response with a list of suggested users and an optional next refresh time; unlike the
 * responses elsewhere, it does not derive from Response.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;
using System;

namespace MeldeVex.Common.Models.SuggestedUsers
{
    [ProtoContract]
	[ProtobufGenericType(typeof(Response<>))]
    public sealed class SuggestedUsersResponse
    {
        [ProtoMember(1)]
        public List<SuggestedUser> SuggestedUsers { get; set; }

        [ProtoMember(2)]
        public DateTime? NextRefresh { get; set; }
    }
}
