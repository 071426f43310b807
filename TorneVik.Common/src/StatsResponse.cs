/*
 * Protobuf-net contract for one user's stats. Behaviors and string-valued stats travel as tags 1
 * and 2, while the object-valued Stats dictionary has no tag and is not serialized.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class StatsResponse
    {
        [ProtoMember(1)]
        public List<UserBehaviorDto> Behaviors { get; set; }
        [ProtoMember(2)]
        public Dictionary<string, string> StatsStrings { get; set; } 
        public Dictionary<string, object> Stats { get; set; }

        public StatsResponse()
        {
            Behaviors = new List<UserBehaviorDto>();
            Stats = new Dictionary<string, object>();
        }
    }
}
