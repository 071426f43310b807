/*
 * Five picture URLs for a user, from Small to XXLarge, which UserDto also reads through its
 * obsolete accessors.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class UserPicture
    {
        [ProtoMember(1)]
        public string Small { get; set; }

        [ProtoMember(2)]
        public string Medium { get; set; }

        [ProtoMember(3)]
        public string Large { get; set; }

        [ProtoMember(4)]
        public string XLarge { get; set; }

        [ProtoMember(5)]
        public string XXLarge { get; set; }
    }
}
