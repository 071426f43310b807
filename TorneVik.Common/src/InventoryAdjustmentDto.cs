/*
 * Lists quantity adjustments per commodity and, separately, the instance ids, keyed by commodity
 * key.
 */
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class InventoryAdjustmentDto
    {
        [ProtoMember(1)]
        public List<LineItemAdjustmentDto> Adjustments { get; set; }

        [ProtoMember(2)]
        public Dictionary<string, List<string>> CommodityInstanceIds { get; set; }
    }
}
