/*
 * Request naming a vanity item and a commodity key to equip, sent as protobuf fields 1 and 2.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class EquipVanityItemRequest : Request
    {
        [ProtoMember(1)]
        public string VanityItem { get; set; }

        [ProtoMember(2)]
        public string CommodityKey { get; set; }
    }
}
