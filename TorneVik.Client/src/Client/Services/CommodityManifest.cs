/*
 * Holds commodities by key in a protobuf-serializable dictionary and answers lookups by key or by
 * category.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    [ProtoContract]
    public class CommodityManifest<T> where T : CommodityDto
    {
        [ProtoMember(1)]
        public Dictionary<string, T> AllCommodities { get; set; }

        public CommodityManifest()
        {
        }

        public CommodityManifest(Dictionary<string, T> commodities)
        {
            AllCommodities = commodities;
        }

        public CommodityManifest(CommodityManifestResponse<T> response)
        {
            // Copies the response's entries into a new dictionary, unlike the constructor above,
            // which keeps the caller's dictionary.
            AllCommodities = new Dictionary<string, T>(response.AllCommodities);
        }

        public string GetCategoryKey(string commodityKey)
        {
            var commodity = GetCommodity(commodityKey);
            return commodity?.CategoryKey;
        }

        public T GetCommodity(string commodityKey)
        {
            // When AllCommodities is null or the key is absent, the default of T is returned, and
            // GetCategoryKey then yields null.
            T commodity = default(T);
            AllCommodities?.TryGetValue(commodityKey, out commodity);
            return commodity;
        }

        public int Count
        {
            get { return AllCommodities?.Count ?? 0; }
        }

        public IEnumerable<T> GetCommoditiesByCategory(string categoryKey)
        {
            return AllCommodities.Values.Where(c => c.CategoryKey == categoryKey);
        }
    }
}
