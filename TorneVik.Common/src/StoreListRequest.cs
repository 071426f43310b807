/*
 * A plain class without protobuf attributes, holding two string lists for storefront mapping
 * overrides and targeted scheduled storefronts.
 */
using System.Collections.Generic;
using TorneVik.Common;

namespace TorneVik.Common
{
    public class StoreListRequest
    {
        public List<string> StoreFrontMappingOverrides { get; set; }
        public List<string> TargetedScheduledStoreFronts { get; set; }
    }
}
