/*
 * Protobuf request carrying a Google Play Games auth code.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class GooglePlayGamesRequest : Request
    {
        [ProtoMember(1)]
        public string AuthCode { get; set; }
    }
}
