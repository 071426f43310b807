/*
 * Show end response for transport, with nothing added to its base.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Shows
{
    [ProtoContract]
    [ProtobufGenericType(typeof (Response<>))]
    public class ShowEndResponse : ShowEndResponseBase
    {
    }
}
