/*
 * Request whose UserId field carries a list of the user ids to gift.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Social
{
    [ProtoContract]
	public class FriendGiftRequest : Request
    {
        [ProtoMember(1)]
        public List<int> UserId { get; set; }
    }
}
