/*
 * Defines a kind of prize box: its id, singular and plural names, a description, closed and opened
 * image strings, and the Loot list of PrizeBoxLootDto entries it can drop.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common.PrizeBoxes
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    [ProtobufGenericType(typeof(Response<List<PrizeBoxDto>>))]
    public class PrizeBoxTypeDto
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        /// <summary>
        /// Loot is not initialized, so it may be null rather than an empty list.
        /// </summary>
        [ProtoMember(3)]
        public List<PrizeBoxLootDto> Loot { get; set; }

        [ProtoMember(4)]
        public string ClosedImage { get; set; }

        [ProtoMember(5)]
        public string OpenedImage { get; set; }

        [ProtoMember(6)]
        public string PluralName { get; set; }

        [ProtoMember(7)]
        public string Description { get; set; }
    }
}
