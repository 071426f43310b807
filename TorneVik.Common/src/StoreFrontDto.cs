/*
 * Describes one storefront: its name, its list of listings, and string display details keyed by
 * string.
 */
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class StoreFrontDto
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public List<StoreFrontStoreListingDto> Listings { get; set; }

        [ProtoMember(3)]
        public Dictionary<string, string> DisplayDetails { get; set; }
    }
}
