/*
 * Maps integer user ids to a VIP flag in a protobuf dictionary, tied to Response<> through
 * ProtobufGenericType.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Profiles
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public partial class UsersVipStatusDto
    {
        [ProtoMember(1)]
        public Dictionary<int, Boolean> VipStatuses { get; set; }
    }
}
