/*
 * Counts how many times the user has bought each store listing, keyed by string.
 */
using System.Collections.Generic;

using TorneVik.Common;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class PurchaseCountsDto
    {
        [ProtoMember(1)]
        public Dictionary<string, int> UserStoreListingPurchaseCounts { get; set; }
    }
}
