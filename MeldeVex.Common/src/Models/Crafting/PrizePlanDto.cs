/*
 * A protobuf DTO for a prize plan, holding its type, a permanence flag, its recipe, an optional
 * unlock date and whether it is owned. It also registers Response<List<PrizePlanDto>> as a generic
 * type.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Crafting
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))] // Needed for SOAP clients to be able to serialize the generic type
    [ProtobufGenericType(typeof(Response<List<PrizePlanDto>>))]
    public class PrizePlanDto
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public PrizePlanType Type { get; set; }

        [ProtoMember(3)]
        public bool Permanent { get; set; }

        [ProtoMember(4)]
        public RecipeDto Recipe { get; set; }

        [ProtoMember(5)]
        public DateTime? UnlockedDate { get; set; }

        [ProtoMember(6)]
        public bool IsOwned { get; set; }
    }
}
