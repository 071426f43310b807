/*
 * Two string keys for a user's vanity frame commodity and avatar; the protobuf field numbers start
 * at 2.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.Profiles
{
    [ProtoContract]
    public partial class VanityItems
    {
        [ProtoMember(2)]
        public string VanityFrameCommodityKey { get; set; }

        [ProtoMember(3)]
        public string AvatarKey { get; set; }
    }
}
