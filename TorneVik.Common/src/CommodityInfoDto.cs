/*
 * Describes one purchasable commodity for protobuf-net transfer: its identity, category,
 * denomination, price, sale and banner text, item type and recharge limits. Properties with a
 * ProtoMember tag are written under that number, so a tag must not change or be reused once
 * serialized data exists. Credits and Metadata carry no tag and are not serialized. Clone returns
 * a shallow copy whose Credits and Metadata point at the same collections as the source.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class CommodityInfoDto
    {
        /// <summary>
        /// Backing field for Credits; it stays null until the getter or setter touches it.
        /// </summary>
        private IList<ICommodityCredit> _credits;
        /// <summary>
        /// Never returns null: the first read with nothing assigned creates and stores an empty
        /// list, so callers can add to it directly. Assigning null returns it to that lazy state.
        /// </summary>
        public IList<ICommodityCredit> Credits { get { return _credits ?? (_credits = new List<ICommodityCredit>()); } set { _credits = value; } }
        /// <summary>
        /// Nullable, so an absent mapping stays distinct from a mapped value of 0.
        /// </summary>
        [ProtoMember(1)]
        public int? MappedValue { get; set; }
        [ProtoMember(2)]
        public string MappedType { get; set; }
        [ProtoMember(3)]
        public int PriceCategoryId { get; set; }
        [ProtoMember(4)]
        public int CommodityPriceId { get; set; }
        [ProtoMember(5)]
        public int CommodityId { get; set; }
        [ProtoMember(6)]
        public string CommodityKey { get; set; }
        [ProtoMember(7)]
        public string CategoryKey { get; set; }
        [ProtoMember(8)]
        public int CommodityCategoryId { get; set; }
        [ProtoMember(9)]
        public string CommodityCategoryName { get; set; }
        [ProtoMember(10)]
        public string Name { get; set; }
        [ProtoMember(11)]
        public int Quantity { get; set; }
        [ProtoMember(12)]
        public int SortOrder { get; set; }
        [ProtoMember(13)]
        public int DenominationCommodityId { get; set; }
        [ProtoMember(14)]
        public string DenominationCommodityName { get; set; }
        [ProtoMember(15)]
        public string DenominationCommodityKey { get; set; }
        [ProtoMember(16)]
        public string DenominationCommodityCategoryKey { get; set; }
        [ProtoMember(17)]
        public decimal Price { get; set; }
        [ProtoMember(18)]
        public string IAPSku { get; set; }
        [ProtoMember(19)]
        public int? ABVariantId { get; set; }
        [ProtoMember(20)]
        public int? BannerType { get; set; }
        [ProtoMember(21)]
        public string BannerText { get; set; }
        [ProtoMember(22)]
        public bool IsOnSale { get; set; }
        [ProtoMember(23)]
        public string Subtitle { get; set; }
        [ProtoMember(24)]
        public CommodityItemType ItemType { get; set; }
        //Used to denote items with caps or fixed recharge rates i.e. energy.
        [ProtoMember(26)]
        public int? Cap { get; set; }
        [ProtoMember(27)]
        public int? RechargeAmount { get; set; }
        [ProtoMember(28)]
        public TimeSpan? RechargeTime { get; set; }
        /// <summary>
        /// Has no ProtoMember tag, so this dictionary is not carried through serialization.
        /// </summary>
        public Dictionary<string, object> Metadata { get; set; }
        [ProtoMember(30)]
        public bool IsConsumable { get; set; }
        [ProtoMember(31)]
        public int? MaxPurchasesPerUser { get; set; }

        /// <summary>
        /// Copies every property by plain assignment. Reading Credits goes through its getter, so
        /// if the source had no list, the source gains a new empty one and the clone shares that
        /// same list. A credit added to either object then shows up in both, and Metadata is shared
        /// the same way.
        /// </summary>
        public CommodityInfoDto Clone()
        {
            return new CommodityInfoDto
                // ReSharper disable RedundantAssignment
                {
                    Credits = Credits,
                    MappedValue = MappedValue,
                    MappedType = MappedType,
                    PriceCategoryId = PriceCategoryId,
                    CommodityPriceId = CommodityPriceId,
                    CommodityId = CommodityId,
                    CommodityKey = CommodityKey,
                    CategoryKey = CategoryKey,
                    CommodityCategoryId = CommodityCategoryId,
                    CommodityCategoryName = CommodityCategoryName,
                    Name = Name,
                    Quantity = Quantity,
                    SortOrder = SortOrder,
                    DenominationCommodityId = DenominationCommodityId,
                    DenominationCommodityName = DenominationCommodityName,
                    DenominationCommodityKey = DenominationCommodityKey,
                    DenominationCommodityCategoryKey = DenominationCommodityCategoryKey,
                    Price = Price,
                    IAPSku = IAPSku,
                    ABVariantId = ABVariantId,
                    BannerType = BannerType,
                    BannerText = BannerText,
                    IsOnSale = IsOnSale,
                    Subtitle = Subtitle,
                    ItemType = ItemType,
                    Cap = Cap,
                    RechargeAmount = RechargeAmount,
                    RechargeTime = RechargeTime,
                    Metadata = Metadata,
                    IsConsumable = IsConsumable,
                    MaxPurchasesPerUser = MaxPurchasesPerUser
                };
            // ReSharper restore RedundantAssignment
        }
    }
}
