/*
 * Lists what a redeemed prize plan granted: the commodity line items and the buffs, together with
 * the plan, its type, the recipe and the redemption time. It also registers the list response
 * type.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Enums;
using TorneVik.Common;
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Common.Models.Crafting
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))] // Needed for SOAP clients to be able to serialize the generic type
    [ProtobufGenericType(typeof(Response<List<PrizePlanPrizesDto>>))]
    public class PrizePlanPrizesDto
    {
        [ProtoMember(1)]
        public string PrizePlanId { get; set; }
        [ProtoMember(2)]
        public PrizePlanType PrizePlanType { get; set; }
        [ProtoMember(3)]
        public string RecipeId { get; set; }
        [ProtoMember(4)]
        public DateTime? RedeemedDate { get; set; }
        [ProtoMember(5)]
        public IEnumerable<LineItemAdjustmentDto> Commodities { get; set; }
        [ProtoMember(6)]
        public IEnumerable<UserBuffDto> Buffs { get; set; }
    }
}
