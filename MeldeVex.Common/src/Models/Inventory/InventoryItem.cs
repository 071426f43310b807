/*
 * Abstract base for the legacy inventory entries, shared by every subclass through protobuf. It
 * holds commodity id, key, name, quantity, item type and a string metadata map. Subclasses read
 * their extra attributes from Metadata through GetMetadataItem.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Commodity;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Inventory
{
    [Obsolete("use the new UserInventoryService, remove after 3.16")]
    [ProtoContract]
    public abstract partial class InventoryItem : ICommodityBase, ICloneable
    {
        [ProtoMember(1)]
        public int CommodityId { get; set; }

        [ProtoMember(2)]
        public int Quantity { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public int? MappedValue { get; set; }

        [ProtoMember(5)]
        public CommodityItemType ItemType { get; set; }
        
        [ProtoMember(6)]
        public Dictionary<string, string> Metadata { get; set; }

        [ProtoMember(7)]
        public string CommodityKey { get; set; }

        public virtual string GetIconName()
        {
            return GetMetadataItem("Icon");
        }

        public virtual bool IsOwned
        {
            get
            {
                // Any positive quantity counts as owned; zero or a negative quantity does not.
                return Quantity > 0;
            }
        }

        /// <summary>
        /// Returns null for an absent key, so callers cannot tell a missing entry from one whose
        /// value is null.
        /// </summary>
        protected string GetMetadataItem(string key)
        {
            return Metadata.ContainsKey(key) ? Metadata[key] : null;
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the same Metadata dictionary; editing
        /// its entries affects both objects.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
