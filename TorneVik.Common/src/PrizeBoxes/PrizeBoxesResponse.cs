/*
 * Response carrying a list of PrizeBoxDto. The list is not initialized and may be null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common.PrizeBoxes
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class PrizeBoxesResponse
    {
       [ProtoMember(1)]
       public List<PrizeBoxDto> PrizeBoxes { get; set; }
    }
}
