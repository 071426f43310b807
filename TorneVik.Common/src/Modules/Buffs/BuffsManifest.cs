/*
 * Protobuf message holding buff definitions by string key plus a version string.
 */
namespace TorneVik.Common.Modules.Buffs;

using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
[ProtobufGenericType(typeof(Response<>))]
public class BuffsManifest
{
    /// <summary>
    /// Tag numbers identify fields on the wire, so keep them stable.
    /// </summary>
    [ProtoMember(1)]
    public Dictionary<string, BuffDto> Buffs { get; set; }

    [ProtoMember(2)]
    public string Version { get; set; }
}
