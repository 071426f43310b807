/*
 * Protobuf request listing achievement ids; validation comes from the inherited Request.IsValid.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class AchievementCompleteRequest : Request
    {
        [ProtoMember(1)]
        public List<int> Ids { get; set; }
    }
}
