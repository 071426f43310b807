/*
 * Represents a quantity of one commodity granted to a user, filled from a Commodity and its
 * category through PopulateInformationFrom and then formatted for display. That method pulls an
 * IJsonSerializer from CommonServiceFactory, so the serializer must be registered before any
 * non-empty constructor runs.
 */
using System;
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common {
    [ProtoContract]
    public class CommodityCredit : ICommodityCredit {
        [ProtoMember(1)]
        public CommodityItemType ItemType { get; set; }

        /// <summary>
        /// Reads straight through to ItemType and has no setter or ProtoMember.
        /// </summary>
        [Obsolete("Use ItemType instead")]
        public CommodityItemType IncentiviaztionType { get { return ItemType; } }

        [ProtoMember(3)]
        public int Quantity { get; set; }

        [ProtoMember(4)]
        public int CommodityId { get; set; }

        [ProtoMember(5)]
        public int? MappedValue { get; set; }

        [ProtoMember(6)]
        public string MappedType { get; set; }

        [ProtoMember(7)]
        public string CommodityKey { get; set; }

        [ProtoMember(8)]
        public string CategoryKey { get; set; }

        [ProtoMember(9)]
        public int CommodityCategoryId { get; set; }

        [ProtoMember(10)]
        public string CommodityCategoryName { get; set; }

        [ProtoMember(11)]
        public string Name { get; set; }

        [ProtoMember(12)]
        public string PluralName { get; set; }

        /// <summary>
        /// Not a ProtoMember, so the parsed metadata is not part of the serialized credit.
        /// </summary>
        public Dictionary<string, object> Metadata { get; set; }

        [ProtoMember(14)]
        public bool IsConsumable { get; set; }

        /// <summary>
        /// Picks PluralName for any quantity other than one, as long as PluralName is non-empty.
        /// Quantity 3 with Name Gem and PluralName Gems gives "3 Gems", and Quantity 0 also uses
        /// the plural.
        /// </summary>
        public string FormatName() {
            var name = Name;
            if(Quantity != 1 && !string.IsNullOrEmpty(PluralName)) {
                name = PluralName;
            }

            return string.Format("{0} {1}", Quantity, name);
        }

        /// <summary>
        /// Uses CommodityKey rather than the display name, and adds the gifts wording only for
        /// Giftable items.
        /// </summary>
        public override string ToString() {
            switch (ItemType) {
                case CommodityItemType.Giftable:
                    return string.Format("{0} gifts of {1}", Quantity, CommodityKey);
                default:
                    return string.Format("{0} {1}", Quantity, CommodityKey);
            }

        }

        public CommodityCredit() { }

        /// <summary>
        /// A null category throws here when its Key is read.
        /// </summary>
        public CommodityCredit(Commodity commodity, CommodityCategory category) {
            PopulateInformationFrom(commodity, category.Key);
        }

        public CommodityCredit(Commodity commodity, string categoryKey) {
            PopulateInformationFrom(commodity, categoryKey);
        }

        public CommodityCredit(Commodity commodity, CommodityCategory category, int quantity) {
            PopulateInformationFrom(commodity, category.Key);
            Quantity = quantity;
        }

        /// <summary>
        /// Copies identity, mapping and names from the commodity and parses its Metadata string
        /// into a dictionary. Quantity, IsConsumable and CommodityCategoryName are left untouched.
        /// </summary>
        public void PopulateInformationFrom(Commodity commodity, string categoryKey) {
            var jsonSerializer = CommonServiceFactory.GetService<IJsonSerializer>();

            CommodityId = commodity.Id;
            MappedValue = commodity.MappedValue;
            MappedType = commodity.MappedType;
            CommodityKey = commodity.Key;
            CommodityCategoryId = commodity.CategoryId;
            Name = commodity.Name;
            PluralName = commodity.PluralName;
            Metadata = jsonSerializer.DeserializeMetadata(commodity.Metadata);
            CategoryKey = categoryKey;
        }
    }
}
