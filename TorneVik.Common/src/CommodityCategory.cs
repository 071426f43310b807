/*
 * Describes a commodity category by id, name, key and system flag; CommodityCredit takes the
 * category's Key when it is built from one.
 */
using ProtoBuf;

namespace TorneVik.Common {
    [ProtoContract]
    public class CommodityCategory {
        [ProtoMember(1)]
        public virtual int Id { get; set; }

        [ProtoMember(2)]
        public virtual string Name { get; set; }

        [ProtoMember(3)]
        public virtual string Key { get; set; }

        [ProtoMember(4)]
        public virtual bool System { get; set; }
    }
}
