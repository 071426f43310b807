/*
 * Second manifest shape: achievements as AchievementDto, which adds IsShowable, plus a Version
 * string alongside the list.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract, ProtobufGenericType(typeof(Response<>))]
    public class AchievementManifestResponseV2
    {
        [ProtoMember(1)]
        public List<AchievementDto> Achievements { get; set; }

        [ProtoMember(2)]
        public string Version { get; set; }
    }
}
