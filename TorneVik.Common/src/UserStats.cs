/*
 * Protobuf-net contract that holds a map of named long stats plus a last-updated time and a
 * version number, as tags 1 to 3.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class UserStats
    {
        [ProtoMember(1)]
        public Dictionary<string, long> Stats { get; set; }
        [ProtoMember(2)]
        public DateTime LastUpdated { get; set; }
        [ProtoMember(3)]
        public int Version { get; set; }
    }
}
