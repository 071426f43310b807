/*
 * A request carrying the text of one message to post to club chat.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.ClubChat
{
    [ProtoContract]
    public class AddMessageRequest : Request
    {
        [ProtoMember(1)]
        public string Message { get; set; }
    }
}
