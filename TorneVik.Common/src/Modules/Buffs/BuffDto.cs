namespace TorneVik.Common.Modules.Buffs;

using System;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
[ProtobufGenericType(typeof(Response<>))]
public class BuffDto
{
    /// <summary>
    /// Proto field numbers are the wire identity: renumbering or reusing one breaks clients built
    /// against the old contract.
    /// </summary>
    [ProtoMember(1)]
    public string Id { get; set; }

    [ProtoMember(2)]
    public string CommodityKey { get; set; } // The internal name of the item that gives someone this buff

    [ProtoMember(3)]
    public string Category { get; set; } // This is how we organize similar buffs together (Eg. Generic, ArcadeCurrency)

    [ProtoMember(4)]
    public string Type { get; set; } // Usually just the name of the buff

    [ProtoMember(5)]
    public string Name { get; set; } // The display name

    [ProtoMember(6)]
    public string Description { get; set; }

    /// <summary>
    /// Permanence is derived from this field, so sending a zero duration gives a timed buff that
    /// lapses at once, not a permanent one.
    /// </summary>
    [ProtoMember(7)]
    public TimeSpan? Duration { get; set; } // If null, then is permanent

    [ProtoMember(8)]
    public string IconName { get; set; }

    [ProtoMember(9)]
    public Dictionary<string, string> MetaData { get; set; } // Whatever else you need to track in there

    /// <summary>
    /// Computed and not a ProtoMember, so it is never serialised; receivers recompute it from
    /// Duration.
    /// </summary>
    public bool IsPermanent => !this.Duration.HasValue;
}
