/*
 * Carries a push token and a Facebook access token as a Request.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class OpenRequest : Request
    {
        [ProtoMember(1)]
        public string PushToken { get; set; }

        [ProtoMember(2)]
        public string FacebookAccessToken { get; set; }
    }
}
