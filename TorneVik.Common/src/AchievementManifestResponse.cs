/*
 * Response payload listing full Achievement definitions, with no progress or version attached.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract, ProtobufGenericType(typeof(Response<>))]
    public class AchievementManifestResponse
    {
        [ProtoMember(1)]
        public List<Achievement> Achievements { get; set; }
    }
}
