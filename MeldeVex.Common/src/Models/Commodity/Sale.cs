/*
 * Describes a timed sale for one variant. Store and LegacyStore match Sale.VariantId against
 * Commodity.VariantId to pick the sales shown on a store front.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Models.Commodity
{
    [ProtoContract]
    public class Sale
    {
        [ProtoMember(1)]
        public int VariantId { get; set; }

        [ProtoMember(2)]
        public DateTime StartTime { get; set; }

        [ProtoMember(3)]
        public int DurationSeconds { get; set; }
        [ProtoMember(4)]
        public string SaleMessage { get; set; }
    }
}
