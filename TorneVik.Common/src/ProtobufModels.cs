/*
 * Protobuf-net message contracts for achievements, currency bonuses, commodity balance history,
 * purchases, referrals, profile cosmetics, the event lobby, community events and the reward inbox.
 * Most types are property bags whose ProtoMember numbers are their wire tags. Within one contract
 * each tag must stay unique and keep its meaning: a property can be renamed safely, but
 * renumbering it breaks decoding against older peers. Request types derive from Request. The only
 * behaviour here is the lazy metadata parsing in MarqueeModel and EventModel, the
 * TimeLimitedSaleModel copy constructor and the ClientPlatformId bridge on GetEventsRequest.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace TorneVik.Common
{
    /// <summary>
    /// One RequestedBadgeState applies to the whole AchievementKeys list, so keys that need
    /// different target states must go in separate requests.
    /// </summary>
    [ProtoContract]
    public class AchievementBadgeRequest : Request
    {
        [ProtoMember(1)]
        public List<string> AchievementKeys { get; set; }

        [ProtoMember(2)]
        public AchievementBadgeState RequestedBadgeState { get; set; }
    }

    [ProtoContract]
    public class AchievementsEarnedRequest : Request
    {
        /// <summary>
        /// A bool left unset decodes as false, so omitting EarnedOnly has the same effect as
        /// sending false.
        /// </summary>
        [ProtoMember(1)]
        public bool EarnedOnly { get; set; }
    }

    /// <summary>
    /// Declares no members of its own; anything it carries comes from the Request base.
    /// </summary>
    [ProtoContract]
    public class AchievementsRespondedRequest : Request
    {
    }

    [ProtoContract]
    public class AchievementSetAchievementsRequest : Request
    {
        [ProtoMember(1)]
        public string AchievementSetKey { get; set; }
    }

    [ProtoContract]
    public class AchievementSetProgressRequest : Request
    {
        [ProtoMember(1)]
        public List<string> AchievementSetKeys { get; set; }
    }

    /// <summary>
    /// Same shape as AchievementBadgeRequest, but the single badge state applies to achievement set
    /// keys instead of individual achievement keys.
    /// </summary>
    [ProtoContract]
    public class AchievementSetBadgeRequest : Request
    {
        [ProtoMember(1)]
        public List<string> AchievementSetKeys { get; set; }

        [ProtoMember(2)]
        public AchievementBadgeState RequestedBadgeState { get; set; }
    }

    [ProtoContract]
    public class EarnAchievementRequest : Request
    {
        [ProtoMember(1)]
        public string AchievementKey { get; set; }
    }

    [ProtoContract]
    public class ReportAchievementInstancesRequest : Request
    {
        /// <summary>
        /// Protobuf writes an empty repeated field as nothing, so a null list and an empty list
        /// look the same on the wire.
        /// </summary>
        [ProtoMember(1)]
        public List<AchievementInstanceDto> AchievementInstances { get; set; }
    }

    /// <summary>
    /// Acknowledges by numeric id, whereas EarnAchievementRequest and AwardAchievementRequest name
    /// an achievement by its string key.
    /// </summary>
    [ProtoContract]
    public class AcknowledgeSingularAchievementRequest : Request
    {
        [ProtoMember(1)]
        public int AchievementId { get; set; }
    }

    [ProtoContract]
    public class AcknowledgeMultipleAchievementRequest : Request
    {
        [ProtoMember(1)]
        public int AchievementSetId { get; set; }
    }

    /// <summary>
    /// A generic outcome: a success flag, a message and a free-form payload keyed by string.
    /// PurchaseResponseFailed wraps one of these as its Error.
    /// </summary>
    [ProtoContract]
    public class APIResponse
    {
        [ProtoMember(1)]
        public Boolean Success { get; set; }

        [ProtoMember(2)]
        public String Message { get; set; }

        [ProtoMember(3)]
        public Dictionary<string, object> Payload { get; set; }
    }

    /// <summary>
    /// Declares no members, so an encoded instance carries no fields.
    /// </summary>
    [ProtoContract]
    public class AsyncResponseDto
    {
    }

    [ProtoContract]
    public class AttributionUrlRequest
    {
        [ProtoMember(1)]
        public string Url { get; set; }
    }

    [ProtoContract]
    public class AwardAchievementRequest : Request
    {
        [ProtoMember(1)]
        public string AchievementKey { get; set; }

        [ProtoMember(2)]
        public int AwardCount { get; set; }

        /// <summary>
        /// UserId is nullable, so an omitted value stays null instead of turning into 0, which
        /// would be a real int.
        /// </summary>
        [ProtoMember(3)]
        public int? UserId { get; set; }
    }

    [ProtoContract]
    public class AwardOfferwallCurrencyRequest : Request
    {
        /// <summary>
        /// Multiplier is a decimal, not a double, so fractional values such as 1.5 keep their exact
        /// decimal form.
        /// </summary>
        [ProtoMember(1)]
        public decimal Multiplier { get; set; }

        [ProtoMember(2)]
        public string OfferMessage { get; set; }

        [ProtoMember(3)]
        public List<string> TrackerNames { get; set; }
    }

    /// <summary>
    /// Every member is nullable or a reference type, so each one can be left out independently.
    /// Unlike the requests around it, this type does not derive from Request.
    /// </summary>
    [ProtoContract]
    public class BlockGrantCurrencyRequest
    {
        [ProtoMember(1)]
        public BlockType? BlockType { get; set; }

        [ProtoMember(2)]
        public CommodityGrantAmountCurve? Amount { get; set; }

        [ProtoMember(3)]
        public int? RoundNumber { get; set; }

        [ProtoMember(4)]
        public string GameRule { get; set; }
    }

    /// <summary>
    /// Same shape as BonusCurrencyResponseV4, except the strings are named Commodity, Category and
    /// Issuer instead of the key names. A null Amount means no amount was sent, which differs from
    /// 0.
    /// </summary>
    [ProtoContract]
    public class BonusCurrencyResponse
    {
        [ProtoMember(1)]
        public string Commodity { get; set; }

        [ProtoMember(2)]
        public string Category { get; set; }

        [ProtoMember(3)]
        public string Issuer { get; set; }

        [ProtoMember(4)]
        public int? Amount { get; set; }
    }

    /// <summary>
    /// Provider, transaction, conversion value and payout arrive as separate fields. Payout is a
    /// decimal and PayoutCurrency a free string, and this type does not check them against each
    /// other.
    /// </summary>
    [ProtoContract]
    public class BonusConversionODGRequest : Request
    {
        [ProtoMember(1)]
        public int ProviderId { get; set; }

        [ProtoMember(2)]
        public string TransactionId { get; set; }

        [ProtoMember(3)]
        public decimal ConversionValue { get; set; }

        [ProtoMember(4)]
        public int CategoryUniqueId { get; set; }

        [ProtoMember(5)]
        public string EventType { get; set; }

        [ProtoMember(6)]
        public string OfferInfo { get; set; }

        [ProtoMember(7)]
        public decimal Payout { get; set; }

        [ProtoMember(8)]
        public string PayoutCurrency { get; set; }
    }

    [ProtoContract]
    public class BonusConversionODGResponse
    {
        [ProtoMember(1)]
        public string Message { get; set; }
    }

    [ProtoContract]
    public class BonusCurrencyResponseV4
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }

        [ProtoMember(2)]
        public string CategoryKey { get; set; }

        [ProtoMember(3)]
        public string IssuerKey { get; set; }

        [ProtoMember(4)]
        public int? Amount { get; set; }
    }

    /// <summary>
    /// VcHistoryId is an int here but a long in BonusOfferRequestV4, and FromReferenceType is an
    /// enum here but a string there. Because of those type differences, a payload of one version
    /// must not be decoded as the other.
    /// </summary>
    [ProtoContract]
    public class BonusOfferRequest : Request
    {
        [ProtoMember(1)]
        public int VcHistoryId { get; set; }

        [ProtoMember(2)]
        public long ToSeedUserId { get; set; }

        [ProtoMember(3)]
        public BonusReferenceType FromReferenceType { get; set; }

        [ProtoMember(4)]
        public long FromReferenceId { get; set; }

        /// <summary>
        /// Obsolete without the error flag, so code that uses Amount still compiles, with a
        /// warning. Tag 5 stays taken by this field and must not be given to a new member while
        /// older senders may still write it.
        /// </summary>
        [ProtoMember(5)]
        [Obsolete]
        public long Amount { get; set; }

        [ProtoMember(6)]
        public int CommodityId { get; set; }
    }

    [ProtoContract]
    public class BonusOfferRequestV4 : Request
    {
        [ProtoMember(1)]
        public long VcHistoryId { get; set; }

        [ProtoMember(2)]
        public long ToSeedUserId { get; set; }

        [ProtoMember(3)]
        public string FromReferenceType { get; set; }

        [ProtoMember(4)]
        public long FromReferenceId { get; set; }

        /// <summary>
        /// V4 names the commodity by string key, where the older request uses the numeric
        /// CommodityId at tag 6.
        /// </summary>
        [ProtoMember(5)]
        public string CommodityKey { get; set; }
    }

    [ProtoContract]
    public class CommodityBalanceHistoryResponse
    {
        /// <summary>
        /// ReferenceType is the class from ReferenceType.cs, so it travels as a nested message
        /// holding InternalValue, TitanGameType and LegacyValue, not as a plain number.
        /// </summary>
        [ProtoMember(1)]
        public ReferenceType ReferenceType { get; set; }

        [ProtoMember(2)]
        public long ReferenceId { get; set; }

        [ProtoMember(3)]
        public string ReferenceName { get; set; }

        [ProtoMember(4)]
        public string ReferenceImageUrl { get; set; }

        [ProtoMember(5)]
        public int? OfferId { get; set; }

        [ProtoMember(6)]
        public int CommodityId { get; set; }

        [ProtoMember(7)]
        public string CommodityName { get; set; }

        [ProtoMember(8)]
        public string CommodityType { get; set; }

        /// <summary>
        /// BalanceChange is a string, so a reader must parse it before doing any arithmetic.
        /// </summary>
        [ProtoMember(9)]
        public string BalanceChange { get; set; }

        [ProtoMember(10)]
        public string OrderType { get; set; }

        [ProtoMember(11)]
        public DateTime TransactionDt { get; set; }
    }

    /// <summary>
    /// The V4 history row uses a commodity key instead of an id and adds Count,
    /// BalanceChangeString, HistoryDescription and Icon. Its tags do not line up with the older
    /// row: tag 5 is CommodityKey here but OfferId there, and tag 11 is HistoryDescription here but
    /// TransactionDt there.
    /// </summary>
    [ProtoContract]
    public class CommodityBalanceHistoryResponseV4
    {
        [ProtoMember(1)]
        public ReferenceType ReferenceType { get; set; }

        [ProtoMember(2)]
        public long ReferenceId { get; set; }

        [ProtoMember(3)]
        public string ReferenceName { get; set; }

        [ProtoMember(4)]
        public string ReferenceImageUrl { get; set; }

        [ProtoMember(5)]
        public string CommodityKey { get; set; }

        [ProtoMember(6)]
        public string CommodityName { get; set; }

        [ProtoMember(7)]
        public string CommodityType { get; set; }

        [ProtoMember(8)]
        public int Count { get; set; }

        [ProtoMember(9)]
        public string BalanceChange { get; set; }

        [ProtoMember(10)]
        public string BalanceChangeString { get; set; }

        [ProtoMember(11)]
        public string HistoryDescription { get; set; }

        [ProtoMember(12)]
        public string Icon { get; set; }

        [ProtoMember(13)]
        public string OrderType { get; set; }

        [ProtoMember(14)]
        public DateTime TransactionDate { get; set; }
    }

    /// <summary>
    /// Gifts and Inventory use InventoryInfo, while Purchases and PurchasedItems use
    /// CommodityInfoDto, so the two pairs of lists carry different item shapes.
    /// </summary>
    [ProtoContract]
    public class V3PurchaseCreateResponse
    {
        [ProtoMember(1)]
        public IList<InventoryInfo> Gifts { get; set; }

        [ProtoMember(2)]
        public IList<InventoryInfo> Inventory { get; set; }

        [ProtoMember(4)]
        public List<CommodityInfoDto> Purchases { get; set; }

        [ProtoMember(5)]
        public List<CommodityInfoDto> PurchasedItems { get; set; }
    }

    #region Feature Update Models
    /// <summary>
    /// Wraps a single FeatureGameDto, not a list.
    /// </summary>
    [ProtoContract]
    public class FeaturedGameResponse
    {
        [ProtoMember(1)]
        public FeatureGameDto FeaturedGame { get; set; }




    }
    #endregion Feature Update Models

    #region OfferwallTransaction Models
    [ProtoContract]
    public class OfferwallTransactionResponse
    {

        /// <summary>
        /// Amount and Status arrive as strings, so any numeric comparison or status check has to
        /// parse them first.
        /// </summary>
        [ProtoMember(1)]
        public DateTime TransactionDate { get; set; }

        [ProtoMember(2)]
        public string Offer { get; set; }

        [ProtoMember(3)]
        public string Amount { get; set; }

        [ProtoMember(4)]
        public string PaymentId { get; set; }

        [ProtoMember(5)]
        public string Status { get; set; }

        [ProtoMember(6)]
        public string IconUrl { get; set; }

    }

    /// <summary>
    /// Declares no members; anything it carries comes from the Request base.
    /// </summary>
    [ProtoContract]
    public class OfferwallTransactionRequest : Request
    {
    }
    #endregion OfferwallTransaction Models

    #region A/B Testing Models

    [ProtoContract]
    public class TimeLimitedSaleModel
    {
        /// <summary>
        /// The parameterless constructor lets a deserializer create an empty instance before
        /// filling in its members.
        /// </summary>
        public TimeLimitedSaleModel() { }
        /// <summary>
        /// Copies StartTime, DurationSeconds and SaleMessage from the assignment, but not
        /// VariantId, so the variant id is not carried into the sale model. A null argument throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public TimeLimitedSaleModel(UserSaleAssignment userSaleAssignment)
        {
            StartTime = userSaleAssignment.StartTime;
            DurationSeconds = userSaleAssignment.DurationSeconds;
            SaleMessage = userSaleAssignment.SaleMessage;
        }

        [ProtoMember(1)]
        public DateTime StartTime { get; set; }

        [ProtoMember(2)]
        public int DurationSeconds { get; set; }

        [ProtoMember(3)]
        public String SaleMessage { get; set; }
    }


    [ProtoContract]
    public class UserSaleAssignment
    {
        /// <summary>
        /// VariantId exists only on the assignment; the TimeLimitedSaleModel built from it has no
        /// such member.
        /// </summary>
        [ProtoMember(1)]
        public int VariantId { get; set; }

        [ProtoMember(2)]
        public DateTime StartTime { get; set; }

        [ProtoMember(3)]
        public int DurationSeconds { get; set; }

        [ProtoMember(4)]
        public string SaleMessage { get; set; }
    }

    #endregion A/B Testing Models



    #region Referrals

    [ProtoContract]
    public class ReferralSlotDTO
    {
        [ProtoMember(1)]
        public string ReferralCode { get; set; }

        [ProtoMember(2)]
        public string ReferrerPlayerId { get; set; }

        /// <summary>
        /// ReferralSlotState is an enum, so a slot's state arrives as its numeric value.
        /// </summary>
        [ProtoMember(3)]
        public ReferralSlotState ReferralSlotState { get; set; }

        [ProtoMember(4)]
        public string ReferralSlotCode { get; set; }
    }

    [ProtoContract]
    public class ReferralSlotResponse
    {
        [ProtoMember(1)]
        public List<ReferralSlotDTO> ReferralSlots { get; set; }
    }

    /// <summary>
    /// Level and IsGuest are nullable, so "not sent" stays distinct from level 0 or false.
    /// </summary>
    [ProtoContract]
    public class ReferralCodeLookupResponse
    {
        [ProtoMember(1)]
        public long UserId { get; set; }

        [ProtoMember(2)]
        public string AvatarKey { get; set; }

        [ProtoMember(3)]
        public int? Level { get; set; }

        [ProtoMember(4)]
        public string Name { get; set; }

        [ProtoMember(5)]
        public string CustomName { get; set; }

        [ProtoMember(6)]
        public string PixelUrl { get; set; }

        [ProtoMember(7)]
        public bool? IsGuest { get; set; }
    }

    [ProtoContract]
    public class ProfileBadgeDto
    {
        [ProtoMember(1)]
        public string ImageUrl { get; set; }
        [ProtoMember(2)]
        public string Tooltip { get; set; }
        [ProtoMember(3)]
        public string ImageFrameSpriteKey { get; set; }
    }

    [ProtoContract]
    public class ProfileFrameDto
    {
        [ProtoMember(1)]
        public string FrameKey { get; set; }
        [ProtoMember(2)]
        public string FrameForegroundUrl { get; set; }
        [ProtoMember(3)]
        public string FrameBackgroundUrl { get; set; }
        [ProtoMember(4)]
        public string Tooltip { get; set; }
    }
    #endregion Referrals

    #region V4 Commodities

    #region Inventory

    [ProtoContract]
    public class EquipItemRequest : Request
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }
    }

    /// <summary>
    /// Declares no members beyond what it inherits from CommodityInfoDto.
    /// </summary>
    [ProtoContract]
    public class EquipItemResponse : CommodityInfoDto
    {

    }

    [ProtoContract]
    public class UnequipItemRequest : Request
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }
    }

    /// <summary>
    /// Declares no members, so the request names no particular gift.
    /// </summary>
    [ProtoContract]
    public class RedeemAllGiftsRequest : Request { }
    #endregion Inventory

    #region Offer

    [ProtoContract]
    public class CommodityInfoResponse
    {
        /// <summary>
        /// The substitution key string travels alongside the Commodities list, which is typed as
        /// IList and not List.
        /// </summary>
        [ProtoMember(1)]
        public string CommodityAmountSubstitutionKey { get; set; }

        [ProtoMember(2)]
        public IList<CommodityInfoDto> Commodities { get; set; }
    }

    #endregion Offer

    #endregion V4 Commodities

    #region Event Lobby
    /// <summary>
    /// Shares most fields with EventModel and adds HideDuration, DurationSeconds and
    /// BannerBackground. Metadata is kept as a raw JSON string until GetMetadata parses it.
    /// </summary>
    [ProtoContract]
    public class MarqueeModel
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public int Order { get; set; }

        [ProtoMember(3)]
        public DateTime StartTime { get; set; }

        [ProtoMember(4)]
        public DateTime EndTime { get; set; }

        [ProtoMember(5)]
        public bool HideDuration { get; set; }

        [ProtoMember(6)]
        public int DurationSeconds { get; set; }

        [ProtoMember(7)]
        public String IconUrl { get; set; }

        [ProtoMember(8)]
        public String BannerBackground { get; set; }

        [ProtoMember(9)]
        public EventCategory Category { get; set; }

        [ProtoMember(10)]
        public String Title { get; set; }

        [ProtoMember(11)]
        public String Subtitle { get; set; }

        [ProtoMember(12)]
        public String ButtonText { get; set; }

        [ProtoMember(13)]
        public String DeepLinkUrl { get; set; }

        [ProtoMember(14)]
        public List<RewardModel> Rewards { get; set; }

        [ProtoMember(15)]
        public string Metadata { get; set; }

        /// <summary>
        /// The cache has no ProtoMember, so it is never serialized; a freshly decoded instance
        /// starts with it null.
        /// </summary>
        private Dictionary<string, object> _metadata;
        /// <summary>
        /// On the first call with non-empty Metadata, the string is parsed through the
        /// IJsonSerializer taken from CommonServiceFactory, and the result is cached. Null or empty
        /// Metadata returns null without touching the serializer. Once a non-null result is cached,
        /// later calls return it even if Metadata has been set to something else. If a parse
        /// returns null, the next call parses again.
        /// </summary>
        public Dictionary<string, object> GetMetadata()
        {
            if (_metadata == null && !string.IsNullOrEmpty(Metadata))
            {
                var jsonSerializer = CommonServiceFactory.GetService<IJsonSerializer>();
                _metadata = jsonSerializer.DeserializeMetadata(Metadata);
            }
            return _metadata;
        }
    }

    /// <summary>
    /// Lobby event carrying display text, details-page fields, rewards and raw Metadata. The two
    /// bools at tags 17 and 18 read as false when the sender omits them.
    /// </summary>
    [ProtoContract]
    public class EventModel
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public int Order { get; set; }

        [ProtoMember(3)]
        public DateTime StartTime { get; set; }

        [ProtoMember(4)]
        public DateTime EndTime { get; set; }

        [ProtoMember(5)]
        public String IconUrl { get; set; }

        [ProtoMember(6)]
        public EventCategory Category { get; set; }

        [ProtoMember(7)]
        public String Title { get; set; }

        [ProtoMember(8)]
        public String Subtitle { get; set; }

        [ProtoMember(9)]
        public String ButtonText { get; set; }

        [ProtoMember(10)]
        public String DeepLinkUrl { get; set; }

        [ProtoMember(11)]
        public String DetailsPageDescription { get; set; }

        [ProtoMember(12)]
        public String DetailsPageButtonText { get; set; }

        [ProtoMember(13)]
        public String DetailsPageButtonDeepLinkUrl { get; set; }

        [ProtoMember(14)]
        public String DetailsPageImageUrl { get; set; }

        [ProtoMember(15)]
        public List<RewardModel> Rewards { get; set; }

        [ProtoMember(16)]
        public string Metadata { get; set; }

        [ProtoMember(17)]
        public bool ShowInSuggestedCell { get; set; }

        [ProtoMember(18)]
        public bool HideFromEventLobby { get; set; }

        private Dictionary<string, object> _metadata;
        /// <summary>
        /// Same lazy parse-and-cache as MarqueeModel.GetMetadata: null or empty Metadata returns
        /// null, and the first non-null result is kept even if Metadata changes afterwards.
        /// </summary>
        public Dictionary<string, object> GetMetadata()
        {
            if (_metadata == null && !string.IsNullOrEmpty(Metadata))
            {
                var jsonSerializer = CommonServiceFactory.GetService<IJsonSerializer>();
                _metadata = jsonSerializer.DeserializeMetadata(Metadata);
            }
            return _metadata;
        }
    }

    [ProtoContract]
    public class SectionContentModel
    {
        /// <summary>
        /// Events are listed by integer id here, not nested as EventModel objects.
        /// </summary>
        [ProtoMember(1)]
        public List<int> EventIds { get; set; }
        [ProtoMember(2)]
        public List<GameElementModel> GameElements { get; set; }
    }

    /// <summary>
    /// Metadata stays a raw string here; unlike MarqueeModel and EventModel, this type has no
    /// parsing helper.
    /// </summary>
    [ProtoContract]
    public class SectionModel
    {
        [ProtoMember(1)]
        public String Title { get; set; }

        [ProtoMember(2)]
        public SectionContentModel Content { get; set; }

        [ProtoMember(3)]
        public int Order { get; set; }

        [ProtoMember(4)]
        public string Metadata { get; set; }
    }

    /// <summary>
    /// Sections, marquees and events arrive as three separate lists, plus a Version string.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class EventsResponse
    {
        [ProtoMember(1)]
        public List<SectionModel> Sections { get; set; }

        [ProtoMember(2)]
        public List<MarqueeModel> Marquees { get; set; }

        [ProtoMember(3)]
        public List<EventModel> Events { get; set; }

        [ProtoMember(4)]
        public string Version { get; set; }
    }

    [ProtoContract]
    public class GetEventsRequest : Request
    {
        [ProtoMember(1)]
        public string LocationContext { get; set; }

        [ProtoMember(2)]
        public ClientPlatform ClientPlatform { get; set; }

        /// <summary>
        /// ClientPlatformId has no ProtoMember, so it never goes on the wire; it only reads and
        /// writes ClientPlatform through an int cast. The cast does not check that the number is a
        /// defined ClientPlatform member, so setting 99 stores 99 and the getter returns 99 again.
        /// </summary>
        public int ClientPlatformId
        {
            get { return (int)ClientPlatform; }
            set { ClientPlatform = (ClientPlatform)value; }
        }

        [ProtoMember(3)]
        public string Version { get; set; }
    }

    /// <summary>
    /// Every paging field is nullable, so "not set" stays apart from 0. Start is a long while
    /// PageSize is an int.
    /// </summary>
    [ProtoContract]
    public class SimpleLeaderboardRequest
    {
        [ProtoMember(1)]
        public int? AroundUser { get; set; }

        [ProtoMember(2)]
        public long? Start { get; set; }

        [ProtoMember(3)]
        public int? PageSize { get; set; }

        [ProtoMember(4)]
        public bool IncludePlayers { get; set; }
    }

    /// <summary>
    /// T must derive from UserInfo and have a public parameterless constructor, as the new()
    /// constraint requires. TotalCount is sent apart from the list, so it can exceed the number of
    /// entries in one page.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class SimpleLeaderboardResponse<T> where T : UserInfo, new()
    {
        [ProtoMember(1)]
        public List<LeaderboardEntry<T>> Leaderboard { get; set; }

        [ProtoMember(2)]
        public long TotalCount { get; set; }
    }
    #endregion Event Lobby

    #region Community Events
    [ProtoContract]
    public class PersonalGoalModel
    {
        [ProtoMember(1)]
        public string Title { get; set; }

        [ProtoMember(2)]
        public int ThresholdCount { get; set; }

        [ProtoMember(3)]
        public int ThresholdBaseQuantity { get; set; }

        [ProtoMember(4)]
        public int ThresholdIncreaseQuantity { get; set; }

        [ProtoMember(5)]
        public List<RewardModel> ThresholdRewards { get; set; }
    }

    /// <summary>
    /// DonationAmount is a double, unlike the int EventCurrencyQuantity beside it.
    /// </summary>
    [ProtoContract]
    public class CommunityTierModel
    {
        [ProtoMember(1)]
        public int EventCurrencyQuantity { get; set; }

        [ProtoMember(2)]
        public string Title { get; set; }

        [ProtoMember(3)]
        public string ImageUrl { get; set; }

        [ProtoMember(4)]
        public double DonationAmount { get; set; }

        [ProtoMember(5)]
        public List<RewardModel> Rewards { get; set; }
    }

    [ProtoContract]
    public class CommunityGoalModel
    {
        [ProtoMember(1)]
        public string Title { get; set; }

        [ProtoMember(2)]
        public List<CommunityTierModel> Tiers { get; set; }

        [ProtoMember(3)]
        public List<RewardModel> CompletionRewards { get; set; }
    }

    /// <summary>
    /// Player and community currency totals are separate ints. The goal configuration and a
    /// PropertyGroupApiModel are nested inside the event message.
    /// </summary>
    [ProtoContract]
    public class CommunityEventModel
    {
        [ProtoMember(1)]
        public string Key { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public DateTime StartDate { get; set; }

        [ProtoMember(4)]
        public DateTime EndDate { get; set; }

        [ProtoMember(5)]
        public string CommodityKey { get; set; }

        [ProtoMember(6)]
        public int PlayerEventCurrency { get; set; }

        [ProtoMember(7)]
        public int CommunityEventCurrency { get; set; }

        [ProtoMember(8)]
        public PersonalGoalModel PersonalGoalConfig { get; set; }

        [ProtoMember(9)]
        public CommunityGoalModel CommunityGoalConfig { get; set; }

        [ProtoMember(10)]
        public PropertyGroupApiModel PropertyGroup { get; set; }

    }

    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class CommunityEventsListModel
    {
        [ProtoMember(1)]
        public List<CommunityEventModel> Events { get; set; }
    }

    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class UnclaimedRewardsResponse
    {
        [ProtoMember(1)]
        public List<RewardInboxEntryModel> UnclaimedRewards { get; set; }

        [ProtoMember(2)]
        public string Version { get; set; }
    }

    #endregion Community Events

    #region PropertyGroup

    [ProtoContract]
    public class PropertyGroupApiModel
    {
        [ProtoMember(1)]
        public int GroupId { get; set; }

        /// <summary>
        /// Properties has no ProtoMember, so it never crosses the wire; only PropertiesJson does,
        /// and nothing in this type keeps the two in step.
        /// </summary>
        public Dictionary<string, object> Properties { get; set; }

        [ProtoMember(2)]
        public string PropertiesJson { get; set; }
    }

    [ProtoContract]
    public class GameElementModel
    {
        [ProtoMember(1)]
        public string Key { get; set; }

        [ProtoMember(2)]
        public string Metadata { get; set; }
    }
    #endregion PropertyGroup

    /// <summary>
    /// Returns the RewardId from the request together with the list of rewards granted.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class ClaimRewardResponse
    {
        [ProtoMember(1)]
        public string RewardId { get; set; }

        [ProtoMember(2)]
        public List<GrantedRewardDto> RewardsReceived { get; set; }
    }

    /// <summary>
    /// This class has no ProtoContract attribute, and Tags has no ProtoMember. The class only adds
    /// a tag list to BuddiesLeaderboardRequest.
    /// </summary>
    public class TaggedBuddiesLeaderboardRequest : BuddiesLeaderboardRequest
    {
        public List<string> Tags { get; set; }
    }

    /// <summary>
    /// Obsolete without the error flag, so existing callers still compile, with a warning.
    /// </summary>
    [Obsolete("Use SimpleLeaderboardRequest and feature specific leaderboard endpoints")]
    public class TaggedLeaderboardRequest : LeaderboardRequest
    {
        public List<string> Tags { get; set; }
    }

    #region RewardInbox
    [ProtoContract]
    public class RewardInboxEntryModel
    {
        [ProtoMember(1)]
        public string RewardId { get; set; }

        [ProtoMember(2)]
        public string Title { get; set; }

        [ProtoMember(3)]
        public string Metadata { get; set; }

        /// <summary>
        /// ItemType is an enum, so it travels as its numeric value.
        /// </summary>
        [ProtoMember(4)]
        public RewardInboxItemType ItemType { get; set; }

        [ProtoMember(5)]
        public List<RewardModel> Rewards { get; set; }

        [ProtoMember(6)]
        public DateTime Created { get; set; }
    }

    /// <summary>
    /// Quantity is an int here, while CommunityEventRewardInfoModel carries a decimal Quantity.
    /// </summary>
    [ProtoContract]
    public class RewardModel
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }

        [ProtoMember(2)]
        public string CategoryKey { get; set; }

        [ProtoMember(3)]
        public int Quantity { get; set; }

        [ProtoMember(5)]
        public CommodityItemType ItemType { get; set; }
    }

    [ProtoContract]
    public class UnclaimedRewardsRequest : Request { }
    #endregion RewardInbox
}
