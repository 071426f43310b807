/*
 * Asks to open a gift box named by commodity key at a location, with an IncentivizedVideoWatch
 * flag. It inherits the base Request fields.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.GiftBox
{
    [ProtoContract]
    public class GiftBoxOpenRequest: Request
    {
        [ProtoMember(1)]
        public int LocationId { get; set; }

        [ProtoMember(2)]
        public string CommodityKey { get; set; }

        [ProtoMember(3)]
        public bool IncentivizedVideoWatch { get; set; }
    }
}
