/*
 * Response carrying a list of PrizeBoxTypeDto. The list is not initialized, so it can be null
 * rather than empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common.PrizeBoxes
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class PrizeBoxTypesResponse
    {
        [ProtoMember(1)]
        public List<PrizeBoxTypeDto> PrizeBoxTypes { get; set; }
    }
}
