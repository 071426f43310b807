/*
 * Protobuf-net request contracts for featured games, purchases, payment charges, commodity balance
 * history, storefront variables and referral codes, plus the purchase response shapes. Every class
 * named as a request derives from Request. Several of them stack ProtobufGenericType attributes
 * that name generic and element types, such as Response<V3PurchaseCreateResponse>. The numbered
 * purchase requests are separate contracts, not subclasses of each other, so a field added to one
 * version does not appear in the others.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace TorneVik.Common
{
    #region Feature Update Requests
    /// <summary>
    /// Declares no members; anything it carries comes from the Request base.
    /// </summary>
    [ProtoContract]
    public class FeaturedGameRequest : Request
    {
    }
    #endregion Feature Update Requests

    #region OfferwallTransaction Requests
    #endregion
    /// <summary>
    /// User Commodity Requests
    /// </summary>
    #region User Commodity Routing Requests

    [ProtoContract]
    public class PurchaseRequestResponse : Response<InventoryInfo>
    {
    }

    /// <summary>
    /// A success carries Inventory and Gifts as InventoryInfo lists, in the opposite tag order to
    /// V3PurchaseCreateResponse, where Gifts is tag 1.
    /// </summary>
    [ProtoContract]
    public class PurchaseResponseSuccess
    {
        [ProtoMember(1)]
        public List<InventoryInfo> Inventory { get; set; }

        [ProtoMember(2)]
        public List<InventoryInfo> Gifts { get; set; }
    }

    /// <summary>
    /// A failure carries only an APIResponse, with its Success flag, Message and Payload.
    /// </summary>
    [ProtoContract]
    public class PurchaseResponseFailed
    {
        [ProtoMember(1)]
        public APIResponse Error { get; set; }
    }


    /// <summary>
    /// Uses CommodityInfoDto for both Inventory and BalanceChanges, where PurchaseResponseSuccess
    /// uses InventoryInfo, so the two purchase paths return different item shapes.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class PurchaseReplacementResponse
    {
        [ProtoMember(1)]
        public GiftBoxDto PlayerGiftBox { get; set; }

        [ProtoMember(2)]
        public List<CommodityInfoDto> Inventory { get; set; }

        [ProtoMember(3)]
        public List<CommodityInfoDto> BalanceChanges { get; set; }

    }

    [ProtoContract]
    [ProtobufGenericType(typeof(PurchaseReplacementResponse))]
    [ProtobufGenericType(typeof(GiftBoxDto))]
    [ProtobufGenericType(typeof(CommodityInfoDto))]
    public class PurchaseReplacementRequest : Request
    {
        /// <summary>
        /// The listing is named only by an int id; everything else comes from the Request base.
        /// </summary>
        [ProtoMember(1)]
        public int ListingId { get; set; }
    }

    [ProtoContract]
    [ProtobufGenericType(typeof(Response<IEnumerable<CommodityBalanceHistoryResponse>>))]
    [ProtobufGenericType(typeof(IEnumerable<CommodityBalanceHistoryResponse>))]
    public class CommodityBalanceHistoryLogRequest : Request
    {
        [ProtoMember(1)]
        public int CommodityId { get; set; }

        [ProtoMember(2)]
        public ReferenceType ReferenceType { get; set; }

        [ProtoMember(3)]
        public long ReferenceId { get; set; }

        /// <summary>
        /// Limit is an int that reads as 0 when it is not sent.
        /// </summary>
        [ProtoMember(4)]
        public int Limit { get; set; }

        [ProtoMember(5)]
        public long UserId { get; set; }

        /// <summary>
        /// Excluded reference types are plain strings, not nested ReferenceType messages like the
        /// one at tag 2.
        /// </summary>
        [ProtoMember(6)]
        public List<string> ExcludedReferenceTypes { get; set; }
    }

    /// <summary>
    /// Drops UserId and replaces the numeric CommodityId with a CommodityKey. Tags 2 to 4 keep
    /// their meaning, but tag 1 changes from int to string, and tag 5 becomes
    /// ExcludedReferenceTypes, where the older request has UserId.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<List<CommodityBalanceHistoryResponseV4>>))]
    [ProtobufGenericType(typeof(List<CommodityBalanceHistoryResponseV4>))]
    public class CommodityBalanceHistoryLogRequestV4 : Request
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }

        [ProtoMember(2)]
        public ReferenceType ReferenceType { get; set; }

        [ProtoMember(3)]
        public long ReferenceId { get; set; }

        [ProtoMember(4)]
        public int Limit { get; set; }

        [ProtoMember(5)]
        public List<string> ExcludedReferenceTypes { get; set; }
    }

    [ProtoContract]
    [ProtobufGenericType(typeof(Response<V3PurchaseCreateResponse>))]
    [ProtobufGenericType(typeof(IList<InventoryInfo>))]
    [ProtobufGenericType(typeof(List<CommodityInfoDto>))]
    [ProtobufGenericType(typeof(CommodityInfoDto))]
    [ProtobufGenericType(typeof(InventoryInfo))]
    public class PurchaseCreateRequestV2 : Request
    {
        [ProtoMember(1)]
        public string AppUserId { get; set; }

        [ProtoMember(2)]
        public int ProductId { get; set; }

        /// <summary>
        /// V2 names the commodity with a string at tag 3, while V3 puts an int
        /// ProductCommodityTypeId at the same tag, so a payload of one version must not be decoded
        /// as the other.
        /// </summary>
        [ProtoMember(3)]
        public string ProductCommodityName { get; set; }

        [ProtoMember(4)]
        public int ProductCommodityAmount { get; set; }

        [ProtoMember(5)]
        public decimal ProductDisplayCost { get; set; }

        [ProtoMember(6)]
        public decimal ProductCost { get; set; }

        [ProtoMember(7)]
        public string ProductCostCurrency { get; set; }

        [ProtoMember(8)]
        public int ProductPaymentMethodId { get; set; }

        [ProtoMember(9)]
        public string ProductPaymentMethodReference { get; set; }
    }

    [ProtoContract]
    [ProtobufGenericType(typeof(Response<V3PurchaseCreateResponse>))]
    [ProtobufGenericType(typeof(V3PurchaseCreateResponse))]
    [ProtobufGenericType(typeof(IList<InventoryInfo>))]
    [ProtobufGenericType(typeof(List<CommodityInfoDto>))]
    [ProtobufGenericType(typeof(CommodityInfoDto))]
    [ProtobufGenericType(typeof(InventoryInfo))]
    public class PurchaseCreateRequestV3 : Request
    {
        [ProtoMember(1)]
        public string AppUserId { get; set; }

        [ProtoMember(2)]
        public int ProductId { get; set; }

        /// <summary>
        /// The name of the commodity that will be stored
        /// 0 - Cash
        /// 1 - Gold
        /// 2 - Energy
        /// 3 - Store Credit
        /// 4 - Bots
        /// 5 - Sit and Go Ticket
        /// </summary>
        [ProtoMember(3)]
        public int ProductCommodityTypeId { get; set; }

        /// <summary>
        /// The amount of the commodity to be stored
        /// </summary>
        [ProtoMember(4)]
        public int ProductCommodityAmount { get; set; }

        /// <summary>
        /// The amount displayed on the app
        /// </summary>
        [ProtoMember(5)]
        public decimal ProductDisplayCost { get; set; }

        /// <summary>
        /// The actual cost of the product
        /// </summary>
        [ProtoMember(6)]
        public decimal ProductCost { get; set; }

        /// <summary>
        /// The currency of the actual cost of the product
        /// </summary>
        [ProtoMember(7)]
        public string ProductCostCurrency { get; set; }

        /// <summary>
        /// The payment method Id
        /// </summary>
        [ProtoMember(8)]
        public int ProductPaymentMethodId { get; set; }

        /// <summary>
        /// The reference needed for the payment method (example: receipt)
        /// </summary>
        [ProtoMember(9)]
        public string ProductPaymentMethodReference { get; set; }
    }

    /// <summary>
    /// CostAmount and ProductId are nullable, so a charge can leave them out and the receiver sees
    /// null, not 0. Reference and Receipt are separate strings.
    /// </summary>
    [ProtoContract]
    public class PaymentChargeRequest : Request
    {
        [ProtoMember(1)]
        public int PaymentMethodId { get; set; }

        [ProtoMember(2)]
        public string Reference { get; set; }

        [ProtoMember(3)]
        public string Receipt { get; set; }

        [ProtoMember(4)]
        public decimal? CostAmount { get; set; }

        [ProtoMember(5)]
        public string CostCommodityKey { get; set; }

        [ProtoMember(6)]
        public int? ProductId { get; set; }
    }

    /// <summary>
    /// Keeps only user, product, amount and display cost, with no payment method or receipt fields.
    /// Its tags 3 and 4 hold ProductCommodityAmount and ProductDisplayCost, which sit at tags 4 and
    /// 5 in V2 and V3.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<V3PurchaseCreateResponse>))]
    [ProtobufGenericType(typeof(V3PurchaseCreateResponse))]
    [ProtobufGenericType(typeof(IList<InventoryInfo>))]
    [ProtobufGenericType(typeof(List<CommodityInfoDto>))]
    [ProtobufGenericType(typeof(CommodityInfoDto))]
    [ProtobufGenericType(typeof(InventoryInfo))]
    public class PurchaseCreateRequestV4 : Request
    {
        [ProtoMember(1)]
        public string AppUserId { get; set; }

        [ProtoMember(2)]
        public int ProductId { get; set; }

        [ProtoMember(3)]
        public int ProductCommodityAmount { get; set; }

        [ProtoMember(4)]
        public decimal ProductDisplayCost { get; set; }
    }
    #endregion

    #region A/B Tests
    [ProtoContract]
    public class StorefrontVariablesRequest : Request
    {
        /// <summary>
        /// Values travel as a string-to-string map, so the sender must write any numeric or boolean
        /// variable as text.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<String, String> StorefrontVariableValues { get; set; }
    }

    #endregion

    #region Referral Requests

    /// <summary>
    /// The redeem, search and attribute requests each carry a single ReferralCode string at tag 1
    /// and differ only in their type.
    /// </summary>
    [ProtoContract]
    public class RedeemReferralCodeRequest : Request
    {
        [ProtoMember(1)]
        public string ReferralCode { get; set; }
    }

    [ProtoContract]
    public class SearchReferralCodeRequest : Request
    {
        [ProtoMember(1)]
        public string ReferralCode { get; set; }
    }

    [ProtoContract]
    public class AttributeReferralCodeRequest : Request
    {
        [ProtoMember(1)]
        public string ReferralCode { get; set; }
    }

    /// <summary>
    /// Declares no members; anything it carries comes from the Request base.
    /// </summary>
    [ProtoContract]
    public class GetReferralCodesRequest : Request
    {
    }

    #endregion Referral Requests
}
