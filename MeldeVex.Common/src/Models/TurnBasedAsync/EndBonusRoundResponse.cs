/*
 * Protobuf response for ending a bonus round; it adds no members to what PrizeResponse carries.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<EndBonusRoundResponse>))]
    public class EndBonusRoundResponse : PrizeResponse
    {
    }
}
