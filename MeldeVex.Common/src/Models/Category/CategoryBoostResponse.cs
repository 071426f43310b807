/*
 * A response payload pairing a category boost count with a Show, registered for the generic
 * Response<> wrapper.
 */
using ProtoBuf;
using TorneVik.Common;
using MeldeVex.Common.Models.Shows;

namespace MeldeVex.Common.Models.Category
{
    [ProtoContract]
    [ProtobufGenericType(typeof (Response<>))]
    public class CategoryBoostResponse
    {
        [ProtoMember(1)]
        public int CategoryBoostCount { get; set; }
        [ProtoMember(2)]
        public Show Show { get; set; }
    }
}
