/*
 * Protobuf state for serving suggested users: the list being shown, the list queued after it, the
 * position in the current list, and an optional next refresh time.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace MeldeVex.Common.Models.SuggestedUsers
{
    [ProtoContract]
    public class SuggestedUsersQueueModel
    {
        [ProtoMember(1)]
        public List<SuggestedUser> CurrentList { get; set; }

        [ProtoMember(2)]
        public List<SuggestedUser> NextList { get; set; }

        [ProtoMember(3)]
        public int CurrentListPosition { get; set; }

        [ProtoMember(4)]
        public DateTime? NextRefresh { get; set; }
    }
}
