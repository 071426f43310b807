/*
 * Heartbeat reply with server time, machine name and version.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract, ProtobufGenericType(typeof(Response<>))]
    public class HeartbeatResponse
    {
        [ProtoMember(1)]
        public DateTime Time { get; set; }

        [ProtoMember(2)]
        public string MachineName { get; set; }

        [ProtoMember(3)]
        public string Version { get; set; }

        /// <summary>
        /// Has no ProtoMember attribute, so protobuf serialization leaves it out.
        /// </summary>
        public object SystemInfo { get; set; }
    }
}
