/*
 * A single prize box: its id, a PrizeBoxTypeId string, a date, a claimed flag and its contents. It
 * carries ProtobufGenericType markers for Response<> and Response<List<PrizeBoxDto>>.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common.PrizeBoxes
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    [ProtobufGenericType(typeof(Response<System.Collections.Generic.List<PrizeBoxDto>>))]
    public class PrizeBoxDto
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string PrizeBoxTypeId { get; set; }

        [ProtoMember(3)]
        public DateTime Date { get; set; }

        [ProtoMember(4)]
        public bool Claimed { get; set; }

        /// <summary>
        /// Contents is not initialized here and may be null when no items were set.
        /// </summary>
        [ProtoMember(5)]
        public List<PrizeBoxContentDto> Contents { get; set; }
    }
}
