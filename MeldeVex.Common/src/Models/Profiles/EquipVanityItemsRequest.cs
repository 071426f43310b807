/*
 * Request that carries a vanity frame and an avatar key, as protobuf fields 1 and 2.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Profiles
{
    [ProtoContract]
    public class EquipVanityItemsRequest : Request
    {
        [ProtoMember(1)]
        public string VanityFrame { get; set; }

        [ProtoMember(2)]
        public string AvatarKey { get; set; }
    }
}
