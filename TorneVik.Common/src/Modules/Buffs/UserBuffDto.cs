namespace TorneVik.Common.Modules.Buffs;

using System;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
[ProtobufGenericType(typeof(Response<>))]
[ProtobufGenericType(typeof(Response<List<UserBuffDto>>))]
public class UserBuffDto
{
    [ProtoMember(1)]
    public string Id { get; set; }

    [ProtoMember(2)]
    public string CommodityKey { get; set; } // The internal name of the item that gives someone this buff

    [ProtoMember(3)]
    public string Category { get; set; } // This is how we organize similar buffs together (Eg. Generic, ArcadeCurrency)

    [ProtoMember(4)]
    public string Type { get; set; } // Usually just the name of the buff

    [ProtoMember(5)]
    public LedgerEntryType LedgerEntryType { get; set; }

    [ProtoMember(6)]
    public DateTime? Expiry { get; set; }

    /// <summary>
    /// Permanent when no expiry is sent or when the expiry equals DateTime.MaxValue, so either form
    /// must be treated as never expiring.
    /// </summary>
    public bool IsPermanent => !this.Expiry.HasValue || this.Expiry.Value == DateTime.MaxValue;
}
