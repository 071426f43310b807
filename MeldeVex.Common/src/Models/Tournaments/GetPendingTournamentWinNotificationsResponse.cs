/*
 * Protobuf payload listing pending tournament win results, each pairing a tournament header, the
 * player's standing and the prizes won.
 */
using System.Collections.Generic;
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class GetPendingTournamentWinNotificationsResponse
    {
        [ProtoMember(1)]
        public List<TournamentWinResult> TournamentResults { get; set; }
    }
}
