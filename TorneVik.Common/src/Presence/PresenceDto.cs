/*
 * Protobuf message for presence: an optional last-activity time and a status.
 */
namespace TorneVik.Common.Presence;

using System;
using ProtoBuf;

[ProtoContract]
public class PresenceDto
{
    [ProtoMember(1)]
    public DateTime? LastActivity { get; set; }

    [ProtoMember(2)]
    public PresenceStatus Status { get; set; }
}
