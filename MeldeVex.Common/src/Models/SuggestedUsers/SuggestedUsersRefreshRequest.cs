/*
 * Request whose only field, DummyVal, is an int.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.SuggestedUsers
{
    [ProtoContract]
    public class SuggestedUsersRefreshRequest :Request
    {
        [ProtoMember(1)]
        public int DummyVal { get; set; }
    }
}
