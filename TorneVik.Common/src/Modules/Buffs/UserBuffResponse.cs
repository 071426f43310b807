/*
 * Protobuf message returning one user buff together with the server's current time.
 */
namespace TorneVik.Common.Modules.Buffs;

using System;
using ProtoBuf;

[ProtoContract]
[ProtobufGenericType(typeof(Response<>))]
public class UserBuffResponse
{
    [ProtoMember(1)]
    public UserBuffDto UserBuff { get; set; }

    [ProtoMember(2)]
    public DateTime CurrentServerTime { get; set; }
}
