/*
 * Acts as a single analytics facade for the client: most calls forward their arguments to
 * AnalyticsGameInfoManager, which takes descriptive events, or to AnalyticsGameTransactionManager,
 * which takes commodity and transaction events, and some go to both. The constructor registers the
 * instance with DomainEvents, so purchases, logins, inventory changes and similar events reach the
 * Handle methods without callers invoking them. Other code writes context properties here before
 * an action, and later calls read them; a purchase outcome, for example, is reported with the
 * store and transaction contexts stored earlier. The app-open count and the last win-streak levels
 * are kept in DiskBasedCache so they survive restarts, and Initialize loads the streak levels back
 * into memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Cymetec;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AdInfo;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AppPerformance;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.EventLobby;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Common;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Achievements;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;
using MeldeVex.Common.Models.Crafting;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Social;
using MeldeVex.Common.Models.Tournaments;
using TorneVik.Client.Services;
using TorneVik.Common;
using TorneVik.Common.Subscriptions;


namespace MeldeVex.Client.Assets.Scripts.Services.Analytics
{
    /// <summary>
    /// Each IDomainEventHandler&lt;T&gt; below matches one Handle overload in the handlers region,
    /// and that overload runs when DomainEvents dispatches an event of type T to this registered
    /// instance.
    /// </summary>
    public class AnalyticsService : Singleton<AnalyticsService>, IDomainEventHandler, // let IoC know you exist
        IDomainEventHandler<InventoryItemUpdatedEvent>,
        IDomainEventHandler<FacebookConnectedEvent>, IDomainEventHandler<DidOpenNotificationEvent>,
        IDomainEventHandler<PurchaseCompleteEvent>, IDomainEventHandler<ActiveSeasonUpdatedEvent>,
        IDomainEventHandler<UserLoggedInEvent>, IDomainEventHandler<AppOpenEvent>,
        IDomainEventHandler<DisplayedNativeNotificationPromptEvent>, IDomainEventHandler<PurchaseFailedEvent>,
        IDomainEventHandler<EnterTournamentEvent>, IDomainEventHandler<SocialChallengeStarted>
    {
        /// <summary>
        /// The Obsolete attribute with error set to true turns any direct call in source into a
        /// compile error, and its message directs callers to the singleton instance property.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public AnalyticsService()
        {
            // The info manager is initialized before registration, so any domain event delivered
            // to this instance reaches a manager that is already set up.
            AnalyticsGameInfoManager.Instance.Intialize();
            DomainEvents.RegisterDomainEventHandler(this);
        }

        /// <summary>
        /// Passes through the queue held by AnalyticsBaseManager; this class keeps no queue of its
        /// own.
        /// </summary>
        public Queue<string> RecentAnalytics
        {
            get { return AnalyticsBaseManager.RecentAnalytics; }
        }

        /// <summary>
        /// Read by TrackPurchaseInitiated and by the purchase complete and failed handlers. It
        /// keeps its value until something overwrites it, so a purchase is attributed to whichever
        /// store context was stored last.
        /// </summary>
        public StoreEnterInfo.StoreEnterContext LastStoreOpenningContext { get; set; }
        public TransactionInfo.TransactionContext LastTransactionContext { get; set; }
        /// <summary>
        /// Nullable, and passed as-is to the transaction manager when a purchase completes.
        /// </summary>
        public GameTransactionContext? LastGameTransactionContext { get; set; }
        /// <summary>
        /// Read only when a FacebookConnectedEvent arrives, so it must be set before the connect
        /// flow finishes for the event to carry it.
        /// </summary>
        public ConnectionInfo.FacebookConnectContext LastFacebookConnectContext { get; set; }
        /// <summary>
        /// Read only by TrackGiftboxGifting for Request actions, which take its Key without a null
        /// check, so it must be set before a gift request is tracked.
        /// </summary>
        public Location LastGiftRequestLocation { get; set; }

        /// <summary>
        /// Loaded from DiskBasedCache in Initialize; it stays null until Initialize runs.
        /// </summary>
        private Dictionary<StreakLocationType, int> _lastStreakLevels;

        public Dictionary<StreakLocationType, int> LastStreakLevels
        {
            get { return _lastStreakLevels; }
            set
            {
                // The getter returns this in-memory dictionary, so changes made to the returned
                // dictionary are saved only when a dictionary is assigned through this setter
                // again.
                _lastStreakLevels = value;
                // Writing through to the cache lets Initialize restore the same levels on the next
                // launch.
                DiskBasedCache.Set(WheelCacheKeys.LastWinStreaksAnalyticsInfo, value);
            }
        }

        public bool GoogleLoginShowFacebookAbTest { get; set; }

        /// <summary>
        /// Persisted launch record. The ProtoMember numbers are the field tags in the protobuf
        /// encoding, and changing them would stop data already written under the old tags from
        /// mapping onto these properties.
        /// </summary>
        [ProtoContract]
        public class AppLaunchedData
        {
            [ProtoMember(1)]
            public DateTime LastOpenedDateTime { get; set; }

            [ProtoMember(2)]
            public int Opens { get; set; }
        }

        /// <summary>
        /// Holds whatever UpdateLastAppLaunched last read from the cache, which is the record from
        /// before the current launch. It is null before that call or when nothing has been cached
        /// yet.
        /// </summary>
        private AppLaunchedData LaunchedDataWrapper { get; set; }

        private int AppOpens
        {
            // A missing record counts as zero opens.
            get { return LaunchedDataWrapper != null ? LaunchedDataWrapper.Opens : 0; }
        }
        /// <summary>
        /// Set when a show is created and passed along when the show ends. If no show was created
        /// in this session, the default DateTime value is passed instead.
        /// </summary>
        private DateTime LastShowStartTime { get; set; }


        /// <summary>
        /// Comes from the most recent DidOpenNotificationEvent and is attached to the launch event
        /// in TrackAppLaunch. This class never clears it.
        /// </summary>
        private WheelNotification Notification { get; set; }
        
        /// <summary>
        /// Should run before LastStreakLevels is read, because the backing dictionary is only
        /// filled here.
        /// </summary>
        public void Initialize()
        {
            // The factory runs only when the cache has no entry, so the first run starts with an
            // empty dictionary rather than null.
            _lastStreakLevels = DiskBasedCache.GetOrCreate(WheelCacheKeys.LastWinStreaksAnalyticsInfo,
                () => new Dictionary<StreakLocationType, int>());
            AnalyticsGameInfoManager.Instance.SetDeviceInfo();
        }

        /// <summary>
        /// The launch is reported first and only then is the persisted open count updated, so it
        /// carries the state from before this launch.
        /// </summary>
        public void TrackAppLaunch()
        {
            AnalyticsGameInfoManager.Instance.TrackAppLaunch(Notification);
            UpdateLastAppLaunched();
        }

        public void TrackAchievement(Achievement achievement)
        {
            AnalyticsGameInfoManager.Instance.TrackAchievement(achievement);
        }

        public void TrackChatOpen(int recipientUserId, MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.SocialSuiteInfo.ChatContext context)
        {
            AnalyticsGameInfoManager.Instance.TrackChatOpen(recipientUserId, context);
        }

        public void TrackChatMessage(string name)
        {
            AnalyticsGameInfoManager.Instance.TrackChatMessage(name);
        }

        /// <summary>
        /// A claim is recorded twice, once as an info event and once as a transaction for whatever
        /// the achievement grants.
        /// </summary>
        public void TrackClaimAchievement(Achievement achievement)
        {
            AnalyticsGameInfoManager.Instance.TrackClaimAchievement(achievement);
            AnalyticsGameTransactionManager.Instance.TrackClaimAchievement(achievement);
        }

        public void TrackSocialChallengeMenu(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen context)
        {
            AnalyticsGameInfoManager.Instance.TrackSocialChallengeMenuOpen(context);
        }

        public void TrackSocialChallengeToastClosed(SocialChallengeMenuSettings.AnalyticsToastClose context)
        {
            AnalyticsGameInfoManager.Instance.TrackSocialChallengeToastClose(context);
        }

        public void TrackSocialChallengeNudge()
        {
            AnalyticsGameInfoManager.Instance.TrackSocialChallengeNudge();
        }

        public void TrackSocialChallengeRankChange(SocialChallengeLeaderboardRank rank)
        {
            AnalyticsGameInfoManager.Instance.TrackSocialChallengeRankChange(rank);
        }

        public void TrackMainTournamentHubEntry()
        {
            AnalyticsGameInfoManager.Instance.TrackMainTournamentHubEntry();
        }

        public void TrackOpenAchievementsMenu()
        {
            AnalyticsGameInfoManager.Instance.TrackOpenAchievementsMenu();
        }

        /// <summary>
        /// Records the start time after both trackers have run. TrackShowEnd later passes this time
        /// to the info manager.
        /// </summary>
        public void TrackShowCreated(ShowModel showModel)
        {
            AnalyticsGameInfoManager.Instance.TrackShowCreated(showModel);
            AnalyticsGameTransactionManager.Instance.TrackShowCreated(showModel);
            LastShowStartTime = DateTime.UtcNow;
        }

        public void TrackSocialChallengeMatchEntry()
        {
            AnalyticsGameTransactionManager.Instance.TrackSocialChallengePurchaseEntry();
        }

        public void TrackTutorialProgressMade(TutorialAnalyticInfo info)
        {
            AnalyticsGameInfoManager.Instance.TrackTutorialProgressMade(info);
        }

        public void TrackClientError(string identifier, string bundleVersion, string bundleShortVersionString,
            string osVersion, string osBuildVersion, bool isCrash, string dateCreated)
        {
            AnalyticsGameInfoManager.Instance.TrackClientError(identifier, bundleVersion, bundleShortVersionString,
                osVersion, osBuildVersion, isCrash, dateCreated);
        }

        /// <summary>
        /// A single show-end response feeds three events: the show-end info together with the
        /// stored start time, a level-up transaction, and a show-complete transaction.
        /// </summary>
        public void TrackShowEnd(Response<ShowEndResponseBase> showEndResponse, ShowModel show)
        {
            AnalyticsGameInfoManager.Instance.TrackShowEnd(showEndResponse, show, LastShowStartTime);
            AnalyticsGameTransactionManager.Instance.TrackLevelup(showEndResponse);
            AnalyticsGameTransactionManager.Instance.TrackShowComplete(showEndResponse);
        }

        public void TrackCategoryChanged(ShowModel showModel, int cost)
        {
            AnalyticsGameInfoManager.Instance.TrackCategoryChanged(showModel, cost);
        }

        public void TrackTournamentHubEntry(GetTournamentResponse tournament)
        {
            AnalyticsGameInfoManager.Instance.TrackTournamentHubEntry(tournament);
        }

        public void TrackTournamentLeaderboardShow(string tournamentId)
        {
            AnalyticsGameInfoManager.Instance.TrackTournamentLeaderboardShow(tournamentId);
        }

        public void TrackWorldTourNotification(WorldTourNotificationAnalyticInfo wtnAnalyticInfo)
        {
            AnalyticsGameInfoManager.Instance.TrackWorldTourNotification(wtnAnalyticInfo);
        }

        public void TrackWorldTourLeaderboards(WorldTourLeaderboardsAnalyticInfo wtlAnalyticInfo)
        {
            AnalyticsGameInfoManager.Instance.TrackWorldTourLeaderboards(wtlAnalyticInfo);
        }

        public void TrackLeftStore(bool madePurchase)
        {
            AnalyticsGameInfoManager.Instance.TrackLeftStore(madePurchase);
        }

        public void TrackUrbanAirship(string channelId)
        {
            AnalyticsGameInfoManager.Instance.TrackUrbanAirship(channelId);
        }

        public void TrackCollectionRedeem(CollectibleCollection collectibleCollection)
        {
            AnalyticsGameTransactionManager.Instance.TrackCollectionRedeem(collectibleCollection);
            AnalyticsGameInfoManager.Instance.TrackCollectionRedeem(collectibleCollection);
        }
        
        public void TrackVanityFrameCollect(VanityFrame frame, GameTransactionContext context, bool failed)
        {
            AnalyticsGameTransactionManager.Instance.TrackVanityFrameCollect(frame, context, failed);
        }

        public void TrackBonusRoundAccess()
        {
            AnalyticsGameTransactionManager.Instance.TrackBonusRoundAccess();
        }

        public void TrackBonusRoundReplay(Components.Rounds.Bonus.BonusModel bonusRound)
        {
            AnalyticsGameTransactionManager.Instance.TrackBonusRoundReplay(bonusRound);
        }

        public void TrackOutOfItemPopup(string priceCommodityKey, StoreSettings.OutOfItemPopupContext context, PurchaseInfo.StoreTriggerSource storeTriggerSource)
        {
            AnalyticsGameInfoManager.Instance.TrackOutOfItemPopup(priceCommodityKey, context, storeTriggerSource);
        }

        public void TrackTicketRefilled(PurchaseInfo.PriceOption priceOption, int refillAmount)
        {
            AnalyticsGameTransactionManager.Instance.TrackTicketRefilled(priceOption, refillAmount);
        }

        public void TrackPurchaseInitiated(StoreListingSku lastBoughtCommodity)
        {
            AnalyticsGameInfoManager.Instance.TrackPurchaseInitiated(lastBoughtCommodity, LastStoreOpenningContext, LastTransactionContext);
        }

        public void TrackVanityFrameChanged(VanityFrame oldFrame, VanityFrame newFrame, VanityFrameChangeContext context)
        {
            AnalyticsGameInfoManager.Instance.TrackVanityFrameChanged(oldFrame, newFrame, context);
        }

        public void TrackAvatarChanged(string avatarKey)
        {
            AnalyticsGameInfoManager.Instance.TrackAvatarChanged(avatarKey);
        }

        /// <summary>
        /// The ad location goes only to the info manager, and the optional commodity and prize list
        /// go only to the transaction manager, either of which may be null.
        /// </summary>
        public void TrackIncentAd(AdLocation location, Prize commodity = null, List<Prize> prizes = null)
        {
            AnalyticsGameInfoManager.Instance.TrackIncentAd(location);
            AnalyticsGameTransactionManager.Instance.TrackIncentAd(commodity, prizes);
        }

        public void TrackOfferWallAd(AdLocation location, WallAdAction action)
        {
            AnalyticsGameInfoManager.Instance.TrackOfferWallAd(location, action);
        }

        public void TrackOpenPlayerProfile(int userId, MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.PlayerProfileInfo.OpenContext openContext)
        {
            AnalyticsGameInfoManager.Instance.TrackOpenPlayerProfile(userId, openContext);
        }

        public void TrackViral(ViralType type, int count = 0, bool incentivized = false)
        {
            AnalyticsGameInfoManager.Instance.TrackViral(type, count, incentivized);
        }

        public void TrackEventLobbyEnter(Path path)
        {
            AnalyticsGameInfoManager.Instance.TrackEventLobbyEnter(path);
        }

        public void TrackEventTileOpen(EventModel evt, Path path)
        {
            AnalyticsGameInfoManager.Instance.TrackEventTileOpen(evt, path);
        }

        public void TrackMarqueeOpen(MarqueeModel marquee, Path path)
        {
            AnalyticsGameInfoManager.Instance.TrackMarqueeOpen(marquee, path);
        }

        public void TrackEventRewardClaim(RewardInboxEntryModel rewardInboxItem)
        {
            AnalyticsGameInfoManager.Instance.TrackEventRewardClaim(rewardInboxItem);
            AnalyticsGameTransactionManager.Instance.TrackEventRewardClaim(rewardInboxItem);
        }

        public void TrackHintUse(ShowModel show, List<Letter> lettersGuessedWrongByPlayer, List<Letter> lettersGuessedCorrectByPlayer, Letter? hintLetter = null)
        {
            AnalyticsGameInfoManager.Instance.TrackHintsUse(show, lettersGuessedWrongByPlayer, lettersGuessedCorrectByPlayer, hintLetter);
        }

        /// <summary>
        /// Reads CurrentRound.Puzzle with no null checks, so the show must have an active round
        /// that holds a puzzle.
        /// </summary>
        public void TrackHintUsed(ShowModel showModel)
        {
            AnalyticsGameTransactionManager.Instance.TrackHintUsed(showModel.CurrentRound.Puzzle.PuzzleType.ToAnalyticsTypeName(), showModel.GetGameTransactionContext(),
                showModel.CurrentRound.Puzzle.PuzzleId);
        }

        /// <summary>
        /// Turns the yes or no choice into a popup context, so true becomes DirectBuy and false
        /// becomes Cancel. It then reports it as an out-of-item popup with the fixed key "Hints"
        /// and the HintsPurchase trigger source.
        /// </summary>
        public void TrackHintPurchasePopup(bool userAcceptedPurchase)
        {
            var context = userAcceptedPurchase ? StoreSettings.OutOfItemPopupContext.DirectBuy : StoreSettings.OutOfItemPopupContext.Cancel;
            TrackOutOfItemPopup("Hints", context, PurchaseInfo.StoreTriggerSource.HintsPurchase);
        }

        /// <summary>
        /// A null showModel is accepted, for example when a pack is bought outside a show. In that
        /// case the context stays None and puzzleId stays null; otherwise both come from the show's
        /// current round.
        /// </summary>
        public void TrackHintPurchased(int amount, Cost packCost, string type, ShowModel showModel)
        {
           
            var triggerSource = GameTransactionContext.None;
            int? puzzleId = null;
            if (showModel != null)
            {
                triggerSource = showModel.GetGameTransactionContext();
                puzzleId = showModel.CurrentRound.Puzzle.PuzzleId;
            }

            AnalyticsGameTransactionManager.Instance.TrackHintsPurchased(amount, packCost, type, triggerSource, puzzleId);
        }

        public void TrackPuzzleShareEvent(PuzzleShareInfo info)
        {
            AnalyticsGameInfoManager.Instance.TrackPuzzleShareEvent(info);
        }

        public void TrackIncentFacebookFriendInvite(Cost reward)
        {
            AnalyticsGameTransactionManager.Instance.TrackIncentFacebookFriendInvite(reward);
        }

        public void TrackAppPerformance(Metric metric, double initialTime, double duration)
        {
            AnalyticsGameInfoManager.Instance.TrackAppPerformance(metric, initialTime, duration);
        }

        public void TrackNetworkError(string message, int errorCode, int statusCode)
        {
            AnalyticsGameInfoManager.Instance.TrackNetworkError(message, errorCode, statusCode);
        }

        public void TrackNetworkRetry(Error error, string methodName, int retriesLeft)
        {
            AnalyticsGameInfoManager.Instance.TrackNetworkRetry(error, methodName, retriesLeft);
        }

        public void TrackPlayerLevel(int level)
        {
            // The next-destination profile property is refreshed for the new level before the
            // level event itself is sent.
            TrackPlayerNextLocation(level);
            AnalyticsGameInfoManager.Instance.TrackPlayerLevel(level);
        }

        /// <summary>
        /// Does nothing unless the show type has a gift box and the response, the reward info and
        /// its box key are all present. When they are, the box location comes from the show-end
        /// response.
        /// </summary>
        public void TrackGiftBoxOpen(ShowModel show, ShowEndResponseBase showEndResponse, GiftBoxRewardsInfo giftBoxInfo)
        {
            if (show != null && show.ShowType.HasGiftBox())
            {
                if (showEndResponse != null && giftBoxInfo != null && giftBoxInfo.BoxCommodityKey != null) 
                {
                    TrackGiftBoxOpen(giftBoxInfo.BoxCommodityKey, showEndResponse.LocationId, giftBoxInfo.Prizes, show);
                } 
            }
        }

        /// <summary>
        /// Entry point for gift boxes opened outside a show, which passes no show model.
        /// </summary>
        public void TrackGiftBoxOpen(string boxCommodityKey, int locationId, List<Prize> prizes)
        {
            TrackGiftBoxOpen(boxCommodityKey, locationId, prizes, null);
        }

        private void TrackGiftBoxOpen(string boxCommodityKey, int locationId, List<Prize> prizes, ShowModel show)
        {
            // A null cost tells the transaction manager that the box was opened without being
            // bought.
            AnalyticsGameTransactionManager.Instance.TrackGiftBoxOpen(prizes, null);

            // The final argument is the success flag, and it is always true for an open.
            AnalyticsGameInfoManager.Instance.TrackGiftBoxOpen(boxCommodityKey, prizes, locationId, show, null, true);
        }

        /// <summary>
        /// The transaction manager hears only about successful purchases, together with their cost,
        /// while the info manager records every attempt along with the succeed flag.
        /// </summary>
        public void TrackGiftBoxPurchase(string giftBoxCommodityKey, List<Prize> prizes, int locationId, Cost cost, bool succeed)
        {           
            if (succeed)
            {
                AnalyticsGameTransactionManager.Instance.TrackGiftBoxOpen(prizes, cost);
            }
            AnalyticsGameInfoManager.Instance.TrackGiftBoxOpen(giftBoxCommodityKey, prizes, locationId, null, cost, succeed);
        }

        public void TrackPuzzleVote(PuzzleVoteType vote, ShowModel show)
        {
            AnalyticsGameInfoManager.Instance.TrackPuzzleVote(vote, show);
        }

        /// <summary>
        /// The email change is always tracked, and a transaction is added only when a prize came
        /// with it.
        /// </summary>
        public void TrackUpdateEmail(string email, Prize prize = null)
        {

            AnalyticsGameInfoManager.Instance.TrackUpdateEmail(email);
            if (prize != null)
            {
                AnalyticsGameTransactionManager.Instance.TrackUpdateEmail(prize);
            }
            
        }

        public void TrackAchievementToastClosed(AchievementToastCloseContext context)
        {
            AnalyticsGameInfoManager.Instance.TrackAchievementToastClosed(context);
        }

        public void TrackSouvenirCollectionView(int locationId, int selectedCollectionPageIndex)
        {
            AnalyticsGameInfoManager.Instance.TrackSouvenirCollectionView(locationId, selectedCollectionPageIndex);
        }

        public void TrackGiftBoxStoreView(int locationId, int selectedCollectionPageIndex)
        {
            AnalyticsGameInfoManager.Instance.TrackGiftBoxStoreView(locationId, selectedCollectionPageIndex);
        }

        public void TrackStarterPackPopup(bool isAccepted, StoreListingSku sku)
        {
            AnalyticsGameInfoManager.Instance.TrackStarterPackPopup(isAccepted, sku);
        }

        public void TrackSocialPageOpen(SocialSuiteInfo.OpenContext context, SocialSuiteInfo.Page page)
        {
            AnalyticsGameInfoManager.Instance.TrackSocialPageOpen(context, page);
        }

        public void TrackFriendSearch(int userId)
        {
            AnalyticsGameInfoManager.Instance.TrackFriendSearch(userId);
        }

        /// <summary>
        /// Sends no event of its own. It stores a friend count snapshot on the info manager for
        /// later events, and a null friends list counts as 0.
        /// </summary>
        public void TrackFriendUpdated()
        {
            var friends = FriendsService.Instance.Friends;
            var analytics = new SocialSuiteFriendAnalyticsInfo(friends == null ? 0 : friends.Count);
            AnalyticsGameInfoManager.Instance.LastSocialSuiteFriendAnalyticsInfo = analytics;
        }

        public void TrackFriendList(int userId, SocialSuiteInfo.Action action, SocialSuiteInfo.FriendContext context)
        {
            AnalyticsGameInfoManager.Instance.TrackFriendList(userId, action, context);
        }

        public void TrackCraftScreenOpen(CraftingContext section, string openContext)
        {
            // The section is sent as its enum member name.
            AnalyticsGameInfoManager.Instance.TrackCraftingScreen(section.ToString(), openContext);
        }

        /// <summary>
        /// Walks the recipe's reward adjustments and looks up each commodity's category. "Buffs"
        /// and "VanityFrames" are matched by case-sensitive string comparison and routed to the
        /// private overloads below; any other category is skipped. FindCommodity must find every
        /// key, because CategoryKey is read from its result without a null check.
        /// </summary>
        public void TrackRecipeCrafted(RecipeDto recipe) 
        {
            foreach (var adjustment in recipe.Rewards.Adjustments)
            {
                var commodity = InventoryService.Instance.FindCommodity(adjustment.CommodityKey);

                if (commodity.CategoryKey.Equals("Buffs"))
                {
                    var buffCrafted = BuffInventoryService.Instance.FindBuffCommodity(adjustment.CommodityKey);
                    TrackRecipeCrafted(buffCrafted, adjustment.CommodityKey);
                }
                else if (commodity.CategoryKey.Equals("VanityFrames"))
                {
                    // The "as" cast gives null when the commodity found is not a VanityFrame, and
                    // that null is passed on unchanged.
                    var vanityFrame = InventoryService.Instance.FindCommodity(adjustment.CommodityKey) as VanityFrame;
                    TrackRecipeCrafted(vanityFrame, adjustment.CommodityKey);
                }
            }
        }

        public void TrackInboxOpen(SocialSuiteInfo.OpenContext context)
        {
            AnalyticsGameInfoManager.Instance.TrackInboxOpen(context);
        }

        /// <summary>
        /// Gift actions differ in what they record. Request attaches the key of
        /// LastGiftRequestLocation. Received also records a transaction counting one gift per entry
        /// in playerIds. Any other action sends only the info event with a null location key.
        /// </summary>
        public void TrackGiftboxGifting(string boxCommodityKey, List<int> playerIds, SocialSuiteInfo.GiftAction action)
        {
            MeldeVex.Common.Models.Locations.LocationKey pointsOfInterestLocationKey = null;
            if (action == SocialSuiteInfo.GiftAction.Request)
            {
                pointsOfInterestLocationKey = LastGiftRequestLocation.Key;
            }
            else if (action == SocialSuiteInfo.GiftAction.Received)
            {
                AnalyticsGameTransactionManager.Instance.TrackInboxGift(boxCommodityKey, playerIds.Count);
            }
            AnalyticsGameInfoManager.Instance.TrackGiftboxGifting(boxCommodityKey, playerIds, action, pointsOfInterestLocationKey);
        }

        public void TrackCraftingGachaStoreOpen(CraftingGachaContext openContext)
        {
            AnalyticsGameInfoManager.Instance.TrackCraftingGachaStoreOpen(openContext);
        }

        /// <summary>
        /// Resolves the full subscription from the DTO's id and then uses the overload below.
        /// </summary>
        public void TrackSubscription(UserSubscriptionDto userSubscriptionDto, SubscriptionInfo.Status status)
        {
            var subscription = SubscriptionsService.Instance.GetSubscriptionById(userSubscriptionDto.SubscriptionId);
            TrackSubscription(subscription, status);
        }

        public void TrackSubscription(Subscription subscription, SubscriptionInfo.Status status)
        {
            AnalyticsGameInfoManager.Instance.TrackSubscription(subscription, status);
        }

        public void TrackStoreOpen(StoreEnterInfo info)
        {
            AnalyticsGameInfoManager.Instance.TrackEventOpenStore(info);
        }

        #region handlers

        public void Handle(AppOpenEvent evt)
        {
            AnalyticsGameInfoManager.Instance.TrackAppOpenFinished(evt);
        }

        public void Handle(UserLoggedInEvent evt)
        {
            AnalyticsGameInfoManager.Instance.TrackUserLoggedIn(evt);
        }

        public void Handle(FacebookConnectedEvent evt)
        {
            AnalyticsGameInfoManager.Instance.TrackFacebookConnected(evt, LastFacebookConnectContext);
            AnalyticsGameTransactionManager.Instance.TrackFacebookConnected(evt);
        }

        public void Handle(DisplayedNativeNotificationPromptEvent evt)
        {
            AnalyticsGameInfoManager.Instance.TrackDisplayedNativeNotificationPrompt(evt);
        }

        public void Handle(PurchaseCompleteEvent evt)
        {
            AnalyticsGameInfoManager.Instance.TrackPurchaseCompleted(evt, LastStoreOpenningContext, LastTransactionContext);
            AnalyticsGameTransactionManager.Instance.TrackPurchaseCompleted(evt, LastGameTransactionContext);
        }

        public void Handle(PurchaseFailedEvent evt)
        {
            AnalyticsGameInfoManager.Instance.TrackPurchaseFailed(evt, LastStoreOpenningContext, LastTransactionContext);
        }

        public void Handle(EnterTournamentEvent evt)
        {
            AnalyticsGameTransactionManager.Instance.TrackEnterTournamentEvent(evt);
        }

        /// <summary>
        /// Reuses the public match-entry method, so a started challenge and a direct call record
        /// the same transaction.
        /// </summary>
        public void Handle(SocialChallengeStarted evt)
        {
            TrackSocialChallengeMatchEntry();
        }
        
        /// <summary>
        /// Only a season ending is tracked; every other season update is ignored.
        /// </summary>
        public void Handle(MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards.ActiveSeasonUpdatedEvent evt)
        {
            if (evt.IsSeasonEnded)
            {
                AnalyticsGameTransactionManager.Instance.TrackWorldTourSeasonEnd();
            }
        }

        /// <summary>
        /// Only stores the notification. It is reported the next time TrackAppLaunch runs.
        /// </summary>
        public void Handle(DidOpenNotificationEvent evt)
        {
            Notification = evt.Notification;
        }

        #endregion

        #region utils

        private void TrackPlayerNextLocation(int playerLevel)
        {
            const string nextDestinationKey = "nextDestination";
            var value = GetPlayerNextLocationValue(playerLevel);
            // The value comes from GetPlayerNextLocationValue and may be an empty string when no
            // location is known.
            CymetecPlatform.Instance.SetProfileCustomProperty(nextDestinationKey, value, true);
        }

        /// <summary>
        /// Finds the location for the player's level and the one after it. If either lookup or its
        /// Location is null, the result is an empty string. If both point to the same location id,
        /// for example when the level is already at the last location, the result is the fixed text
        /// "your last destination". Otherwise the result is the next location's name, or an empty
        /// string if that name is null.
        /// </summary>
        private string GetPlayerNextLocationValue(int playerLevel)
        {
            var locationForLevel = InventoryManager.Instance.GetLocationForLevel(playerLevel);
            var nextLocationForLevel = InventoryManager.Instance.GetNextLocationForLevel(playerLevel);

            if (locationForLevel == null || nextLocationForLevel == null ||
                locationForLevel.Location == null || nextLocationForLevel.Location == null)
                return string.Empty;

            return nextLocationForLevel.Location.Id == locationForLevel.Location.Id ? "your last destination" : (nextLocationForLevel.Location.Name ?? string.Empty);
        }

        private void TrackRecipeCrafted(BuffCommodity buffCrafted, string commodityKey) 
{
            AnalyticsGameTransactionManager.Instance.TrackRecipeCrafted(buffCrafted, commodityKey);
        }

private void TrackRecipeCrafted(VanityFrame vanityFrame, string commodityKey) 
{
            AnalyticsGameTransactionManager.Instance.TrackRecipeCrafted(vanityFrame, commodityKey);
        }

        /// <summary>
        /// Joins a fixed prefix, the rarity's enum name and the ingredient name with underscores.
        /// For example, a rarity named Rare and a name Q give "Base_Rare_Q".
        /// </summary>
        private string IngredientToAnalyticsString(Ingredient letter)
        {
            var components = new List<string>();
            components.Add("Base");
            components.Add(letter.Rarity.ToString());
            components.Add(letter.Name);

            return string.Join("_", components.ToArray());
        }

        /// <summary>
        /// The install date is set from the open count before this launch. For example, on a first
        /// launch nothing is cached, so 0 is passed and 1 is stored; on the next launch 1 is passed
        /// and 2 is stored.
        /// </summary>
        private void UpdateLastAppLaunched()
        {
            LaunchedDataWrapper = DiskBasedCache.Get<AppLaunchedData>(WheelCacheKeys.AppLaunchedData);
            var appOpens = AppOpens;

            AnalyticsGameInfoManager.Instance.SetInstallDate(AppOpens);

            appOpens++;

            // A fresh record replaces the cached one, stamped with the current UTC time.
            var wrapper = new AppLaunchedData { LastOpenedDateTime = DateTime.UtcNow, Opens = appOpens };
            DiskBasedCache.Set(WheelCacheKeys.AppLaunchedData, wrapper);
        }
        

        public void Handle(InventoryItemUpdatedEvent evt)
        {
            // Inventory changes are ignored while accounts are being switched.
            if (GameManager.Instance.IsAccountsSwitchInProgress)
            {
                return;
            }
            
            // Only ingredient commodities are tracked, and a key that is unknown or belongs to
            // another kind of commodity returns early.
            var commodity = InventoryService.Instance.FindCommodity(evt.CommodityKey) as Ingredient;

            if (commodity == null)
                return;

            var letter = IngredientToAnalyticsString(commodity);

            // The change is the new count minus the previous quantity. For example, going from 3
            // to 5 gives +2, which is recorded as received, and going from 5 to 3 gives -2, which
            // goes to TrackLetterUsed as a negative number. A change of 0 records nothing.
            int change = evt.InventoryItem.Count - evt.PreviousQuantity;

            if (change > 0)
            {
                // Gains count as CollectibleMenu only when the last stored transaction context is
                // CollectibleMenu, and every other gain is reported as ShowReward.
                var context = LastTransactionContext == TransactionInfo.TransactionContext.CollectibleMenu
                    ? GameTransactionContext.CollectibleMenu
                    : GameTransactionContext.ShowReward;


                AnalyticsGameTransactionManager.Instance.TrackLettersReceived(letter, change, context, evt.CommodityKey);
            }
            else if (change < 0)
            {
                AnalyticsGameTransactionManager.Instance.TrackLetterUsed(letter, change, evt.CommodityKey);
            }
        }

        #endregion
    }
}
