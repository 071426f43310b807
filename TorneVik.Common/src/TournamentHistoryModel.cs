/*
 * Pairs tournament metadata with a finished player's record, and TournamentHistoryResponse wraps a
 * list of these pairs. The response is marked with ProtobufGenericType for Response<>.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentHistoryModel
    {
        [ProtoMember(1)]
        public TournamentMetadataModel TournamentMetadata { get; set; }

        [ProtoMember(2)]
        public FinishedTournamentPlayerModel TournamentPlayer { get; set; }
    }

    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class TournamentHistoryResponse
    {
        /// <summary>
        /// Serializes as repeated tag 1.
        /// </summary>
        [ProtoMember(1)]
        public List<TournamentHistoryModel> TournamentHistory { get; set; }
    } 
}
