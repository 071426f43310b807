/*
 * Builds one request object per client-side server operation by fixing an endpoint path, an HTTP
 * verb, an optional body, optional query parameters, a priority and either a typed or an untyped
 * callback. Almost every public factory passes through one of the two protected
 * CreateWheelNetworkRequest helpers. GetConfiguration instead uses the inherited
 * CreateNetworkRequest and returns the base NetworkRequest type. The class declares no fields and
 * keeps no state, so factories can be called in any order, and each call returns a new object to
 * its caller. Related endpoints share private builders, such as the social challenge and world
 * tour leaderboard builders, which join caller-supplied path fragments and copy paging fields into
 * query parameters. Paths are relative, with no leading slash, and ids are formatted or
 * concatenated into them as given; the account recovery path is the one that escapes its input.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using System;
using TorneVik.Common;
using TorneVik.Common.PrizeBoxes;
using TorneVik.Client.Services;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Configuration;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Category;
using MeldeVex.Common.Models.HeadToHead;
using MeldeVex.Common.Models.Chat;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.PuzzleVote;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.Leaderboards;
using LeaderboardRequest = MeldeVex.Common.Models.Leaderboards.LeaderboardRequest;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Social;
using MeldeVex.Common.Models.CollectiblePrizes;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Common.Models.Achievements;
using MeldeVex.Common.Models.Friends;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Models.SuggestedUsers;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.WorldTourLeague;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.GiftBox;
using MeldeVex.Common.Models.Crafting;


namespace MeldeVex.Client.Assets.Scripts.Services.Networking {
    using Show = MeldeVex.Common.Models.Shows.Show;
    using Wheel = MeldeVex.Common.Models.Game.Wheel;
    using Configuration = MeldeVex.Common.Models.Configuration.Configuration;
    /// <summary>
    /// Derives from the library's NetworkRequestFactory, whose CreateNetworkRequest is reused by
    /// GetConfiguration. Every other member is static and returns WheelNetworkRequest, so callers
    /// hold a single request type whatever the response shape.
    /// </summary>
    public class WheelNetworkRequestFactory : TorneVik.Client.Services.NetworkRequestFactory {

        /// <summary>
        /// This is the generic helper behind every factory that expects a typed body. It builds a
        /// WheelNetworkRequest&lt;T&gt; and hands it back as the non-generic WheelNetworkRequest.
        /// The constraint on T requires a parameterless constructor, which both the DTO classes and
        /// the List&lt;T&gt; responses used below satisfy. Priority defaults to High, while
        /// headers, query parameters and the trailing boolean flag default to null, null and false.
        /// Factories that omit any of these therefore get exactly those values.
        /// </summary>
        protected static WheelNetworkRequest CreateWheelNetworkRequest<T>(string methodName, HttpMethod method, Request request, Action<Response<T>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High, Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null, bool obfuscated = false) where T : new()
        {
            // The constructor takes the callback second, ahead of the verb and the body, so the
            // order here differs from the helper's own parameter order. Headers and queryParams
            // share the type Dictionary<string, string>, so swapping them in this call would still
            // compile.
            return new WheelNetworkRequest<T>(methodName, callback, method, request, priority, headers, queryParams, obfuscated);
        }

        /// <summary>
        /// Untyped variant for endpoints whose callback only receives a Response with no typed
        /// body.
        /// </summary>
        protected static WheelNetworkRequest CreateWheelNetworkRequest(string methodName, HttpMethod method, Request request, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High, Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null, bool obfuscated = false)
        {
            // Factories whose callback is Action<Response> reach this overload because they supply
            // no type argument. It reorders the arguments in the same way as the typed helper and
            // returns a plain WheelNetworkRequest.
            return new WheelNetworkRequest(methodName, callback, method, request, priority, headers, queryParams, obfuscated);
        }

        /// <summary>
        /// There is no priority parameter here, so the helper's High default applies. With wheelId
        /// 12 the GET path is wheel/12.
        /// </summary>
        public static WheelNetworkRequest GetWheel(Int32 wheelId, Action<Response<Wheel>> callback)
        {
            return CreateWheelNetworkRequest<Wheel>(String.Format("wheel/{0}", wheelId), HttpMethod.Get, null, callback);
        }

        /// <summary>
        /// The caller's create request is posted as the whole body, and true is passed for the
        /// trailing boolean flag. Among the show calls, only create and end set that flag. The
        /// active check, category, mid-show and hint calls all leave it at its false default.
        /// </summary>
        public static WheelNetworkRequest CreateShow(ShowCreateRequest request, Action<Response<Show>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<Show>("show/create", HttpMethod.Post, request, callback, priority, null, null, true);
        }

        /// <summary>
        /// This mirrors CreateShow: the end request is the body, the response is typed as
        /// ShowEndResponse, and the trailing flag is true.
        /// </summary>
        public static WheelNetworkRequest EndShow(ShowEndRequest showEndRequest, Action<Response<ShowEndResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<ShowEndResponse>("show/end", HttpMethod.Post, showEndRequest, callBack, priority, null, null, true);
        }

        /// <summary>
        /// This is a POST with a null body, so the path and verb alone identify the call. The
        /// answer arrives as an ActiveCheckResponse.
        /// </summary>
        public static WheelNetworkRequest ShowActiveCheck(Action<Response<ActiveCheckResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<ActiveCheckResponse>("show/activecheck", HttpMethod.Post, null, callBack, priority);
        }

        /// <summary>
        /// This is the only PUT in this factory.
        /// </summary>
        public static WheelNetworkRequest ChangeCategory(string showId, Action<Response<CategoryBoostResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The show id comes from the single argument and is used both here in the path and in
            // the CategoryBoostRequest body, so the two values cannot disagree. With showId s9 the
            // PUT goes to show/s9/category.
            var methodName = string.Format("show/{0}/category", showId);
            var request = new CategoryBoostRequest { ShowId = showId};
            return CreateWheelNetworkRequest<CategoryBoostResponse>(methodName, HttpMethod.Put, request, callback, priority);
        }

        /// <summary>
        /// The show id travels only in the path. The prize list is wrapped in a MidShowRequest
        /// body, and the callback receives an untyped Response.
        /// </summary>
        public static WheelNetworkRequest SaveMidShowPrize(string showId,List<Prize> prizes, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var methodName = string.Format("show/{0}/midshow", showId);
            var request = new MidShowRequest { Prizes = prizes, };
            return CreateWheelNetworkRequest(methodName, HttpMethod.Post, request, callback, priority);
        }

        /// <summary>
        /// Hint use, both tournament bonus round calls, both world tour bonus round calls, ticket
        /// refill and inventory adjustment all post a CommodityCreditRequest. They all expect an
        /// InventoryTransactionResponse and differ only in their paths and in the world tour
        /// location segment.
        /// </summary>
        public static WheelNetworkRequest UseHint(CommodityCreditRequest request, Action<Response<InventoryTransactionResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<InventoryTransactionResponse>("show/use-hints", HttpMethod.Post, request, callBack, priority);
        }

        public static WheelNetworkRequest AccessTournamentBonusRound(CommodityCreditRequest request, Action<Response<InventoryTransactionResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<InventoryTransactionResponse>("show/tournament/access-bonus-round", HttpMethod.Post, request, callBack, priority);
        }

        /// <summary>
        /// The location id is appended as the last path segment, so location 4 gives
        /// show/world-tour/access-bonus-round/4. The tournament variant has no such segment.
        /// </summary>
        public static WheelNetworkRequest AccessWorldTourBonusRound(int locationId, CommodityCreditRequest request, Action<Response<InventoryTransactionResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<InventoryTransactionResponse>(string.Format("show/world-tour/access-bonus-round/{0}",locationId), HttpMethod.Post, request, callBack, priority);
        }

        /// <summary>
        /// This has the same shape as AccessTournamentBonusRound, with replay in place of access in
        /// the path.
        /// </summary>
        public static WheelNetworkRequest ReplayTournamentBonusRound(CommodityCreditRequest request, Action<Response<InventoryTransactionResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<InventoryTransactionResponse>("show/tournament/replay-bonus-round", HttpMethod.Post, request, callBack, priority);
        }

        /// <summary>
        /// This matches the world tour access call with replay in place of access, so location 4
        /// gives show/world-tour/replay-bonus-round/4.
        /// </summary>
        public static WheelNetworkRequest ReplayWorldTourBonusRound(int locationId, CommodityCreditRequest request, Action<Response<InventoryTransactionResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<InventoryTransactionResponse>(string.Format("show/world-tour/replay-bonus-round/{0}",locationId), HttpMethod.Post, request, callBack, priority);
        }

        /// <summary>
        /// The vote is posted as the body through the untyped helper, so the callback gets a
        /// Response with no typed payload.
        /// </summary>
        public static WheelNetworkRequest VotePuzzle(VoteRequest voteRequest, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest("puzzlevote/vote", HttpMethod.Post, voteRequest, callback, priority);
        }

        /// <summary>
        /// This is a GET on the collection path tournament, with neither a body nor query
        /// parameters.
        /// </summary>
        public static WheelNetworkRequest ListTournaments(Action<Response<ListTournamentsResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<ListTournamentsResponse>("tournament", HttpMethod.Get, null, callBack, priority);
        }

        /// <summary>
        /// There is no priority parameter, so High applies. The id is concatenated directly, so t1
        /// gives tournament/t1. A null id concatenates as an empty string and gives tournament/.
        /// </summary>
        public static WheelNetworkRequest GetTournament(string tournamentId, Action<Response<GetTournamentResponse>> callBack)
        {
            return CreateWheelNetworkRequest<GetTournamentResponse>("tournament/" + tournamentId, HttpMethod.Get, null, callBack);
        }

        public static WheelNetworkRequest GetLeaderboard(string tournamentId, LeaderboardRequest request, Action<Response<GetLeaderboardResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The paging fields travel as query parameters on a GET with no body. request must not
            // be null. LoadType is sent as its enum name through ToString, so renaming an enum
            // member changes what goes over the wire.
            var query = new Dictionary<string, string>
            {
                {"LoadType", request.LoadType.ToString()},
                {"StartRank", request.StartRank.ToString()},
                {"PageSize", request.PageSize.ToString()}
            };
            // Headers are left null and the paging dictionary fills the queryParams slot. Each
            // value is sent in its ToString form, so a StartRank of 1 goes out as StartRank=1.
            return CreateWheelNetworkRequest<GetLeaderboardResponse>(string.Format("tournament/{0}/leaderboard", tournamentId), HttpMethod.Get, null, callBack, priority, null, query);
        }

        /// <summary>
        /// Unlike the main tournament leaderboard, this request sends no paging parameters.
        /// Tournament t1 gives tournament/t1/buddies-leaderboard.
        /// </summary>
        public static WheelNetworkRequest GetBuddiesLeaderboard(string tournamentId, Action<Response<GetLeaderboardResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<GetLeaderboardResponse>(string.Format("tournament/{0}/buddies-leaderboard", tournamentId), HttpMethod.Get, null, callBack, priority);
        }

        /// <summary>
        /// Standings use the same tournament/{id} prefix with no query parameters, so t1 gives
        /// tournament/t1/standings.
        /// </summary>
        public static WheelNetworkRequest GetStandings(string tournamentId, Action<Response<GetStandingsResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<GetStandingsResponse>(string.Format("tournament/{0}/standings", tournamentId), HttpMethod.Get, null, callBack, priority);
        }

        /// <summary>
        /// This is a bodiless POST, so the tournament id in the path is its only input.
        /// </summary>
        public static WheelNetworkRequest HideTournamentEntry(string tournamentId, Action<Response> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest(string.Format("tournament/{0}/hide", tournamentId), HttpMethod.Post, null, callBack, priority);
        }

        public static WheelNetworkRequest GetFastPlayListTiers(Action<Response<FastPlayTiersResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // string.Format with no arguments returns its format string unchanged, because this
            // literal contains no braces. The path is therefore exactly fastplay/tiers.
            return CreateWheelNetworkRequest<FastPlayTiersResponse>(string.Format("fastplay/tiers"), HttpMethod.Get, null, callBack, priority);
        }

        public static WheelNetworkRequest GetFastPlayListMyEntries(Action<Response<FastPlayEntriesResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This is the same no-argument format pattern, giving the fixed path
            // fastplay/me/entries.
            return CreateWheelNetworkRequest<FastPlayEntriesResponse>(string.Format("fastplay/me/entries"), HttpMethod.Get, null, callBack, priority);
        }

        /// <summary>
        /// The room id extends the entries path, so room r1 gives fastplay/me/entries/r1. The
        /// response type is the same FastPlayEntriesResponse as the full list.
        /// </summary>
        public static WheelNetworkRequest GetFastPlayListMyRoomEntry(string roomId, Action<Response<FastPlayEntriesResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<FastPlayEntriesResponse>(string.Format("fastplay/me/entries/{0}",roomId), HttpMethod.Get, null, callBack, priority);
        }

        /// <summary>
        /// This is a bodiless POST on the room entry path with a hide suffix, following the same
        /// pattern as HideTournamentEntry.
        /// </summary>
        public static WheelNetworkRequest HideFastPlayEntry(string roomId, Action<Response> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest(string.Format("fastplay/me/entries/{0}/hide",roomId), HttpMethod.Post, null, callBack, priority);
        }

        public static WheelNetworkRequest GetFastPlayLeaderboard(string roomId, LeaderboardRequest request, Action<Response<GetLeaderboardResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Uses the same three paging keys as the tournament leaderboard, so both endpoints
            // read the same query shape.
            var query = new Dictionary<string, string>
            {
                {"LoadType", request.LoadType.ToString()},
                {"StartRank", request.StartRank.ToString()},
                {"PageSize", request.PageSize.ToString()}
            };
            // The room id lands under fastplay/rooms/{id}/leaderboard. That is a different root
            // from the me/entries paths used by the other fast play calls.
            return CreateWheelNetworkRequest<GetLeaderboardResponse>(string.Format("fastplay/rooms/{0}/leaderboard", roomId), HttpMethod.Get, null, callBack, priority, null, query);
        }

        /// <summary>
        /// This looks up another user's inventory by numeric id, so user 42 gives
        /// inventory/v2/42/inventory. GetMyInventory puts me in that segment instead.
        /// </summary>
        public static WheelNetworkRequest GetUserInventory(Int32 userId, Action<Response<InventoryResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<InventoryResponse>(String.Format("inventory/v2/{0}/inventory", userId), HttpMethod.Get, null, callBack, priority);
        }

        public static WheelNetworkRequest GetMyInventory(Action<Response<InventoryResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<InventoryResponse>("inventory/v2/me/inventory", HttpMethod.Get, null, callBack, priority);
        }

        /// <summary>
        /// T only shapes the typed response, because the path and the request do not depend on it.
        /// Every T therefore reaches inventory/v2/manifest. The constraint limits T to
        /// WheelCommodityDto or its subclasses.
        /// </summary>
        public static WheelNetworkRequest GetCommodityManifest<T>(Action<Response<CommodityManifestResponse<T>>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High) where T : WheelCommodityDto
        {
            return CreateWheelNetworkRequest<CommodityManifestResponse<T>>("inventory/v2/manifest", HttpMethod.Get, null, callBack, priority);
        }

        public static WheelNetworkRequest RefillTickets(CommodityCreditRequest request, Action<Response<InventoryTransactionResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This posts the caller's credit request unchanged to the recharge path.
            return CreateWheelNetworkRequest<InventoryTransactionResponse>("inventory/v2/recharge/tickets", HttpMethod.Post, request, callBack, priority);
        }

        /// <summary>
        /// Method for updating a user inventory balance of any commodity.  Eg. Changing a user's vc balance
        /// </summary>
        /// <param name="request">CommodityCreditRequest</param>
        public static WheelNetworkRequest AdjustInventory(CommodityCreditRequest request, Action<Response<InventoryTransactionResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This shares its CommodityCreditRequest body and InventoryTransactionResponse type
            // with RefillTickets; only the path differs.
            return CreateWheelNetworkRequest<InventoryTransactionResponse>("inventory/v2/adjust", HttpMethod.Post, request, callBack, priority);
        }

        public static WheelNetworkRequest RedeemTutorialReward(TutorialCategory tutorialCategory, Action<Response<InventoryTransactionResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // string.Format calls ToString on the enum, so the path holds the name of a defined
            // TutorialCategory member rather than its number. Renaming a member therefore changes
            // the URL. The content manifest factory does the opposite and casts its enums to int.
            return CreateWheelNetworkRequest<InventoryTransactionResponse>(
                string.Format(
                    "tutorials/{0}/redeem/finish-bonus", tutorialCategory), 
                    HttpMethod.Post, 
                    null, 
                    callBack,
                    priority);
        }

        public static WheelNetworkRequest ExchangeCollectibleSet(LocationKey locationKey, Action<Response<ExchangeCollectibleSetResponse>> callBack)
        {
            // The location key is wrapped in a new ExchangeCollectibleSetRequest built inline. The
            // method takes no priority parameter, so High applies.
            return CreateWheelNetworkRequest<ExchangeCollectibleSetResponse>("collectible/exchange-collectible-set", HttpMethod.Post, new ExchangeCollectibleSetRequest
            {
                LocationKey = locationKey
            }, callBack);
        }

        public static WheelNetworkRequest GetCurrentRewards(Action<Response<CurrentRewardsResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This is a plain GET on collectible/current-rewards with no query parameters.
            return CreateWheelNetworkRequest<CurrentRewardsResponse>("collectible/current-rewards", HttpMethod.Get, null, callBack, priority);
        }

        /// <summary>
        /// priority has no default here, so every caller must choose one explicitly.
        /// </summary>
        public static WheelNetworkRequest GetLocations(Action<Response<GetLocationsResponse>> callBack, NetworkRequestPriority priority)
        {
            return CreateWheelNetworkRequest<GetLocationsResponse>("locations", HttpMethod.Get, null, callBack, priority);
        }

        /// <summary>
        /// There is no priority parameter, so purchases always go out at the helper's High default.
        /// </summary>
        public static WheelNetworkRequest Purchase(PurchaseRequest request, Action<Response<PurchaseResponse>> callBack)
        {
            return CreateWheelNetworkRequest<PurchaseResponse>("store/purchase", HttpMethod.Post, request, callBack);
        }

        /// <summary>
        /// This has the same shape as Purchase, with a subscription-specific body and path but the
        /// same PurchaseResponse type.
        /// </summary>
        public static WheelNetworkRequest PurchaseSubscription(SubscriptionPurchaseRequest request, Action<Response<PurchaseResponse>> callBack)
        {
            return CreateWheelNetworkRequest<PurchaseResponse>("store/subscription/purchase", HttpMethod.Post, request, callBack);
        }

        /// <summary>
        /// The named queryParams argument skips past priority and headers, so those stay at High
        /// and null.
        /// </summary>
        public static WheelNetworkRequest PurchaseInternal(string storeListingName, Action<Response<PurchaseResponse>> callBack)
        {
            var query = new Dictionary<string, string>
            {
                {"storeListingName", storeListingName}
            };
            // The listing name is sent as a query parameter on a POST with no body.
            return CreateWheelNetworkRequest<PurchaseResponse>("store/internal/purchase", HttpMethod.Post, null, callBack, queryParams: query);
        }

        /// <summary>
        /// When all three inputs are set, the query holds StoreFrontMappingOverrides,
        /// TargetedScheduledStoreFronts and Version, each keyed exactly as written here.
        /// </summary>
        public static WheelNetworkRequest GetStore(string storeFrontMappingValue, string targetedScheduledStoreFront, string version, Action<Response<StoreResponseDto>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var query = new Dictionary<string, string>();
            // Each store option is added only when it is non-null and non-empty, so the server
            // never receives a key with a blank value. For example, only a version of "3" gives a
            // single Version=3 parameter.
            if (!string.IsNullOrEmpty(storeFrontMappingValue))
                query.Add("StoreFrontMappingOverrides", storeFrontMappingValue);
            if (!string.IsNullOrEmpty(targetedScheduledStoreFront))
            {
                query.Add("TargetedScheduledStoreFronts", targetedScheduledStoreFront);
            }
            if (!string.IsNullOrEmpty(version))
            {
                query.Add("Version", version);
            }
            // An empty dictionary is swapped for null so the request carries no query parameters
            // at all when none of the three inputs were set, matching the other factories that
            // pass null when there is nothing to add.
            if (query.IsNullOrEmpty())
                query = null;
            // The query argument is either null or a dictionary with at least one key, and headers
            // are left null.
            return CreateWheelNetworkRequest<StoreResponseDto>("store", HttpMethod.Get, null, callBack, priority, null, query);
        }

        public static WheelNetworkRequest GetAchievements(Action<Response<AchievementResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This is a plain GET for the achievement list. The complete and progress calls below
            // return this same AchievementResponse type.
            return CreateWheelNetworkRequest<AchievementResponse>("achievement/v2/achievements", HttpMethod.Get, null, callBack, priority);
        }

        public static WheelNetworkRequest CompleteAchievements(List<Int32> achievementIds, Action<Response<AchievementResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The id list is set as Ids on an AchievementCompleteRequest, and that request is
            // posted as the body.
            var request = new AchievementCompleteRequest()
            {
                Ids = achievementIds,
            };
            return CreateWheelNetworkRequest<AchievementResponse>("achievement/v2/complete", HttpMethod.Post, request, callBack, priority);
        }

        public static WheelNetworkRequest UpdateProgress(Dictionary<int, int> progress, Action<Response<AchievementResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The int-to-int dictionary is set as Progress on an AchievementUpdateRequest, and
            // that request is posted as the body.
            var request = new AchievementUpdateRequest()
            {
                Progress = progress
            };
            return CreateWheelNetworkRequest<AchievementResponse>("achievement/v2/progress", HttpMethod.Post, request, callBack, priority);
        }

        // CHAT
        public static WheelNetworkRequest GetMessages(int recipientUserId, long? beforeMessageId, long? afterMessageId, Action<Response<List<Message>>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Unlike ListConversations, this dictionary is always created. When neither bound is
            // given, an empty dictionary is passed rather than null.
            var parameters = new Dictionary<string, string>();
            // Both bounds are optional and independent. A null bound is left out rather than sent
            // empty, so passing neither asks for the messages without a bound.
            if (beforeMessageId != null)
            {
                // ToString on a long? with a value gives the plain number, so 500 becomes
                // beforeMessageId=500.
                parameters["beforeMessageId"] = beforeMessageId.ToString();
            }
            if (afterMessageId != null)
            {
                parameters["afterMessageId"] = afterMessageId.ToString();
            }
            // The recipient id is concatenated onto the path, so recipient 7 gives message/7, plus
            // any bounds as query parameters.
            return CreateWheelNetworkRequest<List<Message>>("message/" + recipientUserId, HttpMethod.Get, null, callback, priority, null, parameters);
        }

        public static WheelNetworkRequest Create(MessageCreateRequest request, Action<Response<Message>> callback)
        {
            // This posts the MessageCreateRequest to message/create and gets a single Message
            // back. There is no priority parameter, so High applies.
            return CreateWheelNetworkRequest<Message>("message/create", HttpMethod.Post, request, callback);
        }

        public static WheelNetworkRequest Read(int recipientUserId, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This is a GET whose only input is the recipient id in the path. Clear below has the
            // same shape, with clear in place of read.
            return CreateWheelNetworkRequest("message/read/" + recipientUserId, HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest Clear(int recipientUserId, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest("message/clear/" + recipientUserId, HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest HideConversation(int recipientUserId, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This is a bodiless POST that names the conversation by the recipient user id, so
            // user 7 gives conversation/7/hide.
            return CreateWheelNetworkRequest(string.Format("conversation/{0}/hide", recipientUserId), HttpMethod.Post, null, callback, priority);
        }

        public static WheelNetworkRequest ListConversations(int? page, Action<Response<ListConversationsResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            Dictionary<string, string> parameters = null;
            // With no page the whole parameter set is null, so the request has no query string.
            // With page 2 it sends page=2.
            if (page.HasValue)
                parameters = new Dictionary<string, string> {
                    { "page", page.ToString() }
                };
            // The path keeps its trailing slash whether or not a page is given, so page 2 gives
            // conversation/ with page=2 as the query.
            return CreateWheelNetworkRequest<ListConversationsResponse>("conversation/", HttpMethod.Get, null, callback, priority, null, parameters);
        }

        // FRIENDS

        public static WheelNetworkRequest GetFacebookFriends(string facebookAccessToken, Action<Response<ListFacebookFriendsResponse>> callback)
        {
            // The access token is joined into the path without escaping, so any reserved
            // characters in it become part of the URL.
            return CreateWheelNetworkRequest<ListFacebookFriendsResponse>("users/friends/facebook/" + facebookAccessToken, HttpMethod.Get, null, callback);
        }

        public static WheelNetworkRequest GetBuddyList(Action<Response<List<BasePlayer>>> callback)
        {
            // The response body is typed as a bare List<BasePlayer> rather than a wrapper type.
            return CreateWheelNetworkRequest<List<BasePlayer>>("users/friends/buddylist", HttpMethod.Get, null, callback);
        }

        public static WheelNetworkRequest RemoveFromBuddyList(int buddyId, Action<Response> callback)
        {
            // This action uses a GET, with the int id concatenated between the list path and
            // remove, so buddy 5 gives users/friends/buddylist/5/remove.
            return CreateWheelNetworkRequest("users/friends/buddylist/" + buddyId + "/remove", HttpMethod.Get, null, callback);
        }

        public static WheelNetworkRequest GetBlockList(Action<Response<List<BlockListItem>>> callback)
        {
            // This returns the block list as a bare List<BlockListItem>.
            return CreateWheelNetworkRequest<List<BlockListItem>>("users/friends/blocklist", HttpMethod.Get, null, callback);
        }

        public static WheelNetworkRequest BlockUser(int userId, Action<Response<BlockListItem>> callback)
        {
            // Blocking a user is done with a GET on this path and returns the new block list
            // entry.
            return CreateWheelNetworkRequest<BlockListItem>("users/friends/blocklist/" + userId, HttpMethod.Get, null, callback);
        }

        public static WheelNetworkRequest UnblockUser(int userId, Action<Response> callback)
        {
            // This mirrors BlockUser with an unblock suffix and an untyped callback, so user 5
            // gives users/friends/blocklist/5/unblock.
            return CreateWheelNetworkRequest("users/friends/blocklist/" + userId + "/unblock", HttpMethod.Get, null, callback);
        }

        // HEAD TO HEAD

        public static WheelNetworkRequest GetMetaGameStatus(Action<Response<MetaGameStatusResponse>> callback, NetworkRequestPriority priority)
        {
            // The enclosing method gives priority no default, so the caller's value is passed
            // straight through.
            return CreateWheelNetworkRequest<MetaGameStatusResponse>("h2h-metagame/status", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetSocialChallengeShardedRankLeaderboard(string cycleId, int rank, LeaderboardRequest request, Action<Response<GetLeaderboardResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The trailing slash here is required because the format string puts "leaderboard"
            // immediately after this segment; without it the path would read "rank/2leaderboard".
            return GetSocialChallengeLeaderboard(cycleId, string.Format("rank/{0}/", rank), string.Empty, request, callback, priority);
        }

        /// <summary>
        /// With both fragments empty, the path is the bare
        /// h2h-metagame/cycle/{cycleId}/leaderboard.
        /// </summary>
        public static WheelNetworkRequest GetSocialChallengeGlobalLeaderboard(string cycleId, LeaderboardRequest request, Action<Response<GetLeaderboardResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return GetSocialChallengeLeaderboard(cycleId, string.Empty, string.Empty, request, callback, priority);
        }

        /// <summary>
        /// Only the suffix is set here, so cycle c1 gives
        /// h2h-metagame/cycle/c1/leaderboard/buddies.
        /// </summary>
        public static WheelNetworkRequest GetSocialChallengeFriendsLeaderboard(string cycleId, LeaderboardRequest request, Action<Response<GetLeaderboardResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return GetSocialChallengeLeaderboard(cycleId, string.Empty, "/buddies", request, callback, priority);
        }

        /// <summary>
        /// Shared builder for the global, friends and rank-sharded social challenge leaderboards.
        /// request must not be null, because its paging fields are read directly into the query.
        /// </summary>
        private static WheelNetworkRequest GetSocialChallengeLeaderboard(string cycleId, string rankType, string leaderboardType, LeaderboardRequest request, Action<Response<GetLeaderboardResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This uses the same three paging keys as the tournament and fast play leaderboards.
            // Each value is formatted with ToString.
            var query = new Dictionary<string, string>
            {
                {"LoadType", request.LoadType.ToString()},
                {"StartRank", request.StartRank.ToString()},
                {"PageSize", request.PageSize.ToString()}
            };
            // The path is built from three parts whose slashes are supplied by the callers:
            // rankType must end in "/" and leaderboardType must start with "/". With cycleId "c1",
            // rank 2 and the friends suffix this would give
            // "h2h-metagame/cycle/c1/rank/2/leaderboard/buddies"; the shown callers only pass one
            // non-empty part at a time.
            return CreateWheelNetworkRequest<GetLeaderboardResponse>(string.Format("h2h-metagame/cycle/{0}/{1}leaderboard{2}", cycleId, rankType, leaderboardType), HttpMethod.Get, null, callback, priority, null, query);
        }

        /// <summary>
        /// Opponent 9 gives pvp-statistics/me/9. priority has no default, so callers must pass one.
        /// </summary>
        public static WheelNetworkRequest GetPvpDocument(Int32 opponentId, Action<Response<WheelPvPStatisticsDocument>> callback, NetworkRequestPriority priority)
        {
            return CreateWheelNetworkRequest<WheelPvPStatisticsDocument>("pvp-statistics/me/" + opponentId, HttpMethod.Get, null, callback, priority);
        }

        // SOCIAL

        public static WheelNetworkRequest InviteFriend(FriendRequestInvite friendRequestInvite, Action<Response<SuggestedFriendsResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The invite is posted as the body, but the typed response is a
            // SuggestedFriendsResponse rather than a friend request type.
            return CreateWheelNetworkRequest<SuggestedFriendsResponse>("friends/me/invite", HttpMethod.Post, friendRequestInvite, callBack, priority);
        }

        /// <summary>
        /// Accept and decline differ only in their last path segment. Both are bodiless POSTs on
        /// friends/me/invite/{id} that return a FriendRequestsResponse.
        /// </summary>
        public static WheelNetworkRequest AcceptFriend(Int32 userId, Action<Response<FriendRequestsResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<FriendRequestsResponse>("friends/me/invite/" + userId + "/accept", HttpMethod.Post, null, callBack, priority);
        }

        public static WheelNetworkRequest RejectFriend(Int32 userId, Action<Response<FriendRequestsResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<FriendRequestsResponse>("friends/me/invite/" + userId + "/decline", HttpMethod.Post, null, callBack, priority);
        }

        public static WheelNetworkRequest GetFriendRequests(Action<Response<FriendRequestsResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This uses the same path as InviteFriend, but as a GET with no body, and it returns a
            // FriendRequestsResponse.
            return CreateWheelNetworkRequest<FriendRequestsResponse>("friends/me/invite", HttpMethod.Get, null, callBack, priority);
        }

        public static WheelNetworkRequest GetFriendList(Action<Response<FriendshipsResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<FriendshipsResponse>("friends/me", HttpMethod.Get, null, callBack, priority);
        }

        /// <summary>
        /// This overload differs from the one above only in the path. Without an id the path is
        /// friends/me; with user 3 it is friends/3.
        /// </summary>
        public static WheelNetworkRequest GetFriendList(Int32 userId, Action<Response<FriendshipsResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<FriendshipsResponse>("friends/" + userId, HttpMethod.Get, null, callBack, priority);
        }

        public static WheelNetworkRequest GetSuggestedFriendList(Action<Response<SuggestedFriendsResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<SuggestedFriendsResponse>("friends/me/suggested", HttpMethod.Get, null, callBack, priority);
        }

        public static WheelNetworkRequest DeleteFriend(Int32 userId, Action<Response> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This is the only DELETE in this factory.
            return CreateWheelNetworkRequest("friends/me/" + userId, HttpMethod.Delete, null, callBack, priority);
        }

        public static WheelNetworkRequest GetFriendsForGiftRequest(Action<Response<FriendshipsResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This is one of three friend list variants that all return a FriendshipsResponse. It
            // differs from the others only in the path segment after friends/me.
            return CreateWheelNetworkRequest<FriendshipsResponse>("friends/me/canrequest", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetGiftableFriends(Action<Response<FriendshipsResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<FriendshipsResponse>("friends/me/giftable-friends", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetGifts(Action<Response<SocialGiftInboxResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The gift inbox is fetched by a plain GET with no query parameters.
            return CreateWheelNetworkRequest<SocialGiftInboxResponse>("gifts/me/inbox", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest OpenGift(string id, Action<Response<OpenGiftsResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // A single string id is formatted into the path. Opening every gift uses the separate
            // fixed path below rather than a list of ids.
            return CreateWheelNetworkRequest<OpenGiftsResponse>(string.Format("gifts/me/inbox/open/{0}", id), HttpMethod.Post, null, callback, priority);
        }

        public static WheelNetworkRequest OpenAllGifts(Action<Response<OpenGiftsResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<OpenGiftsResponse>("gifts/me/inbox/open-all", HttpMethod.Post, null, callback, priority);
        }

        public static WheelNetworkRequest SendGift(int userId, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This sends to one user by putting the id in the path, so user 8 gives
            // gifts/me/send/8. Sending to all uses a fixed path with no body.
            return CreateWheelNetworkRequest(string.Format("gifts/me/send/{0}", userId), HttpMethod.Post, null, callback, priority);
        }

        public static WheelNetworkRequest SendGiftToAllFriends(Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest("gifts/me/send-all", HttpMethod.Post, null, callback, priority);
        }

        public static WheelNetworkRequest RequestGift(List<int> userIds, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The whole id list goes into the body's UserId field in one POST, whereas SendGift
            // takes a single id in the path.
            var request = new FriendGiftRequest
            {
                UserId = userIds
            };
            return CreateWheelNetworkRequest("gifts/me/request", HttpMethod.Post, request, callback, priority);
        }

        public static WheelNetworkRequest DeclineGiftRequest(string id, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This is a bodiless POST with the request id formatted into the path.
            return CreateWheelNetworkRequest(string.Format("gifts/me/decline/{0}", id), HttpMethod.Post, null, callback, priority);
        }

        public static WheelNetworkRequest EventLobbyLayout(Action<Response<EventsResponse>> callback, NetworkRequestPriority priority)
        {
            // This uses the same path as GetEvents, but it sends no version query and requires an
            // explicit priority.
            return CreateWheelNetworkRequest<EventsResponse>("events/v2", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest EventLobbyInbox(Action<Response<UnclaimedRewardsResponse>> callback, NetworkRequestPriority priority)
        {
            // This is the same endpoint as GetUnclaimedRewards, sent without the version query
            // parameter and at the caller's chosen priority.
            return CreateWheelNetworkRequest<UnclaimedRewardsResponse>("reward-inbox/unclaimed", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest EventLobbyClaim(Action<Response<ClaimRewardResponse>> callback, string rewardId, NetworkRequestPriority priority)
        {
            // The callback comes before the reward id in this signature. ClaimReward builds the
            // same path with the id first and no priority choice.
            return CreateWheelNetworkRequest<ClaimRewardResponse>("reward-inbox/claim/" + rewardId, HttpMethod.Get, null, callback, priority);
        }

        // SOCIAL CHALLENGE
        public static WheelNetworkRequest StartSocialChallengeGame(TurnBasedGameCreateRequest request, Action<Response<CreateGameResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This posts the create request to turnbasedasync-v2/v2 with the trailing flag set to
            // true. The turn post and the single game fetch also set that flag, while hide,
            // resign, bonus, list, nudge and the results call do not.
            return CreateWheelNetworkRequest<CreateGameResponse>("turnbasedasync-v2/v2", HttpMethod.Post, request, callBack, priority, null, null, true);
        }

        public static WheelNetworkRequest HideSocialChallengeGame(string gameId, Action<Response> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Hiding a game is a GET on the game path with a hide suffix, and its callback is
            // untyped.
            return CreateWheelNetworkRequest("turnbasedasync-v2/" + gameId + "/hide", HttpMethod.Get, null, callBack, priority);
        }

        public static WheelNetworkRequest SocialChallengePlayRoundTurn(TurnCreateRequest request, Action<Response<TurnBasedGame>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The path id is read from request.GameId, so a null request throws before any request
            // object exists. The same request is then used as the body.
            return CreateWheelNetworkRequest<TurnBasedGame>("turnbasedasync-v2/" + request.GameId, HttpMethod.Post, request, callBack, priority, null, null, true);
        }

        public static WheelNetworkRequest SocialChallengeResign(string gameId, int version, Action<Response<TurnBasedGame>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // version is the second path segment, placed before "resign", so the path has the form
            // "turnbasedasync-v2/{game}/{version}/resign".
            return CreateWheelNetworkRequest<TurnBasedGame>(string.Format("turnbasedasync-v2/{0}/{1}/resign", gameId, version), HttpMethod.Get, null, callBack, priority);
        }

        public static WheelNetworkRequest RequestSocialChallengeGiftBox(string gameId, List<Prize> prizes, Action<Response<EndBonusRoundResponse>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = new EndBonusRoundRequest { Prizes = prizes };
            // The game id stays in the path only, and the prizes are wrapped in an
            // EndBonusRoundRequest body.
            return CreateWheelNetworkRequest<EndBonusRoundResponse>(string.Format("turnbasedasync-v2/{0}/bonus", gameId), HttpMethod.Post, request, callBack, priority);
        }

        public static WheelNetworkRequest ListSocialChallengeGames(TurnBasedGameListRequest request, Action<Response<TurnBasedGameList>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Listing uses a POST that carries the list request as its body, rather than a GET
            // with query parameters.
            return CreateWheelNetworkRequest<TurnBasedGameList>("turnbasedasync-v2/list", HttpMethod.Post, request, callBack, priority);
        }

        public static WheelNetworkRequest GetSocialChallengeGame(string gameId, Action<Response<TurnBasedGame>> callBack, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This GET uses the same path that SocialChallengePlayRoundTurn posts to, and both
            // return a TurnBasedGame.
            return CreateWheelNetworkRequest<TurnBasedGame>("turnbasedasync-v2/" + gameId, HttpMethod.Get, null, callBack, priority, null, null, true);
        }

        public static WheelNetworkRequest Nudge(string gameId, Action<Response> callback)
        {
            // Nudge is always queued at HIGH priority; callers cannot override it.
            return CreateWheelNetworkRequest(string.Format("turnbasedasync-v2/{0}/nudge", gameId), HttpMethod.Get, null, callback, NetworkRequestPriority.High);
        }

        public static WheelNetworkRequest SocialChallengeMarkGameResultsAsShown(string gameId, Action<Response> callback)
        {
            // There is no priority parameter, so the helper's High default applies. Game g1 gives
            // turnbasedasync-v2/g1/showgameresults.
            return CreateWheelNetworkRequest(string.Format("turnbasedasync-v2/{0}/showgameresults", gameId), HttpMethod.Get, null, callback);
        }

        //Suggested Contestants - used for smashed in and world tour
        public static WheelNetworkRequest GetSpecialContestant(Action<Response<SpecialContestantResponse>> callback, NetworkRequestPriority priority)
        {
            // priority has no default in this method, as is also true of the two suggested-users
            // calls below.
            return CreateWheelNetworkRequest<SpecialContestantResponse>("suggested-users/special-contestant", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetSuggestedUsers(Action<Response<SuggestedUsersResponse>> callback, NetworkRequestPriority priority)
        {
            // The GET and the POST below share the path suggested-users/, including its trailing
            // slash, and differ only by verb and body.
            return CreateWheelNetworkRequest<SuggestedUsersResponse>("suggested-users/", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetNextSuggestedUsers(Action<Response<SuggestedUsersResponse>> callback, NetworkRequestPriority priority)
        {
            // The body is a newly constructed SuggestedUsersRefreshRequest with default values.
            return CreateWheelNetworkRequest<SuggestedUsersResponse>("suggested-users/", HttpMethod.Post, new SuggestedUsersRefreshRequest(), callback, priority);
        }

        // DOWNLOADABLE CONTENT
        public static WheelNetworkRequest CreateDownloadableContentManifestRequest(FormFactor formFactor, FidelityType fidelity, string version, Action<Response<GetContentResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The dictionary is created even when version is null, so an empty dictionary rather
            // than null is passed in that case.
            var parameters = new Dictionary<string, string>();
            // Only a null version is skipped; an empty string is still sent as version=. This
            // differs from the buffs manifest factory, which also skips an empty version.
            if (version != null)
            {
                parameters["version"] = version;
            }
            // The enums are cast to int, so the path carries their numeric values, not their
            // names. Reordering or renumbering FormFactor or FidelityType changes the URL.
            return CreateWheelNetworkRequest<GetContentResponse>("content/" + (int)formFactor + "/" + (int)fidelity, HttpMethod.Get, null, callback, priority, null, parameters);
        }

        // CONFIGURATION

        public static NetworkRequest GetConfiguration(int userId, Action<Response<Configuration>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This calls the base class's CreateNetworkRequest instead of the wheel helper, which
            // is why the method returns a plain NetworkRequest.
            return CreateNetworkRequest<Configuration>("configuration", HttpMethod.Get, null, callback, priority);
        }
        // start: customizable user profiles related
        public static WheelNetworkRequest GetPlayerProfile(int userId, Action<Response<GetPlayerProfileResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // User 42 gives users/42, with no query parameters.
            return CreateWheelNetworkRequest<GetPlayerProfileResponse>("users/" + userId, HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetEquippedVanityItems(int[] userIds, Action<Response<GetVanityItemsResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            Dictionary<string, string> queryParameters = null;
            // A null array sends no userIds parameter. An empty array still sends userIds with an
            // empty value, because Join over no items gives "".
            if (userIds != null)
            {
                queryParameters = new Dictionary<string, string>();
                // Ids are joined with commas into one value, so the ids 3, 8 and 12 become
                // userIds=3,8,12.
                queryParameters["userIds"] = string.Join(",", userIds.Select(id => id.ToString()).ToArray());
            }
            // This GET and the POST in EquipVanityItems share the path profiles/vanity and differ
            // only by verb and body.
            return CreateWheelNetworkRequest<GetVanityItemsResponse>("profiles/vanity", HttpMethod.Get, null, callback, priority, null, queryParameters);
        }

        public static WheelNetworkRequest EquipVanityItems(EquipVanityItemsRequest request, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The equip request is posted as the body to the same profiles/vanity path, with an
            // untyped callback.
            return CreateWheelNetworkRequest("profiles/vanity", HttpMethod.Post, request, callback, priority);
        }

        public static WheelNetworkRequest GetVipStatuses(int[] userIds, Action<Response<UsersVipStatusDto>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Null handling matches the vanity request: a null array leaves the query null, and an
            // empty array sends a blank userIds.
            Dictionary<string, string> queryParameters = null;
            if (userIds != null)
            {
                queryParameters = new Dictionary<string, string>();
                // Uses the same comma-joined id format as the vanity request, so the ids 3 and 8
                // become userIds=3,8.
                queryParameters["userIds"] = string.Join(",", userIds.Select(id => id.ToString()).ToArray());
            }
            // The ids reach the path profiles/vip-status as one comma-joined query value.
            return CreateWheelNetworkRequest<UsersVipStatusDto>("profiles/vip-status", HttpMethod.Get, null, callback, priority, null, queryParameters);
        }

        // end: customizable user profiles related

        // lobby related
        public static WheelNetworkRequest GetEvents(string version, Action<Response<EventsResponse>> callback)
        {
            // The version is always added, even when it is null or empty, unlike the buffs
            // manifest factory, which leaves it out in that case.
            var queryParams = new Dictionary<string, string> { { "version", version } };
            // The named queryParams argument leaves priority at High and headers null.
            return CreateWheelNetworkRequest<EventsResponse>("events/v2", HttpMethod.Get, null, callback, queryParams: queryParams);
        }
        /// <summary>
        /// Gets a list of rewards a player has been awarded since the last time the endpoint was called.  
        /// </summary>
        /// <param name="version">The client sends its seen version so the server can decide what to display</param>
        public static WheelNetworkRequest GetUnclaimedRewards(string version, Action<Response<UnclaimedRewardsResponse>> callback)
        {
            // The version is always sent here as well, with no check for null or empty.
            var queryParams = new Dictionary<string, string> { { "version", version } };
            // This uses the same named-argument pattern as GetEvents, so priority is High and
            // headers are null.
            return CreateWheelNetworkRequest<UnclaimedRewardsResponse>("reward-inbox/unclaimed", HttpMethod.Get, null, callback,queryParams: queryParams);
        }

        /// <summary>
        /// Claims a specific reward
        /// </summary>
        /// <param name="rewardId">specific reward to claim</param>
        public static WheelNetworkRequest ClaimReward(string rewardId, Action<Response<ClaimRewardResponse>> callback)
        {
            // Claiming uses a GET with the reward id concatenated onto the path, so reward r1
            // gives reward-inbox/claim/r1.
            return CreateWheelNetworkRequest<ClaimRewardResponse>("reward-inbox/claim/" + rewardId, HttpMethod.Get, null, callback);
        }

        // WORLD TOUR
        public static WheelNetworkRequest GetWorldTourLeaderboardActiveSeason(Action<Response<WorldTourLeagueActiveSeasonResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This is a plain GET for the current season, with no query parameters.
            return CreateWheelNetworkRequest<WorldTourLeagueActiveSeasonResponse>("world-tour-league/v2/season", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest ClaimWorldTourLeaderboardPrizes(List<string> seasonIds, Action<Response<WorldTourLeagueClaimPrizeResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // All the season ids travel in one WorldTourLeaguePrizeClaimRequest body, so several
            // seasons go out in a single POST.
            return CreateWheelNetworkRequest<WorldTourLeagueClaimPrizeResponse>("world-tour-league/v2/me/claim", HttpMethod.Post, new WorldTourLeaguePrizeClaimRequest()
                {
                    SeasonIds = seasonIds
                }, callback, priority);
        }

        public static WheelNetworkRequest GetWorldTourLeagueLeaderboard(string seasonId, string leagueId, WorldTourLeagueLeaderboardRequest request, Action<Response<GetLeaderboardResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The leading slash is needed because the shared builder joins this segment directly
            // onto "leaderboard".
            return GetWorldTourLeaderboard(seasonId, string.Format("/league/{0}", leagueId), request, callback, priority);
        }
        /// <summary>
        /// An empty suffix gives the bare season leaderboard path,
        /// world-tour-league/v2/season/{seasonId}/leaderboard.
        /// </summary>
        public static WheelNetworkRequest GetWorldTourGlobalLeaderboard(string seasonId, WorldTourLeagueLeaderboardRequest request, Action<Response<GetLeaderboardResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return GetWorldTourLeaderboard(seasonId, string.Empty, request, callback, priority);
        }
        public static WheelNetworkRequest GetWorldTourFriendsLeaderboard(string seasonId, WorldTourLeagueLeaderboardRequest request, Action<Response<GetLeaderboardResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The /buddies suffix gives
            // world-tour-league/v2/season/{seasonId}/leaderboard/buddies.
            return GetWorldTourLeaderboard(seasonId, "/buddies", request, callback, priority);
        }
        /// <summary>
        /// Shared builder for the league, global and friends world tour leaderboards. It differs
        /// from the other leaderboard builders only in also sending CycleId. request must not be
        /// null.
        /// </summary>
        private static WheelNetworkRequest GetWorldTourLeaderboard(string seasonId, string leaderboardType, WorldTourLeagueLeaderboardRequest request, Action<Response<GetLeaderboardResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // CycleId is formatted with ToString just like the three paging values. The request
            // must carry all four, because each is read unconditionally.
            var query = new Dictionary<string, string>()
                {
                    {"LoadType", request.LoadType.ToString()},
                    {"StartRank", request.StartRank.ToString()},
                    {"PageSize", request.PageSize.ToString()},
                    {"CycleId", request.CycleId.ToString()}
                };

            // leaderboardType is appended straight after "leaderboard", so it must begin with "/"
            // or be empty. With season "s1" and league "7" the path is
            // "world-tour-league/v2/season/s1/leaderboard/league/7".
            return CreateWheelNetworkRequest<GetLeaderboardResponse>(string.Format("world-tour-league/v2/season/{0}/leaderboard{1}", seasonId, leaderboardType), HttpMethod.Get, null, callback, priority, null, query);
        }

        public static WheelNetworkRequest GetWorldTourLeaderboardPlayerStatus(string seasonId, Action<Response<WorldTourLeaguePlayerStatusResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Requesting your own status puts me after the season segment.
            return CreateWheelNetworkRequest<WorldTourLeaguePlayerStatusResponse>(string.Format("world-tour-league/v2/season/{0}/me", seasonId), HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetWorldTourLeaderboardPlayerStatus(string seasonId, Int32 userId, Action<Response<WorldTourLeaguePlayerStatusResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This overload puts user/{id} where the other one has me, so season s1 and user 42
            // give world-tour-league/v2/season/s1/user/42.
            return CreateWheelNetworkRequest<WorldTourLeaguePlayerStatusResponse>(string.Format("world-tour-league/v2/season/{0}/user/{1}", seasonId, userId), HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest IncrementWorldTourLeaderboardPlayerPoint(string seasonId, int cycleId, int incrementAmount, Action<Response<WorldTourLeaguePlayerStatusResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The season id goes into the path, while the cycle and the amount go in the body.
            // With season s1, cycle 3 and amount 10, the POST reaches
            // world-tour-league/v2/season/s1/me/increment carrying CycleId 3 and IncrementAmount
            // 10.
            return CreateWheelNetworkRequest<WorldTourLeaguePlayerStatusResponse>(
                string.Format("world-tour-league/v2/season/{0}/me/increment", seasonId),
                HttpMethod.Post, new WorldTourLeagueIncrementRequest()
                {
                    CycleId = cycleId,
                    IncrementAmount = incrementAmount
                },
                callback, priority);
        }

        public static WheelNetworkRequest GetWorldTourLeaderboardMetadata(Action<Response<WorldTourLeagueSeasonMetadataResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This is a GET on the season metadata path with no query parameters.
            return CreateWheelNetworkRequest<WorldTourLeagueSeasonMetadataResponse>("world-tour-league/v2/season-metadata", HttpMethod.Get, null, callback, priority);
        }

        // Puzzle Share
        public static WheelNetworkRequest GetPuzzleShareClues(Action<Response<ClueListsResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<ClueListsResponse>("puzzle-share/clues", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetPuzzlePlayList(Action<Response<List<SharedPuzzle>>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Both puzzle lists return a bare List<SharedPuzzle>, and they differ only in their
            // paths.
            return CreateWheelNetworkRequest<List<SharedPuzzle>>("puzzle-share/play-list", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetMyPuzzleList(Action<Response<List<SharedPuzzle>>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            return CreateWheelNetworkRequest<List<SharedPuzzle>>("puzzle-share/my-puzzles", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetShowForSharedPuzzle(string sharedPuzzleId, Action<Response<SharedPuzzleShowResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The trailing flag is true here, unlike every other puzzle-share call in this
            // factory.
            return CreateWheelNetworkRequest<SharedPuzzleShowResponse>(string.Format("puzzle-share/show/{0}", sharedPuzzleId), HttpMethod.Get, null, callback, priority, null, null, true);
        }

        public static WheelNetworkRequest CreateSharedPuzzle(CreateSharedPuzzleRequest request, Action<Response<SharedPuzzle>> callback)
        {
            // Priority is fixed at High inside the call rather than taken as a parameter.
            // UpdateSharedPuzzle does the same.
            return CreateWheelNetworkRequest<SharedPuzzle>("puzzle-share/create", HttpMethod.Post, request, callback, NetworkRequestPriority.High);
        }

        public static WheelNetworkRequest UpdateSharedPuzzle(UpdateSharedPuzzleRequest request, Action<Response<SharedPuzzle>> callback)
        {
            // This has the same shape as CreateSharedPuzzle, with the update request posted to
            // puzzle-share/update.
            return CreateWheelNetworkRequest<SharedPuzzle>("puzzle-share/update", HttpMethod.Post, request, callback, NetworkRequestPriority.High);
        }

        public static WheelNetworkRequest DeleteSharedPuzzle(SharedPuzzleInviteRequest request, Action<Response<SharedPuzzle>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The id in the path is read from request.SharedPuzzleId, and the same request is also
            // sent as the body, so the two always match.
            return CreateWheelNetworkRequest<SharedPuzzle>(string.Format("puzzle-share/{0}/delete", request.SharedPuzzleId), HttpMethod.Post, request, callback, priority);
        }

        public static WheelNetworkRequest AddPuzzleToPlaylist(SharedPuzzleInviteRequest request, Action<Response<SharedPuzzle>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // As in DeleteSharedPuzzle, the path id comes from request.SharedPuzzleId, so puzzle
            // p1 gives puzzle-share/play-list/add/p1, and the request is also the body.
            return CreateWheelNetworkRequest<SharedPuzzle>(string.Format("puzzle-share/play-list/add/{0}", request.SharedPuzzleId), HttpMethod.Post, request, callback, priority);
        }

        public static WheelNetworkRequest InvitePlayersToPlayPuzzle(SharedPuzzleInviteRequest request, Action<Response> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The invite request is posted as the body to a fixed path that carries no id, and the
            // callback is untyped.
            return CreateWheelNetworkRequest("puzzle-share/invite", HttpMethod.Post, request, callback, priority);
        }

        public static WheelNetworkRequest CompleteSharedPuzzle(CompleteSharedPuzzleRequest request, Action<Response<CompleteSharedPuzzleResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The completion request is posted as the body, and the response is typed as
            // CompleteSharedPuzzleResponse.
            return CreateWheelNetworkRequest<CompleteSharedPuzzleResponse>("puzzle-share/complete", HttpMethod.Post, request, callback, priority);
        }

        // Exchange Ticket Gifts
        public static WheelNetworkRequest GetGiftBoxList(Action<Response<GiftBoxListResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This is a plain GET for the gift box list under the giftbox/v2 root.
            return CreateWheelNetworkRequest<GiftBoxListResponse>("giftbox/v2/list", HttpMethod.Get, null, callback, priority);
        }
        public static WheelNetworkRequest OpenGiftBox(GiftBoxOpenRequest request, Action<Response<GiftBoxOpenResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The open request is posted as the body, and the result is typed as
            // GiftBoxOpenResponse.
            return CreateWheelNetworkRequest<GiftBoxOpenResponse>("giftbox/v2/open", HttpMethod.Post, request, callback, priority);
        }
        public static WheelNetworkRequest GetStreakMechanics(Action<Response<StreakResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // This path sits under giftbox/ but outside its v2 segment.
            return CreateWheelNetworkRequest<StreakResponse>("giftbox/streak-mechanics", HttpMethod.Get, null, callback, priority);
        }

        // Crafting
        public static WheelNetworkRequest GetAvailablePrizePlans(Action<Response<List<PrizePlanDto>>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {

            // This GET has no body or query and returns a bare List<PrizePlanDto>.
            return CreateWheelNetworkRequest<List<PrizePlanDto>>
                ("crafting/prize-plans/prize-plans/available", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest RedeemRecipe(string prizePlanId, string recipeId, Action<Response<InventoryTransactionResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Both ids are strings placed by position, plan first and recipe second. Plan p1 and
            // recipe r2 give crafting/prize-plans/p1/recipes/r2/redeem, so swapping the arguments
            // still compiles.
            return CreateWheelNetworkRequest<InventoryTransactionResponse>
                (string.Format("crafting/prize-plans/{0}/recipes/{1}/redeem", prizePlanId, recipeId), HttpMethod.Post, null, callback, priority);
        }

        public static WheelNetworkRequest GetRedeemedPrizes(Action<Response<List<PrizePlanPrizesDto>>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {

            // This GET returns a bare List<PrizePlanPrizesDto> from crafting/prizes/redeemed.
            return CreateWheelNetworkRequest<List<PrizePlanPrizesDto>>
                ("crafting/prizes/redeemed", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetTutorialIngredients(Action<Response<InventoryTransactionResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {

            // Both tutorial grant calls are bodiless POSTs. This one returns an
            // InventoryTransactionResponse, and the next returns a single PrizePlanDto.
            return CreateWheelNetworkRequest<InventoryTransactionResponse>
                ("crafting/prize-plans/grant-ftue-ingredients", HttpMethod.Post, null, callback, priority);
        }

        public static WheelNetworkRequest GetTutorialPrizePlan(Action<Response<PrizePlanDto>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {

            return CreateWheelNetworkRequest<PrizePlanDto>
                ("crafting/prize-plans/grant-ftue-prizeplan", HttpMethod.Post, null, callback, priority);
        }

        // Buffs
        public static WheelNetworkRequest GetBuffsManifest(string version, Action<Response<TorneVik.Common.Modules.Buffs.BuffsManifest>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            Dictionary<string, string> queryParams = null;
            // A null or empty version leaves the query out entirely instead of sending a blank
            // version.
            if (!string.IsNullOrEmpty(version)) {
                queryParams = new Dictionary<string, string>()
                {
                    { "version", version }
                };
            }
            // The named queryParams argument follows priority, so headers stay null.
            return CreateWheelNetworkRequest<TorneVik.Common.Modules.Buffs.BuffsManifest>
                ("buffs/manifest", HttpMethod.Get, null, callback, priority, queryParams: queryParams);
        }

        public static WheelNetworkRequest GetUserActiveBuffs(Action<Response<List<TorneVik.Common.Modules.Buffs.UserBuffDto>>> callback,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The active buffs arrive as a bare List<UserBuffDto> from a GET with no query
            // parameters.
            return CreateWheelNetworkRequest<List<TorneVik.Common.Modules.Buffs.UserBuffDto>>
                ("buffs/me/active", HttpMethod.Get, null, callback, priority);
        }

        // Gachas

        public static WheelNetworkRequest GetUserGachas(Action<Response<List<PrizeBoxDto>>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High) 
        {
            // The user's gachas arrive as a bare List<PrizeBoxDto>.
            return CreateWheelNetworkRequest<List<PrizeBoxDto>>
                ("gachas/me", HttpMethod.Get, null, callback, priority);
        }

        /// <summary>
        /// With category k1 and owned id g2, the bodiless POST goes to gachas/k1/g2/open.
        /// </summary>
        public static WheelNetworkRequest OpenGacha(string categoryKey, string ownedGachaId, Action<Response<InventoryTransactionResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High) 
        {
            // Both keys are joined into the path unescaped, in the order category first and then
            // owned id.
            return CreateWheelNetworkRequest<InventoryTransactionResponse>
                (string.Format("gachas/{0}/{1}/open", categoryKey, ownedGachaId), HttpMethod.Post, null, callback, priority);
        }

        // Account Recovery

        public static WheelNetworkRequest RecoverAccount(string secret, Action<Response> callback)
        {
            // The secret travels as a single path segment, so it is percent-escaped; without this
            // a "/", "?" or "#" inside it would split the path or start a query string and reach a
            // different route. Uri.EscapeDataString throws ArgumentNullException on a null secret,
            // so callers must pass a non-null value.
            var endpointUrl = "account-recovery-info/" + Uri.EscapeDataString(secret);
            // There is no priority parameter, so the helper's High default applies.
            return CreateWheelNetworkRequest(endpointUrl, HttpMethod.Get, null, callback);
        }

        // Subscriptions

        public static WheelNetworkRequest GetSubscriptionsManifest(Action<Response<TorneVik.Common.Subscriptions.SubscriptionsManifest>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High) 
        {
            // This is a plain GET for the subscriptions manifest.
            return CreateWheelNetworkRequest<TorneVik.Common.Subscriptions.SubscriptionsManifest>("subscriptions/manifest", HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetSubscriptionInfo(string subscriptionId, Action<Response<TorneVik.Common.Subscriptions.SubscriptionDto>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The id fills the segment that GetUserActiveSubscriptions fills with me, so an id of
            // me produces subscriptions/me, the same path as that call.
            return CreateWheelNetworkRequest<TorneVik.Common.Subscriptions.SubscriptionDto>(string.Format("subscriptions/{0}", subscriptionId), HttpMethod.Get, null, callback, priority);
        }

        public static WheelNetworkRequest GetUserActiveSubscriptions(Action<Response<List<TorneVik.Common.Subscriptions.UserSubscriptionDto>>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High) 
        {
            // The active subscriptions arrive as a bare List<UserSubscriptionDto>.
            return CreateWheelNetworkRequest<List<TorneVik.Common.Subscriptions.UserSubscriptionDto>>("subscriptions/me", HttpMethod.Get, null, callback, priority);
        }

        /// <summary>
        /// Get periodic items.
        /// </summary>
        public static WheelNetworkRequest GetInventoryPeriodicGrants(Action<Response<PeriodicGrantsResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // A POST with no body, which returns the periodic grants.
            return CreateWheelNetworkRequest<PeriodicGrantsResponse>("inventory/v2/me/periodic-grants", HttpMethod.Post, null, callback, priority);
        }
    }


}
