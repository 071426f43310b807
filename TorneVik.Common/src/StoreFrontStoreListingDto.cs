/*
 * Names an entry in a storefront and holds the store listing it shows.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class StoreFrontStoreListingDto
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public StoreListingSkuDto StoreListing { get; set; }
    }
}
