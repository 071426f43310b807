/*
 * Maps an integer type key to a typed protobuf-net read. The single override takes the key, an
 * object to read into, and a ProtoReader. It switches on the key and, in most cases, casts the
 * object to the CLR type paired with that key before passing both to a Read overload. The compiler
 * picks that overload from the cast's static type. The remaining cases pass the object uncast to
 * an underscore-numbered method whose number equals the key. This method keeps no state of its
 * own, and a key that matches no case returns null without touching the reader.
 */
namespace MeldeVex.Client
{
    using ProtoBuf;
    using ProtoBuf.Meta;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using TorneVik.Common;

    public sealed partial class Serializers : TypeModel
    {
        /// <summary>
        /// The result is whatever the selected reader returns, boxed as object. The precondition is
        /// that obj is null or an instance of the type paired with x. Each cast runs before its
        /// Read call, so a mismatched instance throws InvalidCastException before any byte of
        /// source is consumed. For example, x = 5 with obj holding an Error fails at the cast in
        /// case 5, because Error is paired with key 4.
        /// </summary>
        protected internal override object Deserialize(int x, object obj, ProtoReader source)
        {
            // The labels mix decimal and hex int literals, so 0x10 and 16 are the same key. They
            // run from 0 up to 0x2f5, which is 757 (2×256 + 15×16 + 5). C# rejects duplicate case
            // constants, so no key can be listed twice. Nothing here stops two different keys from
            // naming the same type, though.
            switch (x)
            {
                // Key 0 opens the list. The cast in each case does more than check the type: it
                // sets the static type of the first argument, and that fixes which Read overload
                // C# binds.
                case 0:
                    // Overload resolution uses the cast's type, not obj's runtime type. Editing a
                    // cast therefore silently changes which reader runs for this key, even when
                    // the object passed in is unchanged.
                    return this.Read((FacebookError) obj, source);

                // Key 1 pairs with LegacyTurnBasedGame. A keyed dictionary of the same type
                // appears much later, at 0x17d (381), and its Response wrapper at 0x17e (382).
                case 1:
                    // The global:: prefix starts name lookup at the root namespace. So this cast
                    // names MeldeVex.Common.Models.TurnBasedAsync.LegacyTurnBasedGame even if the
                    // enclosing namespaces held a nested namespace with a colliding first segment.
                    return this.Read((global::MeldeVex.Common.Models.TurnBasedAsync.LegacyTurnBasedGame) obj, source);

                case 2:
                    // Key 2 is rooted with global:: like key 1, so the enclosing MeldeVex.Client
                    // namespace cannot capture the leading TorneVik segment during lookup.
                    return this.Read((global::TorneVik.Dice.Common.AchievementReadyEvent) obj, source);

                case 3:
                    // ServerEvent is written without a namespace, so it resolves through the
                    // enclosing namespaces and the using directives inside this namespace block.
                    // Adding another type named ServerEvent to an imported namespace could make
                    // the name ambiguous and stop the file compiling.
                    return this.Read((ServerEvent) obj, source);

                case 4:
                    return this.Read((Error) obj, source);

                case 5:
                    // Key 5 reads the bare payload type, and key 6 right below reads
                    // Response<FeatureManifestResponse>. Every closed generic is its own CLR type
                    // and therefore needs its own key. That is why a payload and its Response
                    // wrapper often sit at consecutive keys here.
                    return this.Read((FeatureManifestResponse) obj, source);

                case 6:
                    // The cast requires obj to be exactly a Response<FeatureManifestResponse>. A
                    // Response<T> with any other type argument, or the non-generic Response at key
                    // 0x2e (46), throws InvalidCastException here.
                    return this.Read((Response<FeatureManifestResponse>) obj, source);

                case 7:
                    return this.Read((Achievement) obj, source);

                case 8:
                    return this.Read((AchievementCompleteRequest) obj, source);

                case 9:
                    return this.Read((AchievementDto) obj, source);

                // A list gets its own key as well: List<AchievementDto> is key 10, separate from
                // AchievementDto at key 9.
                case 10:
                    // Casting object to List<AchievementDto> succeeds only for that list type or a
                    // subclass of it. An array or another IList<AchievementDto> implementation
                    // passed with key 10 throws before reading.
                    return this.Read((List<AchievementDto>) obj, source);

                case 11:
                    return this.Read((AchievementGetResponse) obj, source);

                // Keys 11 and 12 repeat the payload-then-wrapper pattern for
                // AchievementGetResponse.
                case 12:
                    return this.Read((Response<AchievementGetResponse>) obj, source);

                // Key 13 is the first case that passes obj through with no cast. Any type check
                // for this key happens inside _13, not at this call site. A mismatched object is
                // therefore not rejected by this switch.
                case 13:
                    // The method number matches the key in decimal here and in every later
                    // underscore case. For example, case 0x16 calls _22 because 1×16 + 6 = 22, and
                    // case 0x174 calls _372 because 256 + 7×16 + 4 = 372.
                    return this._13(obj, source);

                case 14:
                    return this.Read((AchievementManifestResponse) obj, source);

                case 15:
                    return this.Read((Response<AchievementManifestResponse>) obj, source);

                // 0x10 is 16, and the labels change notation here while the keys keep rising by
                // one.
                case 0x10:
                    // Key 16 reads AchievementManifestResponseV2, a type distinct from the
                    // unsuffixed AchievementManifestResponse at key 14. The two versions cannot be
                    // read through each other's keys.
                    return this.Read((AchievementManifestResponseV2) obj, source);

                case 0x11:
                    // 0x11 is 17, and it wraps the V2 payload at 16. The wrapper for the
                    // unsuffixed manifest is key 15, so pairing a wrapper with the wrong key fails
                    // at the cast.
                    return this.Read((Response<AchievementManifestResponseV2>) obj, source);

                case 0x12:
                    return this.Read((AchievementProgressDto) obj, source);

                case 0x13:
                    return this.Read((AchievementProgressResponse) obj, source);

                // The label 20 is decimal, sitting between 0x13 (19) and 0x15 (21). Mixed notation
                // does not leave a gap in the keys.
                case 20:
                    return this.Read((Response<AchievementProgressResponse>) obj, source);

                case 0x15:
                    return this.Read((AchievementReward) obj, source);

                // 0x16 is 22 and begins a run of five uncast calls, _22 through _26 (keys 0x16 to
                // 0x1a, 22 to 26). Nothing in this switch shows what types those keys expect.
                case 0x16:
                    return this._22(obj, source);

                case 0x17:
                    return this._23(obj, source);

                case 0x18:
                    return this._24(obj, source);

                case 0x19:
                    return this._25(obj, source);

                case 0x1a:
                    return this._26(obj, source);

                // 0x1b is 27. Keys 27 through 31 return to cast-and-read cases, each binding the
                // Read overload for its exact type.
                case 0x1b:
                    return this.Read((AchievementUpdateRequest) obj, source);

                case 0x1c:
                    return this.Read((AchievementWithProgress) obj, source);

                case 0x1d:
                    return this.Read((DailyAchievementReward) obj, source);

                case 30:
                    return this.Read((UserAchievementsV4Dto) obj, source);

                // 0x1f is 31, the last key before the run that starts at 0x20 (32).
                case 0x1f:
                    return this.Read((XpChangedEvent) obj, source);

                case 0x20:
                    return this.Read((PusherAuthRequest) obj, source);

                case 0x21:
                    return this.Read((PusherAuthResponse) obj, source);

                case 0x22:
                    return this.Read((Response<PusherAuthResponse>) obj, source);

                case 0x23:
                    return this.Read((GameCenterAuthRequest) obj, source);

                // 0x24 is 36, so this case calls _36 with the raw object. It sits between two cast
                // cases, and one uncast key does not change how the neighbouring keys are read.
                case 0x24:
                    return this._36(obj, source);

                case 0x25:
                    return this.Read((UserCreateRequest) obj, source);

                case 0x26:
                    return this.Read((UserLoginRequest) obj, source);

                case 0x27:
                    return this.Read((UserLoginResponse) obj, source);

                // Keys 0x27 and 40 (39 and 40) are a payload and its wrapper. Note that 40 is
                // written in decimal right after a hex label.
                case 40:
                    return this.Read((Response<UserLoginResponse>) obj, source);

                // Keys 0x29 (41) and 0x2a (42) read a request type and a response type as two
                // independent entries. Each has its own cast and overload, with no link between
                // them in this method.
                case 0x29:
                    return this.Read((BatchedRequest) obj, source);

                case 0x2a:
                    return this.Read((BatchedResponse) obj, source);

                case 0x2b:
                    return this.Read((HeartbeatResponse) obj, source);

                case 0x2c:
                    return this.Read((Response<HeartbeatResponse>) obj, source);

                // 0x2d is 45 and calls _45 uncast.
                case 0x2d:
                    return this._45(obj, source);

                case 0x2e:
                    // Key 0x2e (46) reads the non-generic Response. That is a separate CLR type
                    // from every closed Response<T> in this switch, so an object of exactly that
                    // type can only be dispatched through this key.
                    return this.Read((Response) obj, source);

                case 0x2f:
                    return this.Read((ContentItem) obj, source);

                // Keys 0x30 and 0x31 (48 and 49) are consecutive uncast calls, placed between the
                // ContentItem key at 47 and GetContentResponse at 50.
                case 0x30:
                    return this._48(obj, source);

                case 0x31:
                    return this._49(obj, source);

                case 50:
                    return this.Read((GetContentResponse) obj, source);

                case 0x33:
                    return this.Read((Response<GetContentResponse>) obj, source);

                case 0x34:
                    return this.Read((ServerTestEvent) obj, source);

                // 0x35 is 53 and calls _53. The cast cases that follow, 0x36 to 0x3a (54 to 58),
                // each read their own exact type.
                case 0x35:
                    return this._53(obj, source);

                case 0x36:
                    return this.Read((ClientUpdate) obj, source);

                case 0x37:
                    return this.Read((GeoLocation) obj, source);

                case 0x38:
                    return this.Read((OpenRequest) obj, source);

                case 0x39:
                    return this.Read((OpenResponse) obj, source);

                case 0x3a:
                    return this.Read((Response<OpenResponse>) obj, source);

                // Keys 0x3b (59) and 60 form a pair of uncast calls, again with the method numbers
                // equal to the keys.
                case 0x3b:
                    return this._59(obj, source);

                case 60:
                    return this._60(obj, source);

                case 0x3d:
                    return this.Read((CommodityDto) obj, source);

                // 0x3e is 62 and casts to a closed generic,
                // CommodityManifestResponse<CommodityDto>. The type argument is part of the match.
                case 0x3e:
                    return this.Read((CommodityManifestResponse<CommodityDto>) obj, source);

                // 0x3f is 63, a doubly nested generic. The cast must match both type arguments
                // exactly. A Response<CommodityManifestResponse<WheelCommodityDto>> has its own
                // key, 0x224 (548), and would throw here.
                case 0x3f:
                    return this.Read((Response<CommodityManifestResponse<CommodityDto>>) obj, source);

                case 0x40:
                    return this.Read((GrantedRewardDto) obj, source);

                case 0x41:
                    return this.Read((GrantedLineItemAdjustmentDto) obj, source);

                case 0x42:
                    return this.Read((InventoryAdjustmentDto) obj, source);

                case 0x43:
                    return this.Read((InventoryResponse) obj, source);

                case 0x44:
                    return this.Read((Response<InventoryResponse>) obj, source);

                case 0x45:
                    return this.Read((InventoryTransactionResponse) obj, source);

                case 70:
                    return this.Read((Response<InventoryTransactionResponse>) obj, source);

                case 0x47:
                    return this.Read((UserInventoryLineItemDto) obj, source);

                // 0x48 is 72 and reads a dictionary keyed by string. Like the lists, it is a
                // distinct CLR type from its value type UserInventoryLineItemDto, which is key
                // 0x47 (71).
                case 0x48:
                    // A Dictionary<string, T> with any other T, or with keys of another type,
                    // fails this cast.
                    return this.Read((Dictionary<string, UserInventoryLineItemDto>) obj, source);

                case 0x49:
                    return this.Read((LineItemAdjustmentDto) obj, source);

                case 0x4a:
                    return this.Read((PurchaseCountsDto) obj, source);

                case 0x4b:
                    return this.Read((PurchaseRequest) obj, source);

                case 0x4c:
                    return this.Read((PurchaseResponse) obj, source);

                case 0x4d:
                    return this.Read((Response<PurchaseResponse>) obj, source);

                case 0x4e:
                    return this.Read((RestoreRequest) obj, source);

                case 0x4f:
                    return this.Read((RestoreResponse) obj, source);

                case 80:
                    return this.Read((StoreDto) obj, source);

                case 0x51:
                    return this.Read((StoreFrontDto) obj, source);

                case 0x52:
                    return this.Read((StoreFrontMappingDto) obj, source);

                case 0x53:
                    return this.Read((StoreFrontStoreListingDto) obj, source);

                case 0x54:
                    return this.Read((StoreListingSkuDto) obj, source);

                case 0x55:
                    return this.Read((StoreResponseDto) obj, source);

                case 0x56:
                    return this.Read((Response<StoreResponseDto>) obj, source);

                case 0x57:
                    return this.Read((SubscriptionPurchaseRequest) obj, source);

                // 0x58 is 88. Each type gets its own key whatever its relation to neighbouring
                // types, because the cast checks identity or derivation, not the position in this
                // list.
                case 0x58:
                    return this.Read((BasePurchaseCreateRequest) obj, source);

                case 0x59:
                    return this.Read((BasicCommodityInfo) obj, source);

                case 90:
                    return this.Read((CommoditiesResponse) obj, source);

                case 0x5b:
                    return this.Read((Response<CommoditiesResponse>) obj, source);

                // 0x5c is 92. The global:: prefix roots the name at TorneVik.Common.Commodity.
                case 0x5c:
                    // A different type with the same simple name,
                    // MeldeVex.Common.Models.Commodity.Commodity, is read at 0x25c (604). Swapping
                    // these two keys would bind each object to the other type's overload and fail
                    // at the cast.
                    return this.Read((global::TorneVik.Common.Commodity) obj, source);

                case 0x5d:
                    return this.Read((global::TorneVik.Common.CommodityCategory) obj, source);

                case 0x5e:
                    return this.Read((CommodityCredit) obj, source);

                case 0x5f:
                    return this.Read((CommodityCreditRequest) obj, source);

                case 0x60:
                    return this.Read((CommodityInfoDto) obj, source);

                // 0x61 is 97 and calls _97 uncast, between two cast cases for commodity info and
                // list types.
                case 0x61:
                    return this._97(obj, source);

                case 0x62:
                    return this.Read((CommodityListAllResponse) obj, source);

                case 0x63:
                    return this.Read((Response<CommodityListAllResponse>) obj, source);

                case 100:
                    return this.Read((CommodityListResponse) obj, source);

                case 0x65:
                    return this.Read((CommodityMetadata) obj, source);

                case 0x66:
                    return this.Read((IAPGetResponse) obj, source);

                case 0x67:
                    return this.Read((IncentiveModel) obj, source);

                case 0x68:
                    return this.Read((InventoryGetResponse) obj, source);

                case 0x69:
                    return this.Read((Response<InventoryGetResponse>) obj, source);

                case 0x6a:
                    return this.Read((InventoryInfo) obj, source);

                // 0x6b is 107 and calls _107. The next uncast key is 0x6f (111), calling _111.
                case 0x6b:
                    return this._107(obj, source);

                case 0x6c:
                    return this.Read((LedgerEntryType) obj, source);

                case 0x6d:
                    return this.Read((ProductInfo) obj, source);

                // Decimal 110 falls between 0x6d (109) and 0x6f (111), keeping the sequence
                // continuous.
                case 110:
                    return this.Read((RankRewardModel) obj, source);

                case 0x6f:
                    return this._111(obj, source);

                case 0x70:
                    return this.Read((ReferenceType) obj, source);

                case 0x71:
                    return this.Read((RewardModel) obj, source);

                case 0x72:
                    return this.Read((StorefrontVariablesRequest) obj, source);

                case 0x73:
                    return this.Read((TimeLimitedSaleModel) obj, source);

                case 0x74:
                    return this.Read((UserSaleAssignment) obj, source);

                case 0x75:
                    return this.Read((V3PurchaseCreateResponse) obj, source);

                case 0x76:
                    return this.Read((ClaimRewardResponse) obj, source);

                case 0x77:
                    return this.Read((Response<ClaimRewardResponse>) obj, source);

                case 120:
                    return this.Read((CommunityEventModel) obj, source);

                case 0x79:
                    return this.Read((CommunityEventRewardInfoModel) obj, source);

                case 0x7a:
                    return this.Read((CommunityEventsListModel) obj, source);

                case 0x7b:
                    return this.Read((Response<CommunityEventsListModel>) obj, source);

                case 0x7c:
                    return this.Read((CommunityGoalModel) obj, source);

                case 0x7d:
                    return this.Read((CommunityTierModel) obj, source);

                // 0x7e is 126 and calls _126. Then 0x7f (127) and 0x80 (128) resume the
                // cast-and-read form.
                case 0x7e:
                    return this._126(obj, source);

                case 0x7f:
                    return this.Read((EventModel) obj, source);

                case 0x80:
                    return this.Read((EventsResponse) obj, source);

                case 0x81:
                    return this.Read((Response<EventsResponse>) obj, source);

                case 130:
                    return this.Read((GameElementModel) obj, source);

                case 0x83:
                    return this.Read((MarqueeModel) obj, source);

                case 0x84:
                    return this.Read((PersonalGoalModel) obj, source);

                case 0x85:
                    return this.Read((PropertyGroupApiModel) obj, source);

                case 0x86:
                    return this.Read((RewardInboxEntryModel) obj, source);

                // 0x87 is 135 and calls _135, between the reward-inbox key at 134 and the section
                // content key at 136.
                case 0x87:
                    return this._135(obj, source);

                case 0x88:
                    return this.Read((SectionContentModel) obj, source);

                case 0x89:
                    return this.Read((SectionModel) obj, source);

                case 0x8a:
                    return this.Read((SimpleLeaderboardRequest) obj, source);

                case 0x8b:
                    return this.Read((TaggedScoreUpdateRequest) obj, source);

                case 140:
                    return this.Read((UnclaimedRewardsResponse) obj, source);

                case 0x8d:
                    return this.Read((Response<UnclaimedRewardsResponse>) obj, source);

                case 0x8e:
                    return this.Read((FtueLessonModel) obj, source);

                case 0x8f:
                    return this.Read((FtueLessonSlideModel) obj, source);

                case 0x90:
                    return this.Read((FtueLessonsResponse) obj, source);

                case 0x91:
                    return this.Read((Response<FtueLessonsResponse>) obj, source);

                // 0x92 is 146 and calls _146. Keys 149, 150, and 151 (0x95, 150, 0x97) are three
                // more consecutive uncast calls.
                case 0x92:
                    return this._146(obj, source);

                case 0x93:
                    return this.Read((EndGameRewardContext) obj, source);

                case 0x94:
                    return this.Read((GameListRequest) obj, source);

                case 0x95:
                    return this._149(obj, source);

                case 150:
                    return this._150(obj, source);

                case 0x97:
                    return this._151(obj, source);

                case 0x98:
                    return this.Read((GameVersionDto) obj, source);

                case 0x99:
                    return this.Read((PlayerStateBase) obj, source);

                case 0x9a:
                    return this.Read((CustomStatistic) obj, source);

                // 0x9b and 0x9c (155 and 156) are uncast, then a cast for ScoreRange at 157. After
                // that come two more uncast keys, 0x9e (158) and 0x9f (159).
                case 0x9b:
                    return this._155(obj, source);

                case 0x9c:
                    return this._156(obj, source);

                case 0x9d:
                    return this.Read((ScoreRange) obj, source);

                case 0x9e:
                    return this._158(obj, source);

                case 0x9f:
                    return this._159(obj, source);

                case 160:
                    return this.Read((UserInfo) obj, source);

                case 0xa1:
                    return this.Read((GooglePlayGamesRequest) obj, source);

                case 0xa2:
                    return this.Read((Attachment) obj, source);

                case 0xa3:
                    return this.Read((AttachmentCreateRequest) obj, source);

                case 0xa4:
                    return this.Read((Message) obj, source);

                // 0xa5 is 165 and reads Response<List<Message>>. 0xa6 (166) reads
                // Response<Message>. A list wrapper and a single-item wrapper are different closed
                // types, so one cannot stand in for the other.
                case 0xa5:
                    return this.Read((Response<List<Message>>) obj, source);

                case 0xa6:
                    return this.Read((Response<Message>) obj, source);

                case 0xa7:
                    return this.Read((MessageCreateRequest) obj, source);

                // 0xa8 to 170 (168 to 170) are three uncast calls in a row.
                case 0xa8:
                    return this._168(obj, source);

                case 0xa9:
                    return this._169(obj, source);

                case 170:
                    return this._170(obj, source);

                case 0xab:
                    return this.Read((RedeemScratcherResponse) obj, source);

                case 0xac:
                    return this.Read((Response<RedeemScratcherResponse>) obj, source);

                case 0xad:
                    return this.Read((ScratcherManifestResponse) obj, source);

                case 0xae:
                    return this.Read((Response<ScratcherManifestResponse>) obj, source);

                case 0xaf:
                    return this.Read((SitAndGoListModel) obj, source);

                case 0xb0:
                    return this.Read((Response<SitAndGoListModel>) obj, source);

                case 0xb1:
                    return this.Read((SitAndGoPlayerEntriesModel) obj, source);

                case 0xb2:
                    return this.Read((Response<SitAndGoPlayerEntriesModel>) obj, source);

                case 0xb3:
                    return this.Read((SitAndGoPlayerModel) obj, source);

                case 180:
                    return this.Read((SitAndGoRankReward) obj, source);

                case 0xb5:
                    return this.Read((SitAndGoReward) obj, source);

                case 0xb6:
                    return this.Read((SitAndGoRoom) obj, source);

                // 0xb7 is 183 and calls _183, in the middle of the run of keys from 0xaf (175) to
                // 0xb9 (185).
                case 0xb7:
                    return this._183(obj, source);

                case 0xb8:
                    return this.Read((SitAndGoTierMetadataModel) obj, source);

                case 0xb9:
                    return this.Read((SitAndGoTierModel) obj, source);

                case 0xba:
                    return this.Read((ActiveTournamentV4PlayerModel) obj, source);

                case 0xbb:
                    return this.Read((BuddiesLeaderboardUserInfoResponse) obj, source);

                case 0xbc:
                    return this.Read((Response<BuddiesLeaderboardUserInfoResponse>) obj, source);

                case 0xbd:
                    return this.Read((BuddiesStandingsResponse) obj, source);

                case 190:
                    return this.Read((CreateTournamentTicketRequest) obj, source);

                case 0xbf:
                    return this.Read((FinishedTournamentPlayerModel) obj, source);

                case 0xc0:
                    return this.Read((HistoryResponse) obj, source);

                // 0xc1 to 0xc3 (193 to 195) are uncast calls, followed by cast reads at 196 to 199
                // and another uncast key at 200.
                case 0xc1:
                    return this._193(obj, source);

                case 0xc2:
                    return this._194(obj, source);

                case 0xc3:
                    return this._195(obj, source);

                case 0xc4:
                    return this.Read((LeaderboardUserInfoEntry) obj, source);

                case 0xc5:
                    return this.Read((LeaderboardUserInfoResponse) obj, source);

                case 0xc6:
                    return this.Read((Response<LeaderboardUserInfoResponse>) obj, source);

                case 0xc7:
                    return this.Read((PlayerEntry) obj, source);

                case 200:
                    return this._200(obj, source);

                case 0xc9:
                    return this.Read((StandingsResponse) obj, source);

                // Keys 0xca to 0xcc (202 to 204) each cast to their own exact type. If one of
                // these types derives from another, an instance of the derived type sent with the
                // base key still passes that cast and is read by the base type's overload.
                case 0xca:
                    return this.Read((TournamentCommodity) obj, source);

                case 0xcb:
                    return this.Read((CappedTournamentCommodity) obj, source);

                case 0xcc:
                    return this.Read((RangedTournamentCommodity) obj, source);

                case 0xcd:
                    return this.Read((TournamentDto) obj, source);

                case 0xce:
                    return this.Read((TournamentEntryRequest) obj, source);

                case 0xcf:
                    return this.Read((TournamentHistoryDto) obj, source);

                case 0xd0:
                    return this.Read((TournamentHistoryModel) obj, source);

                case 0xd1:
                    return this.Read((TournamentHistoryResponse) obj, source);

                case 210:
                    return this.Read((Response<TournamentHistoryResponse>) obj, source);

                case 0xd3:
                    return this.Read((TournamentInfoDto) obj, source);

                case 0xd4:
                    return this.Read((TournamentInfoResponse) obj, source);

                case 0xd5:
                    return this.Read((TournamentInviteRequest) obj, source);

                case 0xd6:
                    return this.Read((TournamentMetadataModel) obj, source);

                case 0xd7:
                    return this.Read((TournamentModel) obj, source);

                case 0xd8:
                    return this.Read((Response<TournamentModel>) obj, source);

                case 0xd9:
                    return this.Read((TournamentPlayerDto) obj, source);

                // 0xda and 0xdb (218 and 219) call _218 and _219 uncast, between
                // TournamentPlayerDto at 217 and TournamentRankStanding at 220.
                case 0xda:
                    return this._218(obj, source);

                case 0xdb:
                    return this._219(obj, source);

                case 220:
                    return this.Read((TournamentRankStanding) obj, source);

                case 0xdd:
                    return this.Read((TournamentRecordDto) obj, source);

                case 0xde:
                    return this.Read((TournamentResponseModel) obj, source);

                case 0xdf:
                    return this.Read((Response<TournamentResponseModel>) obj, source);

                case 0xe0:
                    return this.Read((TournamentResultsDto) obj, source);

                case 0xe1:
                    return this.Read((TournamentsFilter) obj, source);

                case 0xe2:
                    return this.Read((TournamentsResponse) obj, source);

                // 0xe3 and 0xe4 (227 and 228) are uncast. After one cast read at 229, key 230 is
                // uncast again.
                case 0xe3:
                    return this._227(obj, source);

                case 0xe4:
                    return this._228(obj, source);

                case 0xe5:
                    return this.Read((TournamentTicketDto) obj, source);

                case 230:
                    return this._230(obj, source);

                case 0xe7:
                    return this.Read((UserBehaviorDto) obj, source);

                case 0xe8:
                    return this.Read((BiggestBlowoutStatDto) obj, source);

                case 0xe9:
                    return this.Read((CloseGamesStatDto) obj, source);

                case 0xea:
                    return this.Read((ClosestGameStatDto) obj, source);

                case 0xeb:
                    return this.Read((PvPCustomStatDto) obj, source);

                case 0xec:
                    return this.Read((PlayerSingleGameStats) obj, source);

                case 0xed:
                    return this.Read((StatsResponse) obj, source);

                case 0xee:
                    return this.Read((UserDailyStats) obj, source);

                case 0xef:
                    return this.Read((UsersStatsResponse) obj, source);

                case 240:
                    return this.Read((Response<UsersStatsResponse>) obj, source);

                case 0xf1:
                    return this.Read((UserStats) obj, source);

                case 0xf2:
                    return this.Read((XpResponse) obj, source);

                case 0xf3:
                    return this.Read((Response<XpResponse>) obj, source);

                // Keys 0xf4 to 0xf9 (244 to 249) cover one item type in several shapes: the item,
                // a Response of a list of items, a Response of one item, a list response type, its
                // wrapper, and a request. Each shape is a separate key.
                case 0xf4:
                    return this.Read((BlockListItem) obj, source);

                case 0xf5:
                    return this.Read((Response<List<BlockListItem>>) obj, source);

                case 0xf6:
                    return this.Read((Response<BlockListItem>) obj, source);

                case 0xf7:
                    return this.Read((BlockListItemsResponse) obj, source);

                case 0xf8:
                    return this.Read((Response<BlockListItemsResponse>) obj, source);

                case 0xf9:
                    return this.Read((BlockListRequest) obj, source);

                case 250:
                    return this.Read((BuddyListItem) obj, source);

                case 0xfb:
                    return this.Read((BuddyListItemsResponse) obj, source);

                case 0xfc:
                    return this.Read((Response<BuddyListItemsResponse>) obj, source);

                case 0xfd:
                    return this.Read((DeviceUserDto) obj, source);

                case 0xfe:
                    return this.Read((FriendDto) obj, source);

                // 0xff is 255, the largest key that fits in one byte. The next label, 0x100 (256),
                // continues the same int sequence.
                case 0xff:
                    return this.Read((FriendListRequest) obj, source);

                case 0x100:
                    return this.Read((FriendListResponse) obj, source);

                case 0x101:
                    return this.Read((Response<FriendListResponse>) obj, source);

                case 0x102:
                    return this.Read((GameCenterUpdateRequest) obj, source);

                case 0x103:
                    return this.Read((HelpShiftUserMetadata) obj, source);

                case 260:
                    return this.Read((ImageUpload) obj, source);

                case 0x105:
                    return this.Read((InvitableFriendDto) obj, source);

                // 0x106 is 262 (256 + 6) and calls _262 uncast.
                case 0x106:
                    return this._262(obj, source);

                case 0x107:
                    return this.Read((SettingGetResponse) obj, source);

                case 0x108:
                    return this.Read((Response<SettingGetResponse>) obj, source);

                case 0x109:
                    return this.Read((UserDto) obj, source);

                case 0x10a:
                    return this.Read((DemographicInfo) obj, source);

                case 0x10b:
                    return this.Read((UserGetResponse) obj, source);

                case 0x10c:
                    return this.Read((Response<UserGetResponse>) obj, source);

                case 0x10d:
                    return this.Read((V3UserGetResponse) obj, source);

                case 270:
                    return this.Read((UserPicture) obj, source);

                case 0x10f:
                    return this.Read((Response<UserPicture>) obj, source);

                case 0x110:
                    return this.Read((UserUpdateRequest) obj, source);

                case 0x111:
                    return this.Read((UserUpdateResponse) obj, source);

                case 0x112:
                    return this.Read((Response<UserUpdateResponse>) obj, source);

                case 0x113:
                    return this.Read((EquippedVanityItems) obj, source);

                case 0x114:
                    return this.Read((Response<EquippedVanityItems>) obj, source);

                case 0x115:
                    return this.Read((EquipVanityItemRequest) obj, source);

                case 0x116:
                    return this.Read((Response<EquipVanityItemRequest>) obj, source);

                // From 0x117 (279), names are fully qualified but without global::. Lookup for
                // these starts in the enclosing namespaces. A nested namespace named TorneVik
                // under MeldeVex.Client or MeldeVex would be searched first and could change what
                // the name binds to.
                case 0x117:
                    return this.Read((TorneVik.Common.TournamentSeasons.TournamentSeasonCommunityDto) obj, source);

                case 280:
                    return this.Read((TorneVik.Common.TournamentSeasons.TournamentSeasonDto) obj, source);

                case 0x119:
                    return this.Read((TorneVik.Common.TournamentSeasons.TournamentSeasonInfoDto) obj, source);

                case 0x11a:
                    return this.Read((TorneVik.Common.TournamentSeasons.TournamentSeasonPlayerDto) obj, source);

                case 0x11b:
                    return this.Read((TorneVik.Common.TournamentSeasons.TournamentSeasonsResponse) obj, source);

                case 0x11c:
                    return this.Read((Response<TorneVik.Common.TournamentSeasons.TournamentSeasonsResponse>) obj, source);

                // 0x11d is 285 and starts the Subscriptions group, which runs to 0x125 (293).
                case 0x11d:
                    return this.Read((TorneVik.Common.Subscriptions.GrantSubscriptionResultDto) obj, source);

                case 0x11e:
                    return this.Read((Response<TorneVik.Common.Subscriptions.GrantSubscriptionResultDto>) obj, source);

                case 0x11f:
                    return this.Read((TorneVik.Common.Subscriptions.SubscriptionDto) obj, source);

                case 0x120:
                    return this.Read((TorneVik.Common.Subscriptions.SubscriptionGrantDto) obj, source);

                case 0x121:
                    return this.Read((TorneVik.Common.Subscriptions.SubscriptionReceiptInfoDto) obj, source);

                case 290:
                    return this.Read((TorneVik.Common.Subscriptions.SubscriptionsManifest) obj, source);

                case 0x123:
                    return this.Read((Response<TorneVik.Common.Subscriptions.SubscriptionsManifest>) obj, source);

                case 0x124:
                    return this.Read((TorneVik.Common.Subscriptions.UserSubscriptionDto) obj, source);

                // 0x125 is 293 and wraps a list of subscription records in Response. The list's
                // element type must match exactly for the cast to pass.
                case 0x125:
                    return this.Read((Response<List<TorneVik.Common.Subscriptions.UserSubscriptionDto>>) obj, source);

                // 0x126 to 0x131 (294 to 305) cover the RecurringChallenges namespace, mostly as
                // payload-then-wrapper pairs.
                case 0x126:
                    return this.Read((TorneVik.Common.RecurringChallenges.RecurringChallengeBuddiesResponse) obj, source);

                case 0x127:
                    return this.Read((Response<TorneVik.Common.RecurringChallenges.RecurringChallengeBuddiesResponse>) obj, source);

                case 0x128:
                    return this.Read((TorneVik.Common.RecurringChallenges.RecurringChallengeBuddyDto) obj, source);

                case 0x129:
                    return this.Read((TorneVik.Common.RecurringChallenges.RecurringChallengeDto) obj, source);

                case 0x12a:
                    return this.Read((TorneVik.Common.RecurringChallenges.RecurringChallengeFeaturedItemDto) obj, source);

                case 0x12b:
                    return this.Read((TorneVik.Common.RecurringChallenges.RecurringChallengeMilestoneDto) obj, source);

                case 300:
                    return this.Read((TorneVik.Common.RecurringChallenges.RecurringChallengeProgressEvent) obj, source);

                case 0x12d:
                    return this.Read((TorneVik.Common.RecurringChallenges.RecurringChallengeResponse) obj, source);

                case 0x12e:
                    return this.Read((Response<TorneVik.Common.RecurringChallenges.RecurringChallengeResponse>) obj, source);

                case 0x12f:
                    return this.Read((TorneVik.Common.RecurringChallenges.RecurringChallengeRewardClaimed) obj, source);

                case 0x130:
                    return this.Read((TorneVik.Common.RecurringChallenges.RecurringChallengesResponse) obj, source);

                case 0x131:
                    return this.Read((Response<TorneVik.Common.RecurringChallenges.RecurringChallengesResponse>) obj, source);

                // 0x132 to 0x13e (306 to 318) cover PrizeBoxes. Both the list-wrapping and
                // single-wrapping Response forms appear, at 0x134 (308) and 0x135 (309).
                case 0x132:
                    return this.Read((TorneVik.Common.PrizeBoxes.PrizeBoxContentDto) obj, source);

                case 0x133:
                    return this.Read((TorneVik.Common.PrizeBoxes.PrizeBoxDto) obj, source);

                case 0x134:
                    return this.Read((Response<List<TorneVik.Common.PrizeBoxes.PrizeBoxDto>>) obj, source);

                case 0x135:
                    return this.Read((Response<TorneVik.Common.PrizeBoxes.PrizeBoxDto>) obj, source);

                case 310:
                    return this.Read((TorneVik.Common.PrizeBoxes.PrizeBoxesResponse) obj, source);

                case 0x137:
                    return this.Read((Response<TorneVik.Common.PrizeBoxes.PrizeBoxesResponse>) obj, source);

                case 0x138:
                    return this.Read((TorneVik.Common.PrizeBoxes.PrizeBoxLootDto) obj, source);

                case 0x139:
                    return this.Read((TorneVik.Common.PrizeBoxes.PrizeBoxTypeDto) obj, source);

                case 0x13a:
                    return this.Read((Response<TorneVik.Common.PrizeBoxes.PrizeBoxTypeDto>) obj, source);

                case 0x13b:
                    return this.Read((TorneVik.Common.PrizeBoxes.PrizeBoxTypeResponse) obj, source);

                case 0x13c:
                    return this.Read((Response<TorneVik.Common.PrizeBoxes.PrizeBoxTypeResponse>) obj, source);

                case 0x13d:
                    return this.Read((TorneVik.Common.PrizeBoxes.PrizeBoxTypesResponse) obj, source);

                case 0x13e:
                    return this.Read((Response<TorneVik.Common.PrizeBoxes.PrizeBoxTypesResponse>) obj, source);

                case 0x13f:
                    return this.Read((TorneVik.Common.Presence.PresenceDto) obj, source);

                // Key 320 calls _320 uncast, between the presence key at 0x13f (319) and the buff
                // keys starting at 0x141 (321).
                case 320:
                    return this._320(obj, source);

                case 0x141:
                    return this.Read((TorneVik.Common.Modules.Buffs.BuffDto) obj, source);

                case 0x142:
                    return this.Read((Response<TorneVik.Common.Modules.Buffs.BuffDto>) obj, source);

                case 0x143:
                    return this.Read((TorneVik.Common.Modules.Buffs.BuffsManifest) obj, source);

                case 0x144:
                    return this.Read((Response<TorneVik.Common.Modules.Buffs.BuffsManifest>) obj, source);

                case 0x145:
                    return this.Read((TorneVik.Common.Modules.Buffs.UserBuffDto) obj, source);

                // 0x146 is 326 and wraps a list of user buffs. The single-buff wrapper is the next
                // key, 0x147 (327).
                case 0x146:
                    return this.Read((Response<List<TorneVik.Common.Modules.Buffs.UserBuffDto>>) obj, source);

                case 0x147:
                    return this.Read((Response<TorneVik.Common.Modules.Buffs.UserBuffDto>) obj, source);

                case 0x148:
                    return this.Read((TorneVik.Common.Modules.Buffs.UserBuffResponse) obj, source);

                case 0x149:
                    return this.Read((Response<TorneVik.Common.Modules.Buffs.UserBuffResponse>) obj, source);

                // Keys 330 through 0x14f (330 to 335) are six consecutive uncast calls, _330 to
                // _335.
                case 330:
                    return this._330(obj, source);

                case 0x14b:
                    return this._331(obj, source);

                case 0x14c:
                    return this._332(obj, source);

                case 0x14d:
                    return this._333(obj, source);

                case 0x14e:
                    return this._334(obj, source);

                case 0x14f:
                    return this._335(obj, source);

                // 0x150 to 0x15e (336 to 350) read the Legacy-prefixed WorldTourLeague types.
                // 0x15f to 0x16f (351 to 367) read the unprefixed ones. These are different CLR
                // types, so a legacy instance cannot pass through a newer key's cast.
                case 0x150:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague) obj, source);

                case 0x151:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueActiveSeasonResponse) obj, source);

                case 0x152:
                    return this.Read((Response<MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueActiveSeasonResponse>) obj, source);

                case 0x153:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueBadge) obj, source);

                case 340:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueClaimPrizeResponse) obj, source);

                case 0x155:
                    return this.Read((Response<MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueClaimPrizeResponse>) obj, source);

                case 0x156:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueIncrementRequest) obj, source);

                case 0x157:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeaguePlayerStatusResponse) obj, source);

                case 0x158:
                    return this.Read((Response<MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeaguePlayerStatusResponse>) obj, source);

                case 0x159:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeaguePrizeClaimRequest) obj, source);

                case 0x15a:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueSeason) obj, source);

                case 0x15b:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueSeasonMetadataResponse) obj, source);

                case 0x15c:
                    return this.Read((Response<MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueSeasonMetadataResponse>) obj, source);

                case 0x15d:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueSeasonPrizes) obj, source);

                case 0x15e:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueSeasonResults) obj, source);

                // 0x15f is 351, the first unprefixed WorldTourLeague key, immediately after the
                // last legacy one at 350.
                case 0x15f:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeague) obj, source);

                case 0x160:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueActiveSeasonResponse) obj, source);

                case 0x161:
                    return this.Read((Response<MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueActiveSeasonResponse>) obj, source);

                case 0x162:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueBadge) obj, source);

                case 0x163:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueCycleSchedule) obj, source);

                case 0x164:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueIncrementRequest) obj, source);

                case 0x165:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeaguePlayerCycleDto) obj, source);

                case 0x166:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeaguePlayerStatusResponse) obj, source);

                case 0x167:
                    return this.Read((Response<MeldeVex.Common.Models.WorldTourLeague.WorldTourLeaguePlayerStatusResponse>) obj, source);

                // Decimal 360 falls between 0x167 (359) and 0x169 (361) without breaking the
                // sequence.
                case 360:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeaguePrizeClaimRequest) obj, source);

                case 0x169:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueClaimPrizeResponse) obj, source);

                case 0x16a:
                    return this.Read((Response<MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueClaimPrizeResponse>) obj, source);

                case 0x16b:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueSeason) obj, source);

                case 0x16c:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueSeasonMetadataResponse) obj, source);

                case 0x16d:
                    return this.Read((Response<MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueSeasonMetadataResponse>) obj, source);

                case 0x16e:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueSeasonPrizes) obj, source);

                case 0x16f:
                    return this.Read((MeldeVex.Common.Models.WorldTourLeague.WorldTourLeagueSeasonResults) obj, source);

                case 0x170:
                    return this.Read((MeldeVex.Common.Models.VanityFrames.VanityFramesListResponse) obj, source);

                case 0x171:
                    return this.Read((Response<MeldeVex.Common.Models.VanityFrames.VanityFramesListResponse>) obj, source);

                // Key 370 calls _370, between the vanity frames wrapper at 0x171 (369) and the
                // tutorial model at 0x173 (371). 0x174 (372) is uncast again.
                case 370:
                    return this._370(obj, source);

                case 0x173:
                    return this.Read((MeldeVex.Common.Models.Tutorial.TutorialModel) obj, source);

                case 0x174:
                    return this._372(obj, source);

                case 0x175:
                    return this.Read((MeldeVex.Common.Models.Turn.SpinWheel) obj, source);

                case 0x176:
                    return this.Read((MeldeVex.Common.Models.Turn.Turn) obj, source);

                case 0x177:
                    return this.Read((MeldeVex.Common.Models.Turn.TurnAction) obj, source);

                // 0x178 to 0x18f (376 to 399) cover TurnBasedAsync. Legacy and current game types
                // sit in parallel, each with its own dictionary, list, and wrapper keys.
                case 0x178:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.CreateGameResponse) obj, source);

                case 0x179:
                    return this.Read((Response<MeldeVex.Common.Models.TurnBasedAsync.CreateGameResponse>) obj, source);

                case 0x17a:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.EndBonusRoundRequest) obj, source);

                case 0x17b:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.EndBonusRoundResponse) obj, source);

                case 0x17c:
                    return this.Read((Response<MeldeVex.Common.Models.TurnBasedAsync.EndBonusRoundResponse>) obj, source);

                // 0x17d is 381. It is a string-keyed dictionary of the same legacy game type that
                // key 1 reads singly.
                case 0x17d:
                    return this.Read((Dictionary<string, MeldeVex.Common.Models.TurnBasedAsync.LegacyTurnBasedGame>) obj, source);

                case 0x17e:
                    return this.Read((Response<MeldeVex.Common.Models.TurnBasedAsync.LegacyTurnBasedGame>) obj, source);

                case 0x17f:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.LegacyTurnBasedGameList) obj, source);

                case 0x180:
                    return this.Read((Response<MeldeVex.Common.Models.TurnBasedAsync.LegacyTurnBasedGameList>) obj, source);

                case 0x181:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.LegacyTurnBasedGameListItem) obj, source);

                case 0x182:
                    return this.Read((Dictionary<string, MeldeVex.Common.Models.TurnBasedAsync.LegacyTurnBasedGameListItem>) obj, source);

                case 0x183:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.TurnBasedGame) obj, source);

                case 0x184:
                    return this.Read((Response<MeldeVex.Common.Models.TurnBasedAsync.TurnBasedGame>) obj, source);

                case 0x185:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.TurnBasedGameConfig) obj, source);

                case 390:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.TurnBasedGameCreateRequest) obj, source);

                case 0x187:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.TurnBasedGameList) obj, source);

                case 0x188:
                    return this.Read((Response<MeldeVex.Common.Models.TurnBasedAsync.TurnBasedGameList>) obj, source);

                case 0x189:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.TurnBasedGameListItem) obj, source);

                case 0x18a:
                    return this.Read((Dictionary<string, MeldeVex.Common.Models.TurnBasedAsync.TurnBasedGameListItem>) obj, source);

                case 0x18b:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.TurnBasedGameListRequest) obj, source);

                case 0x18c:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.TurnBasedPlayer) obj, source);

                case 0x18d:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.TurnBasedRoundResult) obj, source);

                case 0x18e:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.TurnCreateRequest) obj, source);

                // 0x18f is 399. This surrogate type is dispatched like any other entry: by its own
                // cast and the Read overload for its exact type.
                case 0x18f:
                    return this.Read((MeldeVex.Common.Models.TurnBasedAsync.TurnCreateRequestSurrogate) obj, source);

                // Decimal 400 starts the Tournaments group, which runs through 0x1a1 (417).
                case 400:
                    return this.Read((MeldeVex.Common.Models.Tournaments.GetPendingTournamentWinNotificationsResponse) obj, source);

                case 0x191:
                    return this.Read((Response<MeldeVex.Common.Models.Tournaments.GetPendingTournamentWinNotificationsResponse>) obj, source);

                case 0x192:
                    return this.Read((MeldeVex.Common.Models.Tournaments.GetStandingsResponse) obj, source);

                // 0x193 is 403. The dictionary sits between its value type at 402 and that type's
                // Response wrapper at 404. The three shapes are independent keys.
                case 0x193:
                    return this.Read((Dictionary<string, MeldeVex.Common.Models.Tournaments.GetStandingsResponse>) obj, source);

                case 0x194:
                    return this.Read((Response<MeldeVex.Common.Models.Tournaments.GetStandingsResponse>) obj, source);

                case 0x195:
                    return this.Read((MeldeVex.Common.Models.Tournaments.GetTournamentResponse) obj, source);

                case 0x196:
                    return this.Read((Dictionary<string, MeldeVex.Common.Models.Tournaments.GetTournamentResponse>) obj, source);

                case 0x197:
                    return this.Read((Response<MeldeVex.Common.Models.Tournaments.GetTournamentResponse>) obj, source);

                case 0x198:
                    return this.Read((MeldeVex.Common.Models.Tournaments.ListTournamentsResponse) obj, source);

                case 0x199:
                    return this.Read((Response<MeldeVex.Common.Models.Tournaments.ListTournamentsResponse>) obj, source);

                case 0x19a:
                    return this.Read((MeldeVex.Common.Models.Tournaments.PrizeRankStanding) obj, source);

                case 0x19b:
                    return this.Read((MeldeVex.Common.Models.Tournaments.TournamentHeader) obj, source);

                case 0x19c:
                    return this.Read((Dictionary<string, MeldeVex.Common.Models.Tournaments.TournamentHeader>) obj, source);

                case 0x19d:
                    return this.Read((MeldeVex.Common.Models.Tournaments.TournamentRankPrize) obj, source);

                // 0x19e is 414 (256 + 158) and calls _414.
                case 0x19e:
                    return this._414(obj, source);

                case 0x19f:
                    return this.Read((MeldeVex.Common.Models.Tournaments.TournamentShowEntryFee) obj, source);

                case 0x1a0:
                    return this.Read((MeldeVex.Common.Models.Tournaments.TournamentWinResult) obj, source);

                case 0x1a1:
                    return this.Read((MeldeVex.Common.Models.Tournaments.WheelTournamentPlayer) obj, source);

                // 0x1a2 and 0x1a3 (418 and 419) read the PrizeTiers types. Key 420 is uncast.
                case 0x1a2:
                    return this.Read((MeldeVex.Common.Models.Tournaments.PrizeTiers.PrizeTier) obj, source);

                case 0x1a3:
                    return this.Read((MeldeVex.Common.Models.Tournaments.PrizeTiers.PrizeTierClaim) obj, source);

                case 420:
                    return this._420(obj, source);

                // 0x1a5 to 0x1b0 (421 to 432) cover Leagues. The dictionary of user progress at
                // 0x1aa (426) is a separate key from the single progress type at 425.
                case 0x1a5:
                    return this.Read((MeldeVex.Common.Models.Tournaments.Leagues.ClaimLeaguePrizesResponse) obj, source);

                case 0x1a6:
                    return this.Read((MeldeVex.Common.Models.Tournaments.Leagues.GetCurrentTournamentLeagueSeasonResponse) obj, source);

                case 0x1a7:
                    return this.Read((Response<MeldeVex.Common.Models.Tournaments.Leagues.GetCurrentTournamentLeagueSeasonResponse>) obj, source);

                case 0x1a8:
                    return this.Read((MeldeVex.Common.Models.Tournaments.Leagues.LeagueSeasonResult) obj, source);

                case 0x1a9:
                    return this.Read((MeldeVex.Common.Models.Tournaments.Leagues.LeagueUserProgress) obj, source);

                case 0x1aa:
                    return this.Read((Dictionary<string, MeldeVex.Common.Models.Tournaments.Leagues.LeagueUserProgress>) obj, source);

                case 0x1ab:
                    return this.Read((Response<MeldeVex.Common.Models.Tournaments.Leagues.LeagueUserProgress>) obj, source);

                case 0x1ac:
                    return this.Read((MeldeVex.Common.Models.Tournaments.Leagues.ScoreBonus) obj, source);

                case 0x1ad:
                    return this.Read((MeldeVex.Common.Models.Tournaments.Leagues.TournamentLeagueMedal) obj, source);

                case 430:
                    return this.Read((MeldeVex.Common.Models.Tournaments.Leagues.TournamentLeagueSeason) obj, source);

                case 0x1af:
                    return this.Read((MeldeVex.Common.Models.Tournaments.Leagues.TournamentLeagueSeasonAndProgress) obj, source);

                case 0x1b0:
                    return this.Read((MeldeVex.Common.Models.Tournaments.Leagues.TournamentLeagueTier) obj, source);

                // 0x1b1 to 0x1b8 (433 to 440) cover SuggestedUsers, and 0x1b9 to 0x1be (441 to
                // 446) cover Stats.
                case 0x1b1:
                    return this.Read((MeldeVex.Common.Models.SuggestedUsers.SpecialContestantResponse) obj, source);

                case 0x1b2:
                    return this.Read((Response<MeldeVex.Common.Models.SuggestedUsers.SpecialContestantResponse>) obj, source);

                case 0x1b3:
                    return this.Read((MeldeVex.Common.Models.SuggestedUsers.SuggestedUser) obj, source);

                case 0x1b4:
                    return this.Read((MeldeVex.Common.Models.SuggestedUsers.SuggestedUsersQueueModel) obj, source);

                case 0x1b5:
                    return this.Read((MeldeVex.Common.Models.SuggestedUsers.SuggestedUsersRefreshRequest) obj, source);

                case 0x1b6:
                    return this.Read((MeldeVex.Common.Models.SuggestedUsers.SuggestedUsersResponse) obj, source);

                case 0x1b7:
                    return this.Read((Response<MeldeVex.Common.Models.SuggestedUsers.SuggestedUsersResponse>) obj, source);

                case 0x1b8:
                    return this.Read((MeldeVex.Common.Models.SuggestedUsers.Trait) obj, source);

                case 0x1b9:
                    return this.Read((MeldeVex.Common.Models.Stats.RoundStats) obj, source);

                case 0x1ba:
                    return this.Read((MeldeVex.Common.Models.Stats.StandardRoundStats) obj, source);

                case 0x1bb:
                    return this.Read((MeldeVex.Common.Models.Stats.WheelPvPStatisticsDocument) obj, source);

                case 0x1bc:
                    return this.Read((Response<MeldeVex.Common.Models.Stats.WheelPvPStatisticsDocument>) obj, source);

                case 0x1bd:
                    return this.Read((MeldeVex.Common.Models.Stats.WheelUserDailyStats) obj, source);

                case 0x1be:
                    return this.Read((MeldeVex.Common.Models.Stats.WheelUserStats) obj, source);

                // 0x1bf to 0x1ce (447 to 462) cover the Social namespace. Most entries are payload
                // and wrapper pairs, such as 450 and 451.
                case 0x1bf:
                    return this.Read((MeldeVex.Common.Models.Social.FriendGiftRequest) obj, source);

                case 0x1c0:
                    return this.Read((MeldeVex.Common.Models.Social.FriendRequest) obj, source);

                case 0x1c1:
                    return this.Read((MeldeVex.Common.Models.Social.FriendRequestInvite) obj, source);

                case 0x1c2:
                    return this.Read((MeldeVex.Common.Models.Social.FriendRequestsResponse) obj, source);

                case 0x1c3:
                    return this.Read((Response<MeldeVex.Common.Models.Social.FriendRequestsResponse>) obj, source);

                case 0x1c4:
                    return this.Read((MeldeVex.Common.Models.Social.FriendshipsResponse) obj, source);

                case 0x1c5:
                    return this.Read((Response<MeldeVex.Common.Models.Social.FriendshipsResponse>) obj, source);

                case 0x1c6:
                    return this.Read((MeldeVex.Common.Models.Social.OpenGiftsResponse) obj, source);

                case 0x1c7:
                    return this.Read((Response<MeldeVex.Common.Models.Social.OpenGiftsResponse>) obj, source);

                case 0x1c8:
                    return this.Read((MeldeVex.Common.Models.Social.SocialFriend) obj, source);

                case 0x1c9:
                    return this.Read((MeldeVex.Common.Models.Social.SocialGiftDto) obj, source);

                case 0x1ca:
                    return this.Read((MeldeVex.Common.Models.Social.SocialGiftInboxResponse) obj, source);

                case 0x1cb:
                    return this.Read((Response<MeldeVex.Common.Models.Social.SocialGiftInboxResponse>) obj, source);

                case 460:
                    return this.Read((MeldeVex.Common.Models.Social.SuggestedFriend) obj, source);

                case 0x1cd:
                    return this.Read((MeldeVex.Common.Models.Social.SuggestedFriendsResponse) obj, source);

                case 0x1ce:
                    return this.Read((Response<MeldeVex.Common.Models.Social.SuggestedFriendsResponse>) obj, source);

                // 0x1cf to 0x1d8 (463 to 472) cover Shows. The response and its Base-suffixed
                // counterpart, at 470 and 472, are separate entries with separate overloads.
                case 0x1cf:
                    return this.Read((MeldeVex.Common.Models.Shows.ActiveCheckResponse) obj, source);

                case 0x1d0:
                    return this.Read((Response<MeldeVex.Common.Models.Shows.ActiveCheckResponse>) obj, source);

                case 0x1d1:
                    return this.Read((MeldeVex.Common.Models.Shows.MidShowRequest) obj, source);

                case 0x1d2:
                    return this.Read((MeldeVex.Common.Models.Shows.Show) obj, source);

                case 0x1d3:
                    return this.Read((Response<MeldeVex.Common.Models.Shows.Show>) obj, source);

                case 0x1d4:
                    return this.Read((MeldeVex.Common.Models.Shows.ShowCreateRequest) obj, source);

                case 0x1d5:
                    return this.Read((MeldeVex.Common.Models.Shows.ShowEndRequest) obj, source);

                case 470:
                    return this.Read((MeldeVex.Common.Models.Shows.ShowEndResponse) obj, source);

                case 0x1d7:
                    return this.Read((Response<MeldeVex.Common.Models.Shows.ShowEndResponse>) obj, source);

                case 0x1d8:
                    return this.Read((MeldeVex.Common.Models.Shows.ShowEndResponseBase) obj, source);

                // 0x1d9 is 473 and calls _473, between the Shows group and the Prizes group that
                // starts at 0x1da (474).
                case 0x1d9:
                    return this._473(obj, source);

                case 0x1da:
                    return this.Read((MeldeVex.Common.Models.Shows.Prizes.CollectibleDropConfiguration) obj, source);

                case 0x1db:
                    return this.Read((MeldeVex.Common.Models.Shows.Prizes.RollHistory) obj, source);

                case 0x1dc:
                    return this.Read((MeldeVex.Common.Models.Shows.Prizes.ShowLootConfigDto) obj, source);

                case 0x1dd:
                    return this.Read((Response<MeldeVex.Common.Models.Shows.Prizes.ShowLootConfigDto>) obj, source);

                case 0x1de:
                    return this.Read((MeldeVex.Common.Models.Shows.Prizes.ShowPrizeDrops) obj, source);

                case 0x1df:
                    return this.Read((MeldeVex.Common.Models.Shows.Prizes.ShowPrizeDropsSurrogate) obj, source);

                case 480:
                    return this.Read((MeldeVex.Common.Models.Shows.Prizes.WedgeLootConfigDto) obj, source);

                case 0x1e1:
                    return this.Read((MeldeVex.Common.Models.Shows.Prizes.WeightedPrizeDrop) obj, source);

                case 0x1e2:
                    return this.Read((MeldeVex.Common.Models.Shows.Prizes.WeightedPrizeDropCategory) obj, source);

                // 0x1e3 to 0x1e8 (483 to 488) read the round and round-record types. Each variant
                // has its own key, so a variant instance sent with another variant's key fails the
                // cast unless one type derives from the other.
                case 0x1e3:
                    return this.Read((MeldeVex.Common.Models.Round.BonusRound) obj, source);

                case 0x1e4:
                    return this.Read((MeldeVex.Common.Models.Round.RoundBase) obj, source);

                case 0x1e5:
                    return this.Read((MeldeVex.Common.Models.Round.StandardRound) obj, source);

                case 0x1e6:
                    return this.Read((MeldeVex.Common.Models.RoundRecord.RoundRecord) obj, source);

                case 0x1e7:
                    return this.Read((MeldeVex.Common.Models.RoundRecord.RoundRecordBonus) obj, source);

                case 0x1e8:
                    return this.Read((MeldeVex.Common.Models.RoundRecord.RoundRecordStandard) obj, source);

                case 0x1e9:
                    return this.Read((MeldeVex.Common.Models.PuzzleVote.VoteRequest) obj, source);

                // Decimal 490 starts PuzzleShare, which runs to 0x1f6 (502). Both list and single
                // Response wrappers of the shared puzzle appear at 0x1f1 (497) and 0x1f2 (498).
                case 490:
                    return this.Read((MeldeVex.Common.Models.PuzzleShare.ClueListsResponse) obj, source);

                case 0x1eb:
                    return this.Read((Response<MeldeVex.Common.Models.PuzzleShare.ClueListsResponse>) obj, source);

                case 0x1ec:
                    return this.Read((MeldeVex.Common.Models.PuzzleShare.CompleteSharedPuzzleRequest) obj, source);

                case 0x1ed:
                    return this.Read((MeldeVex.Common.Models.PuzzleShare.CompleteSharedPuzzleResponse) obj, source);

                case 0x1ee:
                    return this.Read((Response<MeldeVex.Common.Models.PuzzleShare.CompleteSharedPuzzleResponse>) obj, source);

                case 0x1ef:
                    return this.Read((MeldeVex.Common.Models.PuzzleShare.CreateSharedPuzzleRequest) obj, source);

                case 0x1f0:
                    return this.Read((MeldeVex.Common.Models.PuzzleShare.SharedPuzzle) obj, source);

                case 0x1f1:
                    return this.Read((Response<List<MeldeVex.Common.Models.PuzzleShare.SharedPuzzle>>) obj, source);

                case 0x1f2:
                    return this.Read((Response<MeldeVex.Common.Models.PuzzleShare.SharedPuzzle>) obj, source);

                case 0x1f3:
                    return this.Read((MeldeVex.Common.Models.PuzzleShare.SharedPuzzleInviteRequest) obj, source);

                case 500:
                    return this.Read((MeldeVex.Common.Models.PuzzleShare.SharedPuzzleShowResponse) obj, source);

                case 0x1f5:
                    return this.Read((Response<MeldeVex.Common.Models.PuzzleShare.SharedPuzzleShowResponse>) obj, source);

                case 0x1f6:
                    return this.Read((MeldeVex.Common.Models.PuzzleShare.UpdateSharedPuzzleRequest) obj, source);

                // 0x1f7 to 0x1fe (503 to 510) cover Profiles, and 0x1ff (511) starts
                // Notifications.
                case 0x1f7:
                    return this.Read((MeldeVex.Common.Models.Profiles.EquipVanityItemsRequest) obj, source);

                case 0x1f8:
                    return this.Read((MeldeVex.Common.Models.Profiles.GetPlayerProfileResponse) obj, source);

                case 0x1f9:
                    return this.Read((Response<MeldeVex.Common.Models.Profiles.GetPlayerProfileResponse>) obj, source);

                case 0x1fa:
                    return this.Read((MeldeVex.Common.Models.Profiles.GetVanityItemsResponse) obj, source);

                case 0x1fb:
                    return this.Read((Response<MeldeVex.Common.Models.Profiles.GetVanityItemsResponse>) obj, source);

                case 0x1fc:
                    return this.Read((MeldeVex.Common.Models.Profiles.UsersVipStatusDto) obj, source);

                case 0x1fd:
                    return this.Read((Response<MeldeVex.Common.Models.Profiles.UsersVipStatusDto>) obj, source);

                case 0x1fe:
                    return this.Read((MeldeVex.Common.Models.Profiles.VanityItems) obj, source);

                case 0x1ff:
                    return this.Read((MeldeVex.Common.Models.Notifications.Notification) obj, source);

                case 0x200:
                    return this.Read((MeldeVex.Common.Models.Notifications.NotificationInfo) obj, source);

                // 0x201 is 513 and calls _513 uncast.
                case 0x201:
                    return this._513(obj, source);

                // 0x202 to 0x206 (514 to 518) cover Locations. Whether LocationKey is a reference
                // or value type decides how a null obj behaves at this cast. Unboxing null to a
                // value type throws, while a null reference passes through.
                case 0x202:
                    return this.Read((MeldeVex.Common.Models.Locations.GetLocationsResponse) obj, source);

                case 0x203:
                    return this.Read((Response<MeldeVex.Common.Models.Locations.GetLocationsResponse>) obj, source);

                case 0x204:
                    return this.Read((MeldeVex.Common.Models.Locations.Location) obj, source);

                case 0x205:
                    return this.Read((MeldeVex.Common.Models.Locations.LocationKey) obj, source);

                case 0x206:
                    return this.Read((MeldeVex.Common.Models.Locations.SpecialLocation) obj, source);

                case 0x207:
                    return this.Read((MeldeVex.Common.Models.Leaderboards.GetLeaderboardResponse) obj, source);

                case 520:
                    return this.Read((Response<MeldeVex.Common.Models.Leaderboards.GetLeaderboardResponse>) obj, source);

                case 0x209:
                    return this.Read((MeldeVex.Common.Models.Leaderboards.LeaderboardEntry) obj, source);

                // 0x20a is 522. This dictionary maps each string to a whole list of entries, so
                // the cast must match both the dictionary and the nested List type argument.
                case 0x20a:
                    return this.Read((Dictionary<string, List<MeldeVex.Common.Models.Leaderboards.LeaderboardEntry>>) obj, source);

                // 0x20b is 523 and calls _523, between the leaderboard dictionary at 522 and the
                // leaderboard request at 524.
                case 0x20b:
                    return this._523(obj, source);

                case 0x20c:
                    return this.Read((MeldeVex.Common.Models.Leaderboards.LeaderboardRequest) obj, source);

                case 0x20d:
                    return this.Read((MeldeVex.Common.Models.Inventory.GetAllPossibleInventoryResponse) obj, source);

                case 0x20e:
                    return this.Read((Response<MeldeVex.Common.Models.Inventory.GetAllPossibleInventoryResponse>) obj, source);

                case 0x20f:
                    return this.Read((MeldeVex.Common.Models.Inventory.Inventory) obj, source);

                case 0x210:
                    return this.Read((Response<MeldeVex.Common.Models.Inventory.Inventory>) obj, source);

                case 0x211:
                    return this.Read((MeldeVex.Common.Models.Inventory.InventoryItem) obj, source);

                // Decimal 530 sits inside the Inventory run from 0x20d (525) to 0x224 (548). The
                // Legacy-prefixed inventory types there run from 530 to 540.
                case 530:
                    return this.Read((MeldeVex.Common.Models.Inventory.LegacyCollectible) obj, source);

                case 0x213:
                    return this.Read((MeldeVex.Common.Models.Inventory.LegacyDiamond) obj, source);

                case 0x214:
                    return this.Read((MeldeVex.Common.Models.Inventory.LegacyDollar) obj, source);

                case 0x215:
                    return this.Read((MeldeVex.Common.Models.Inventory.GiftBoxItem) obj, source);

                case 0x216:
                    return this.Read((MeldeVex.Common.Models.Inventory.LegacyH2HCurrency) obj, source);

                case 0x217:
                    return this.Read((MeldeVex.Common.Models.Inventory.LegacyHint) obj, source);

                case 0x218:
                    return this.Read((MeldeVex.Common.Models.Inventory.LegacyRemoveAds) obj, source);

                case 0x219:
                    return this.Read((MeldeVex.Common.Models.Inventory.LegacyTicket) obj, source);

                case 0x21a:
                    return this.Read((MeldeVex.Common.Models.Inventory.LegacyTicketCapIncrease) obj, source);

                case 0x21b:
                    return this.Read((MeldeVex.Common.Models.Inventory.LegacyVanityFrame) obj, source);

                case 540:
                    return this.Read((MeldeVex.Common.Models.Inventory.LegacyXP) obj, source);

                case 0x21d:
                    return this.Read((MeldeVex.Common.Models.Inventory.PeriodicGrantDto) obj, source);

                case 0x21e:
                    return this.Read((MeldeVex.Common.Models.Inventory.PeriodicGrantsResponse) obj, source);

                case 0x21f:
                    return this.Read((Response<MeldeVex.Common.Models.Inventory.PeriodicGrantsResponse>) obj, source);

                case 0x220:
                    return this.Read((MeldeVex.Common.Models.Inventory.WheelCommodityDto) obj, source);

                // 0x221 (545) and 0x222 (546) read a list and a string-keyed dictionary of
                // WheelCommodityDto. Both are separate from the bare type at 0x220 (544).
                case 0x221:
                    return this.Read((List<MeldeVex.Common.Models.Inventory.WheelCommodityDto>) obj, source);

                case 0x222:
                    return this.Read((Dictionary<string, MeldeVex.Common.Models.Inventory.WheelCommodityDto>) obj, source);

                // 0x223 is 547 and closes the generic manifest over WheelCommodityDto. The same
                // generic closed over CommodityDto is key 0x3e (62), and the two are not
                // interchangeable.
                case 0x223:
                    return this.Read((TorneVik.Common.CommodityManifestResponse<MeldeVex.Common.Models.Inventory.WheelCommodityDto>) obj, source);

                case 0x224:
                    return this.Read((Response<TorneVik.Common.CommodityManifestResponse<MeldeVex.Common.Models.Inventory.WheelCommodityDto>>) obj, source);

                // 0x225 to 0x229 (549 to 553) cover HeadToHead, and 0x22a to 0x236 (554 to 566)
                // cover GiftBox.
                case 0x225:
                    return this.Read((MeldeVex.Common.Models.HeadToHead.MetaGamePlayerStatus) obj, source);

                case 550:
                    return this.Read((MeldeVex.Common.Models.HeadToHead.MetaGameRank) obj, source);

                case 0x227:
                    return this.Read((MeldeVex.Common.Models.HeadToHead.MetaGameRankConfig) obj, source);

                case 0x228:
                    return this.Read((MeldeVex.Common.Models.HeadToHead.MetaGameStatusResponse) obj, source);

                case 0x229:
                    return this.Read((Response<MeldeVex.Common.Models.HeadToHead.MetaGameStatusResponse>) obj, source);

                case 0x22a:
                    return this.Read((MeldeVex.Common.Models.GiftBox.GiftBoxConfigDto) obj, source);

                case 0x22b:
                    return this.Read((MeldeVex.Common.Models.GiftBox.GiftBoxListResponse) obj, source);

                case 0x22c:
                    return this.Read((Response<MeldeVex.Common.Models.GiftBox.GiftBoxListResponse>) obj, source);

                case 0x22d:
                    return this.Read((MeldeVex.Common.Models.GiftBox.GiftBoxOpenRequest) obj, source);

                case 0x22e:
                    return this.Read((MeldeVex.Common.Models.GiftBox.GiftBoxOpenResponse) obj, source);

                case 0x22f:
                    return this.Read((Response<MeldeVex.Common.Models.GiftBox.GiftBoxOpenResponse>) obj, source);

                case 0x230:
                    return this.Read((MeldeVex.Common.Models.GiftBox.LootCategory) obj, source);

                case 0x231:
                    return this.Read((MeldeVex.Common.Models.GiftBox.LootCommodity) obj, source);

                case 0x232:
                    return this.Read((MeldeVex.Common.Models.GiftBox.StreakMechanic) obj, source);

                case 0x233:
                    return this.Read((MeldeVex.Common.Models.GiftBox.StreakResponse) obj, source);

                case 0x234:
                    return this.Read((Response<MeldeVex.Common.Models.GiftBox.StreakResponse>) obj, source);

                case 0x235:
                    return this.Read((MeldeVex.Common.Models.GiftBox.StreaksResponse) obj, source);

                case 0x236:
                    return this.Read((Response<MeldeVex.Common.Models.GiftBox.StreaksResponse>) obj, source);

                case 0x237:
                    return this.Read((MeldeVex.Common.Models.Game.BasePlayer) obj, source);

                case 0x238:
                    return this.Read((Response<List<MeldeVex.Common.Models.Game.BasePlayer>>) obj, source);

                // 0x239 is 569 and calls _569, between the list-of-players wrapper at 568 and the
                // Player type at 570.
                case 0x239:
                    return this._569(obj, source);

                case 0x23a:
                    return this.Read((MeldeVex.Common.Models.Game.Player) obj, source);

                // 0x23b is 571. This dictionary is keyed by int, unlike the string-keyed
                // dictionaries elsewhere here, so a Dictionary<string, Player> would fail this
                // cast.
                case 0x23b:
                    return this.Read((Dictionary<int, MeldeVex.Common.Models.Game.Player>) obj, source);

                case 0x23c:
                    return this.Read((MeldeVex.Common.Models.Game.Prize) obj, source);

                case 0x23d:
                    return this.Read((MeldeVex.Common.Models.Game.PrizeResponse) obj, source);

                case 0x23e:
                    return this.Read((MeldeVex.Common.Models.Game.Puzzle) obj, source);

                case 0x23f:
                    return this.Read((MeldeVex.Common.Models.Game.Slice) obj, source);

                // 0x240 to 0x243 (576 to 579) are four uncast calls, followed by a cast read at
                // 580.
                case 0x240:
                    return this._576(obj, source);

                case 0x241:
                    return this._577(obj, source);

                case 0x242:
                    return this._578(obj, source);

                case 0x243:
                    return this._579(obj, source);

                case 580:
                    return this.Read((MeldeVex.Common.Models.Game.SurpriseWedgeReplacement) obj, source);

                case 0x245:
                    return this.Read((MeldeVex.Common.Models.Game.Wheel) obj, source);

                case 0x246:
                    return this.Read((Response<MeldeVex.Common.Models.Game.Wheel>) obj, source);

                // 0x247 to 0x249 (583 to 585) cover the Friends namespace, and 0x24a to 0x250 (586
                // to 592) cover FastPlay, with 0x24d (589) uncast.
                case 0x247:
                    return this.Read((MeldeVex.Common.Models.Friends.FacebookFriend) obj, source);

                case 0x248:
                    return this.Read((MeldeVex.Common.Models.Friends.ListFacebookFriendsResponse) obj, source);

                case 0x249:
                    return this.Read((Response<MeldeVex.Common.Models.Friends.ListFacebookFriendsResponse>) obj, source);

                case 0x24a:
                    return this.Read((MeldeVex.Common.Models.FastPlay.FastPlayEntriesResponse) obj, source);

                case 0x24b:
                    return this.Read((Response<MeldeVex.Common.Models.FastPlay.FastPlayEntriesResponse>) obj, source);

                case 0x24c:
                    return this.Read((MeldeVex.Common.Models.FastPlay.FastPlayPlayerEntryDto) obj, source);

                case 0x24d:
                    return this._589(obj, source);

                case 590:
                    return this.Read((MeldeVex.Common.Models.FastPlay.FastPlayTierDto) obj, source);

                case 0x24f:
                    return this.Read((MeldeVex.Common.Models.FastPlay.FastPlayTiersResponse) obj, source);

                case 0x250:
                    return this.Read((Response<MeldeVex.Common.Models.FastPlay.FastPlayTiersResponse>) obj, source);

                // 0x251 to 0x259 (593 to 601) cover Crafting. Each of two plan types has separate
                // list and single Response keys.
                case 0x251:
                    return this.Read((MeldeVex.Common.Models.Crafting.PrizePlanDto) obj, source);

                case 0x252:
                    return this.Read((Response<List<MeldeVex.Common.Models.Crafting.PrizePlanDto>>) obj, source);

                case 0x253:
                    return this.Read((Response<MeldeVex.Common.Models.Crafting.PrizePlanDto>) obj, source);

                case 0x254:
                    return this.Read((MeldeVex.Common.Models.Crafting.PrizePlanPrizesDto) obj, source);

                case 0x255:
                    return this.Read((Response<List<MeldeVex.Common.Models.Crafting.PrizePlanPrizesDto>>) obj, source);

                case 0x256:
                    return this.Read((Response<MeldeVex.Common.Models.Crafting.PrizePlanPrizesDto>) obj, source);

                case 0x257:
                    return this.Read((MeldeVex.Common.Models.Crafting.PrizePlansManifest) obj, source);

                case 600:
                    return this.Read((Response<MeldeVex.Common.Models.Crafting.PrizePlansManifest>) obj, source);

                case 0x259:
                    return this.Read((MeldeVex.Common.Models.Crafting.RecipeDto) obj, source);

                case 0x25a:
                    return this.Read((MeldeVex.Common.Models.Configuration.Configuration) obj, source);

                case 0x25b:
                    return this.Read((Response<MeldeVex.Common.Models.Configuration.Configuration>) obj, source);

                // 0x25c to 0x267 (604 to 615) cover the Commodity models namespace. Key 0x260
                // (608) is uncast.
                case 0x25c:
                    return this.Read((MeldeVex.Common.Models.Commodity.Commodity) obj, source);

                case 0x25d:
                    return this.Read((MeldeVex.Common.Models.Commodity.Cost) obj, source);

                case 0x25e:
                    return this.Read((MeldeVex.Common.Models.Commodity.LegacyStore) obj, source);

                case 0x25f:
                    return this.Read((Response<MeldeVex.Common.Models.Commodity.LegacyStore>) obj, source);

                case 0x260:
                    return this._608(obj, source);

                case 0x261:
                    return this.Read((MeldeVex.Common.Models.Commodity.Purchase) obj, source);

                case 610:
                    return this.Read((Response<MeldeVex.Common.Models.Commodity.Purchase>) obj, source);

                case 0x263:
                    return this.Read((MeldeVex.Common.Models.Commodity.PurchaseWithCommodityRequest) obj, source);

                // Fully qualifying this PurchaseRequest at 0x264 (612) fixes its meaning
                // regardless of what the short name PurchaseRequest at 0x4b (75) binds to through
                // lookup.
                case 0x264:
                    return this.Read((MeldeVex.Common.Models.Commodity.PurchaseRequest) obj, source);

                case 0x265:
                    return this.Read((MeldeVex.Common.Models.Commodity.Sale) obj, source);

                case 0x266:
                    return this.Read((MeldeVex.Common.Models.Commodity.Store) obj, source);

                case 0x267:
                    return this.Read((Response<MeldeVex.Common.Models.Commodity.Store>) obj, source);

                // 0x268 to 0x271 (616 to 625) cover CollectiblePrizes, ending with a response type
                // and its surrogate as separate keys.
                case 0x268:
                    return this.Read((MeldeVex.Common.Models.CollectiblePrizes.ClaimGachaPrizeRequest) obj, source);

                case 0x269:
                    return this.Read((MeldeVex.Common.Models.CollectiblePrizes.CollectibleReward) obj, source);

                case 0x26a:
                    return this.Read((MeldeVex.Common.Models.CollectiblePrizes.CollectibleRewardCollection) obj, source);

                case 0x26b:
                    return this.Read((MeldeVex.Common.Models.CollectiblePrizes.CurrentRewardsResponse) obj, source);

                case 620:
                    return this.Read((Response<MeldeVex.Common.Models.CollectiblePrizes.CurrentRewardsResponse>) obj, source);

                case 0x26d:
                    return this.Read((MeldeVex.Common.Models.CollectiblePrizes.ExchangeCollectibleSetRequest) obj, source);

                case 0x26e:
                    return this.Read((MeldeVex.Common.Models.CollectiblePrizes.ExchangeCollectibleSetResponse) obj, source);

                case 0x26f:
                    return this.Read((Response<MeldeVex.Common.Models.CollectiblePrizes.ExchangeCollectibleSetResponse>) obj, source);

                case 0x270:
                    return this.Read((MeldeVex.Common.Models.CollectiblePrizes.GachaPrizeResponse) obj, source);

                case 0x271:
                    return this.Read((MeldeVex.Common.Models.CollectiblePrizes.GachaPrizeResponseSurrogate) obj, source);

                case 0x272:
                    return this.Read((MeldeVex.Common.Models.ClubFeed.ClubNewsfeedItemDto) obj, source);

                // 0x273 is 627 and calls _627 uncast, inside the ClubFeed group at 626 to 629.
                case 0x273:
                    return this._627(obj, source);

                case 0x274:
                    return this.Read((MeldeVex.Common.Models.ClubFeed.ClubNewsfeedResponse) obj, source);

                case 0x275:
                    return this.Read((Response<MeldeVex.Common.Models.ClubFeed.ClubNewsfeedResponse>) obj, source);

                // 0x276 to 0x27e (630 to 638) cover ClubDonations, and 0x27f to 0x286 (639 to 646)
                // cover ClubChat.
                case 0x276:
                    return this.Read((MeldeVex.Common.Models.ClubDonations.ClubDonationsConfigDto) obj, source);

                case 0x277:
                    return this.Read((MeldeVex.Common.Models.ClubDonations.CreateDonationRequest) obj, source);

                case 0x278:
                    return this.Read((MeldeVex.Common.Models.ClubDonations.DonationRequestDto) obj, source);

                case 0x279:
                    return this.Read((Response<MeldeVex.Common.Models.ClubDonations.DonationRequestDto>) obj, source);

                case 0x27a:
                    return this.Read((MeldeVex.Common.Models.ClubDonations.DonationRequestsResponse) obj, source);

                case 0x27b:
                    return this.Read((Response<MeldeVex.Common.Models.ClubDonations.DonationRequestsResponse>) obj, source);

                case 0x27c:
                    return this.Read((MeldeVex.Common.Models.ClubDonations.FulfillDonationRequest) obj, source);

                case 0x27d:
                    return this.Read((MeldeVex.Common.Models.ClubDonations.FulfillDonationResponse) obj, source);

                case 0x27e:
                    return this.Read((Response<MeldeVex.Common.Models.ClubDonations.FulfillDonationResponse>) obj, source);

                case 0x27f:
                    return this.Read((MeldeVex.Common.Models.ClubChat.AddMessageRequest) obj, source);

                case 0x280:
                    return this.Read((MeldeVex.Common.Models.ClubChat.ClubChatDto) obj, source);

                case 0x281:
                    return this.Read((Response<MeldeVex.Common.Models.ClubChat.ClubChatDto>) obj, source);

                case 0x282:
                    return this.Read((MeldeVex.Common.Models.ClubChat.ClubChatListMessagesRequest) obj, source);

                case 0x283:
                    return this.Read((MeldeVex.Common.Models.ClubChat.ClubMembersOnlineResponse) obj, source);

                case 0x284:
                    return this.Read((Response<MeldeVex.Common.Models.ClubChat.ClubMembersOnlineResponse>) obj, source);

                case 0x285:
                    return this.Read((MeldeVex.Common.Models.ClubChat.ListClubChatResponse) obj, source);

                case 0x286:
                    return this.Read((Response<MeldeVex.Common.Models.ClubChat.ListClubChatResponse>) obj, source);

                // 0x287 to 0x28e (647 to 654) cover Chat and Category, and 0x28f (655) is the
                // single Bots entry.
                case 0x287:
                    return this.Read((MeldeVex.Common.Models.Chat.ConversationDto) obj, source);

                case 0x288:
                    return this.Read((MeldeVex.Common.Models.Chat.ListConversationsResponse) obj, source);

                case 0x289:
                    return this.Read((Response<MeldeVex.Common.Models.Chat.ListConversationsResponse>) obj, source);

                case 0x28a:
                    return this.Read((MeldeVex.Common.Models.Category.CategoryBoostRequest) obj, source);

                case 0x28b:
                    return this.Read((MeldeVex.Common.Models.Category.CategoryBoostResponse) obj, source);

                case 0x28c:
                    return this.Read((Response<MeldeVex.Common.Models.Category.CategoryBoostResponse>) obj, source);

                case 0x28d:
                    return this.Read((MeldeVex.Common.Models.Category.CategoryChangeResponse) obj, source);

                case 0x28e:
                    return this.Read((Response<MeldeVex.Common.Models.Category.CategoryChangeResponse>) obj, source);

                case 0x28f:
                    return this.Read((MeldeVex.Common.Models.Bots.BotTuning) obj, source);

                // 0x290 is 656. This fully qualified Achievement is a different type from the
                // unqualified Achievement at key 7, so each key binds its own overload.
                case 0x290:
                    return this.Read((MeldeVex.Common.Models.Achievements.Achievement) obj, source);

                case 0x291:
                    return this.Read((MeldeVex.Common.Models.Achievements.AchievementCollection) obj, source);

                case 0x292:
                    return this.Read((MeldeVex.Common.Models.Achievements.AchievementResponse) obj, source);

                case 0x293:
                    return this.Read((Response<MeldeVex.Common.Models.Achievements.AchievementResponse>) obj, source);

                // Keys 660 through 680 are 21 consecutive uncast calls, _660 to _680. None of
                // these keys has a type check in this method.
                case 660:
                    return this._660(obj, source);

                case 0x295:
                    return this._661(obj, source);

                case 0x296:
                    return this._662(obj, source);

                case 0x297:
                    return this._663(obj, source);

                case 0x298:
                    return this._664(obj, source);

                case 0x299:
                    return this._665(obj, source);

                case 0x29a:
                    return this._666(obj, source);

                case 0x29b:
                    return this._667(obj, source);

                case 0x29c:
                    return this._668(obj, source);

                case 0x29d:
                    return this._669(obj, source);

                case 670:
                    return this._670(obj, source);

                case 0x29f:
                    return this._671(obj, source);

                case 0x2a0:
                    return this._672(obj, source);

                case 0x2a1:
                    return this._673(obj, source);

                case 0x2a2:
                    return this._674(obj, source);

                case 0x2a3:
                    return this._675(obj, source);

                case 0x2a4:
                    return this._676(obj, source);

                case 0x2a5:
                    return this._677(obj, source);

                case 678:
                    return this._678(obj, source);

                case 0x2a7:
                    return this._679(obj, source);

                case 680:
                    return this._680(obj, source);

                // 0x2a9 is 681 and returns to global::-rooted names for the
                // TorneVik.Client.Services types at 681 to 684.
                case 0x2a9:
                    return this.Read((global::TorneVik.Client.Services.ResponseVersion) obj, source);

                case 0x2aa:
                    return this.Read((global::TorneVik.Client.Services.Inventory) obj, source);

                case 0x2ab:
                    return this.Read((global::TorneVik.Client.Services.InventoryItem) obj, source);

                case 0x2ac:
                    return this.Read((global::TorneVik.Client.Services.AppDataId) obj, source);

                case 0x2ad:
                    // 0x2ad to 0x2bf (685 to 703) read client-side types. Several of them are
                    // nested inside another class, such as a type inside AnalyticsService. A
                    // nested type is a distinct type reached through its containing type's name.
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Components.Bots.BotServiceState) obj, source);

                case 0x2ae:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Models.SpecialDestinationPopupTriggerModel) obj, source);

                case 0x2af:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards.Model.WorldTourLeaderboardsPopupShowTriggerModel) obj, source);

                case 0x2b0:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.Ads.AdsLocalInfo) obj, source);

                case 0x2b1:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.Analytics.SocialSuiteFriendAnalyticsInfo) obj, source);

                case 690:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.Analytics.AnalyticsService.AppLaunchedData) obj, source);

                case 0x2b3:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.EventLobby.EventLobbyLocalInfo) obj, source);

                case 0x2b4:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.Inbox.InboxService.InboxPromoConfig) obj, source);

                case 0x2b5:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.Inventory.UnseenCollectibles) obj, source);

                case 0x2b6:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.PlayerProfile.EditNamePopupShowedTimes) obj, source);

                case 0x2b7:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.Purchasing.PurchaseService.PendingTransaction) obj, source);

                case 0x2b8:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.Purchasing.PurchaseService.StoreFrontMappingWrapper) obj, source);

                case 0x2b9:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.PuzzleShare.PuzzleShareService.FirstPuzzleShareShowWrapper) obj, source);

                case 0x2ba:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.Social.FacebookService.FacebookAccessTokenWrapper) obj, source);

                case 0x2bb:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.Social.PhantomOpponentProfileData) obj, source);

                // Key 700 is a string-keyed dictionary whose value type is read singly at 0x2bb
                // (699).
                case 700:
                    return this.Read((Dictionary<string, global::MeldeVex.Client.Assets.Scripts.Services.Social.PhantomOpponentProfileData>) obj, source);

                case 0x2bd:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.Social.SocialChallengeRankChangedState) obj, source);

                case 0x2be:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards.WorldTourLeaderboardsService.LeagueBadgeImageWrapper) obj, source);

                case 0x2bf:
                    return this.Read((global::MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards.WorldTourLeaderboardsService.WorldTourLeaderboardsPlayerDataModel) obj, source);

                // 0x2c0 (704) starts the final run of uncast calls, _704 through _757. That is 54
                // keys, from 704 to 0x2f5 (757).
                case 0x2c0:
                    return this._704(obj, source);

                case 0x2c1:
                    return this._705(obj, source);

                case 0x2c2:
                    return this._706(obj, source);

                case 0x2c3:
                    return this._707(obj, source);

                case 0x2c4:
                    return this._708(obj, source);

                case 0x2c5:
                    return this._709(obj, source);

                case 710:
                    return this._710(obj, source);

                case 0x2c7:
                    return this._711(obj, source);

                case 0x2c8:
                    return this._712(obj, source);

                case 0x2c9:
                    return this._713(obj, source);

                case 0x2ca:
                    return this._714(obj, source);

                case 0x2cb:
                    return this._715(obj, source);

                case 0x2cc:
                    return this._716(obj, source);

                case 0x2cd:
                    return this._717(obj, source);

                case 0x2ce:
                    return this._718(obj, source);

                case 0x2cf:
                    return this._719(obj, source);

                case 720:
                    return this._720(obj, source);

                case 0x2d1:
                    return this._721(obj, source);

                case 0x2d2:
                    return this._722(obj, source);

                case 0x2d3:
                    return this._723(obj, source);

                case 0x2d4:
                    return this._724(obj, source);

                case 0x2d5:
                    return this._725(obj, source);

                case 0x2d6:
                    return this._726(obj, source);

                case 0x2d7:
                    return this._727(obj, source);

                case 0x2d8:
                    return this._728(obj, source);

                case 0x2d9:
                    return this._729(obj, source);

                case 730:
                    return this._730(obj, source);

                case 0x2db:
                    return this._731(obj, source);

                case 0x2dc:
                    return this._732(obj, source);

                case 0x2dd:
                    return this._733(obj, source);

                case 0x2de:
                    return this._734(obj, source);

                case 0x2df:
                    return this._735(obj, source);

                case 0x2e0:
                    return this._736(obj, source);

                case 0x2e1:
                    return this._737(obj, source);

                case 0x2e2:
                    return this._738(obj, source);

                case 0x2e3:
                    return this._739(obj, source);

                case 740:
                    return this._740(obj, source);

                case 0x2e5:
                    return this._741(obj, source);

                case 0x2e6:
                    return this._742(obj, source);

                case 0x2e7:
                    return this._743(obj, source);

                case 0x2e8:
                    return this._744(obj, source);

                case 0x2e9:
                    return this._745(obj, source);

                case 0x2ea:
                    return this._746(obj, source);

                case 0x2eb:
                    return this._747(obj, source);

                case 0x2ec:
                    return this._748(obj, source);

                case 0x2ed:
                    return this._749(obj, source);

                case 750:
                    return this._750(obj, source);

                case 0x2ef:
                    return this._751(obj, source);

                case 0x2f0:
                    return this._752(obj, source);

                case 0x2f1:
                    return this._753(obj, source);

                case 0x2f2:
                    return this._754(obj, source);

                case 0x2f3:
                    return this._755(obj, source);

                case 0x2f4:
                    return this._756(obj, source);

                // 0x2f5 is 757, the highest key handled. Any larger key, or any negative one,
                // falls through to the null return below.
                case 0x2f5:
                    return this._757(obj, source);
            }
            // The switch has no default label, so any x without a case reaches this line. The
            // caller gets null instead of an exception, and source is left unread.
            return null;
        }
    }
}
