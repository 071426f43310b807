/*
 * Inventory entry that extends the base commodity info with a held quantity and optional
 * recharge-start and modified timestamps, serialized by protobuf-net.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class InventoryInfo : BasicCommodityInfo
    {
        public InventoryInfo(int commodityId, string name, int quantity)
            : base(commodityId, name)
        {
            Quantity = quantity;
        }

        /// <summary>
        /// Lets instances be created without arguments, as a serializer does.
        /// </summary>
        public InventoryInfo()
        {

        }

        [ProtoMember(1)]
        public int Quantity { get; set; }

        [ProtoMember(2)]
        public DateTime? RechargeStartTime { get; set; }

        [ProtoMember(3)]
        public DateTime? ModifiedDate { get; set; }
    }
}
