/*
 * Request carrying progress as an int-to-int map, checked by the inherited Request.IsValid.
 */
using System.Collections.Generic;
using ProtoBuf;
namespace TorneVik.Common
{
    [ProtoContract]
    public class AchievementUpdateRequest : Request
    {
        [ProtoMember(1)]
        public Dictionary<int, int> Progress { get; set; }
    }
}
