/*
 * Response to opening gifts: the line-item adjustments that resulted, and the gift records that
 * were opened.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Social
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class OpenGiftsResponse : Response
    {
        [ProtoMember(1)]
        public List<LineItemAdjustmentDto> Adjustments { get; set; }
        [ProtoMember(2)]
        public List<SocialGiftDto> OpenedGifts { get; set; }
    }
}
