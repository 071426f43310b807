/*
 * Builds analytics game-transaction records for gameplay and economy events and hands them on to
 * the shared GameTransaction sink. The Track methods build a GameTransactionData with a
 * transaction type, a context and usually an AssociatedInventory ledger of commodity key and
 * quantity pairs, in which spending is entered as a negative quantity and gains as positive ones.
 * Every record then passes through SetTransactionData, which adds details of the current show,
 * balance info, streak levels and league name before forwarding it. Several methods derive their
 * context from ShowService.Instance.CurrentShow through GetContext, so what they report depends on
 * which show is current when they are called. Callers reach these methods through the static
 * Instance.
 */
using System.Collections.Generic;
using Cymetec;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Bonus;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Achievements;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Analytics
{
    public class AnalyticsGameTransactionManager : AnalyticsBaseManager
    {
        /// <summary>
        /// Shared instance that callers use to reach every tracking method below.
        /// </summary>
        public static readonly AnalyticsGameTransactionManager Instance = new AnalyticsGameTransactionManager();

        static Dictionary<string, int> cru;

        /// <summary>
        /// Records a store purchase only when the event carries a listing. Listings flagged
        /// IsDenominationUSP become an IAPPurchase with a price in cents. Other listings are
        /// recorded only for the two storefront contexts handled in the switch below.
        /// </summary>
        public void TrackPurchaseCompleted(PurchaseCompleteEvent evt, GameTransactionContext? lastGameTransactionContext = null)
        {
            if (evt.PurchasedStoreListing == null) return;
            var item = evt.PurchasedStoreListing;

            // Falls back to Storefront when the caller has no earlier context, so a plain store
            // purchase with no argument is tagged Storefront.
            var context = lastGameTransactionContext != null ? lastGameTransactionContext.Value : GameTransactionContext.Storefront;

            if (evt.PurchasedStoreListing.IsDenominationUSP)
            {
                // The price goes into PriceInCents straight from Cost.Quantity, so the listing
                // cost is read as cents. The ledger holds the granted items with no negative cost
                // entry.
                SetTransactionData(new GameTransactionData(GameTransactionType.IAPPurchase, context)
                {
                    AssociatedInventory = item.GetAssociatedList(), PriceInCents = item.Cost.Quantity, StoreListingName = item.Name,
                    StoreFrontName = PurchaseService.Instance.GetStoreFrontName(item.StoreFrontContext)
                });
            }
            else
            {
                // Stays null for any storefront context not listed below, and the check after the
                // switch then drops the purchase without recording it.
                string transactionType = null;
                switch (item.StoreFrontContext)
                {
                    case "VanityFrames":
                        transactionType = GameTransactionType.VanityFramePurchase;
                        break;
                    case "CraftingGachaStore":
                        transactionType="CraftingGacha";
                        break;
                }

                // The string is treated as a sequence of chars here, so both null and "" skip the
                // record.
                if (!transactionType.IsNullOrEmpty<char>())
                {
                    SetTransactionData(new GameTransactionData(transactionType, context)
                    {
                        AssociatedInventory = item.GetAssociatedList(), StoreListingName = item.Name,
                        StoreFrontName = PurchaseService.Instance.GetStoreFrontName(item.StoreFrontContext)
                    });
                }
            }
        }

        /// <summary>
        /// Writes a two-entry ledger: Energy goes up by the refill amount and the price commodity
        /// goes down by its cost. For example, a refill of 5 that costs 20 of some commodity gives
        /// ("Energy", 5) and (key, -20).
        /// </summary>
        public void TrackTicketRefilled(PurchaseInfo.PriceOption priceOption, int refillAmount)
        {
            SetTransactionData(new GameTransactionData(GameTransactionType.TicketsPurchase, GameTransactionContext.Storefront)
            {
                AssociatedInventory = new List<KeyValuePair<string, int>>() {
                    new KeyValuePair<string, int>("Energy", refillAmount),
                    new KeyValuePair<string, int>(priceOption.Cost.CommodityKey, -priceOption.Cost.Quantity)
                }
            });
        }

        /// <summary>
        /// Merges the optional single commodity and the optional prize list into one ledger of
        /// gains. A null commodity or a null or empty list simply adds nothing.
        /// </summary>
        internal void TrackIncentAd(Prize commodity, List<Prize> prizes)
        {
            var ledger = new List<KeyValuePair<string, int>>();

            if (commodity != null)
            {
               ledger.AddKeyValuePair(commodity.CommodityKey, commodity.Quantity);
            }

            if(!prizes.IsNullOrEmpty())
            {
                foreach(var prize in prizes)
                {
                    ledger.AddKeyValuePair(prize.CommodityKey, prize.Quantity);
                }
            }

            // If neither source added anything, no IncentVideo record is sent at all.
            if (ledger.IsNullOrEmpty())
            {
                return;
            }

            SetTransactionData(new GameTransactionData(GameTransactionType.IncentVideo, GameTransactionContext.Storefront)
            {
                AssociatedInventory = ledger
            });
        }

        /// <summary>
        /// Can send up to three start records for one show. One is sent for a WorldTourRandom show.
        /// One is sent when the current show's context is a daily or premium tournament. One is
        /// sent for a fast tournament. Each record carries the entry fee as a negative amount plus
        /// the active upgrades.
        /// </summary>
        public void TrackShowCreated(ShowModel show)
        {
            if (show.ShowType == ShowType.WorldTourRandom)
            {
                // The entry fee is the location's EnergyCost with its sign flipped, so a location
                // costing 3 energy is logged as ("Energy", -3).
                var worldTourLocationEntryFee = -LocationService.Instance.GetLocation(show.Show.LocationId, true).EnergyCost;
                var context = GameTransactionContext.WorldTour;
                // Tutorial world tour shows are reported under the Tutorial context instead of
                // WorldTour.
                if (show.IsTutorial)
                {
                    context = GameTransactionContext.Tutorial;
                }

                var worldTourShowStart = new GameTransactionData(GameTransactionType.StartWorldTourShow, context)
                {
                    AssociatedInventory = new List<KeyValuePair<string, int>>() {
                        new KeyValuePair<string, int>("Energy", worldTourLocationEntryFee)
                    }
                };
                AddActiveBuffsToTransactionContext(worldTourShowStart);

                SetTransactionData(worldTourShowStart);
            }

            // The tournament check looks at the context of ShowService's current show, not at the
            // show passed in, although the tournament itself is looked up by show.TournamentId.
            if (IsRequiredContext(GameTransactionContext.DailyTournament) ||
                IsRequiredContext(GameTransactionContext.PremiumTournament))
            {
                GetTournamentResponse tournament = TournamentService.Instance.Tournaments[show.TournamentId];

                // GetContext returns a single value and nothing in between changes the current
                // show, so at most one of the two branches below runs and uses this fee list.
                List<KeyValuePair<string, int>> participationFees = new List<KeyValuePair<string, int>>() {
                    new KeyValuePair<string, int>(tournament.ShowEntryFee.CommodityKey, -tournament.ShowEntryFee.CommodityQuantity)
                };

                if (IsRequiredContext(GameTransactionContext.DailyTournament))
                {
                    GameTransactionData dailyTournamentShowStartData = new GameTransactionData(GameTransactionType.StartDailyTournament, GameTransactionContext.DailyTournament)
                    {
                        AssociatedInventory = participationFees
                    };
                    AddActiveBuffsToTransactionContext(dailyTournamentShowStartData);
                    SetTransactionData(dailyTournamentShowStartData);
                }

                if (IsRequiredContext(GameTransactionContext.PremiumTournament))
                {
                    GameTransactionData premiumTournamentShowStartData = new GameTransactionData(GameTransactionType.StartPremiumTournament, GameTransactionContext.PremiumTournament)
                    { 
                        AssociatedInventory = participationFees
                    };
                    AddActiveBuffsToTransactionContext(premiumTournamentShowStartData);
                    SetTransactionData(premiumTournamentShowStartData);
                }
            }

            if (show.IsFastTournament)
            {
                // The entry fee comes from the cached fast-play tier list, matched by the show's
                // FastPlayTierId.
                List<FastPlayTierDto> fastPlayTiersResponse = TournamentService.Instance.FastPlayTiersResponseCached.Tiers;
                FastPlayTierDto fastPlayTier = fastPlayTiersResponse.Find(tier => tier.TierId == show.FastPlayTierId);

                List<KeyValuePair<string, int>> participationFees = new List<KeyValuePair<string, int>>() {
                    new KeyValuePair<string, int>(fastPlayTier.EntryCommodityKey, -fastPlayTier.EntryCommodityQuantity)
                };
                GameTransactionData fastTournamentShowStartData = new GameTransactionData(GameTransactionType.StartFastTournament, GameTransactionContext.FastTournament)
                {
                    AssociatedInventory = participationFees
                };
                AddActiveBuffsToTransactionContext(fastTournamentShowStartData);
                SetTransactionData(fastTournamentShowStartData);
            }
        }

        /// <summary>
        /// Logs the configured social challenge entry cost as a negative ledger amount under the
        /// SocialChallenge context.
        /// </summary>
        public void TrackSocialChallengePurchaseEntry()
        {
            var socialChallengeEntryFee = GameConfigurations.SocialChallenge.GameEntryCost;
            List<KeyValuePair<string, int>> participationFees = new List<KeyValuePair<string, int>>() {
                    new KeyValuePair<string, int>(socialChallengeEntryFee.CommodityKey, -socialChallengeEntryFee.Quantity)
                };

            SetTransactionData(new GameTransactionData(GameTransactionType.StartSocialChallenge, GameTransactionContext.SocialChallenge)
            {
                AssociatedInventory = participationFees
            });
        }

        /// <summary>
        /// Only premium tournament entries are recorded, and with no ledger. Other tournament types
        /// produce nothing.
        /// </summary>
        public void TrackEnterTournamentEvent(EnterTournamentEvent evt)
        {
            if (evt.Type == TorneVik.Common.TournamentType.Premium)
            {
                GameTransactionData enteringTournamentTransaction = new GameTransactionData(GameTransactionType.EnterPremiumTournament, GameTransactionContext.PremiumTournament);
                SetTransactionData(enteringTournamentTransaction);
            }
        }

        /// <summary>
        /// The record depends on login state: a logged-in user gets InitialBalance under Login, and
        /// anyone else gets FacebookConnect under SocialChallenge.
        /// </summary>
        public void TrackFacebookConnected(FacebookConnectedEvent evt)
        {
            if (UserService.Instance.IsLoggedIn)
            {
                var gtd = new GameTransactionData(GameTransactionType.InitialBalance, GameTransactionContext.Login);
                SetTransactionData(gtd); }
            else
            {
                SetTransactionData(new GameTransactionData(GameTransactionType.FacebookConnect, GameTransactionContext.SocialChallenge));
            }
        }

        /// <summary>
        /// Must be called while a show is current, which the assert checks. A record is sent only
        /// when the bonus round was bought, and it is tagged with the current show's context.
        /// </summary>
        public void TrackBonusRoundAccess()
        {
            ShowModel show = ShowService.Instance.CurrentShow;
            WoFDebug.Assert(show != null, "Show can't be null during GoToBonus.");

            // Track bonus round access if user paid to play it.
            if (show.PurchasedBonusRound == ShowModel.BonusRoundEntry.Purchased)
            {
                // The cost comes from ShowService for the current show and is logged as a negative
                // amount of its commodity.
                var costCommodity = ShowService.Instance.BonusRoundEntryCostForCurrentShow;
                SetTransactionData(new GameTransactionData(GameTransactionType.BonusRoundAccess, GetContext())
                {
                    AssociatedInventory = new List<KeyValuePair<string, int>>() {
                        new KeyValuePair<string, int>(costCommodity.CommodityKey, -costCommodity.Quantity)
                    }
                });
            }
        }

        /// <summary>
        /// Logs the replay as a Diamonds spend equal to NextRetryCost at the moment of the call.
        /// For example, a NextRetryCost of 10 gives ("Diamonds", -10).
        /// </summary>
        public void TrackBonusRoundReplay(BonusModel bonusRound)
        {
            var gtd = new GameTransactionData(GameTransactionType.BonusRoundReplay, GetContext())
            {
                AssociatedInventory = new List<KeyValuePair<string, int>>() {
                    new KeyValuePair<string, int>("Diamonds", -bonusRound.NextRetryCost)
                }
            };

            SetTransactionData(gtd);
        }

        /// <summary>
        /// One hint used is logged as -1 Hints, with no pack cost and so no second record.
        /// </summary>
        public void TrackHintUsed(string type, GameTransactionContext context, int? puzzleId)
        {
            TrackHintsTransaction(-1, type, context, puzzleId, null);
        }

        /// <summary>
        /// A purchase logs +amount Hints and also passes the pack cost, which triggers a second
        /// HintsPurchase record.
        /// </summary>
        public void TrackHintsPurchased(int amount, Cost packCost, string type, GameTransactionContext context, int? puzzleId)
        {
            TrackHintsTransaction(amount, type, context, puzzleId, packCost);
        }

        /// <summary>
        /// Sends the Hints change first and then, only when a pack cost is given, a separate
        /// HintsPurchase record that holds the cost as a negative amount. So a purchase yields two
        /// records in that order.
        /// </summary>
        private void TrackHintsTransaction(int amount, string type, GameTransactionContext context, int? puzzleId, Cost purchasePackCost = null)
        {
            var gtd = new GameTransactionData(type, context) { AssociatedInventory = new List<KeyValuePair<string, int>>() { new KeyValuePair<string, int>("Hints", amount) } };

            // The puzzle id is added to Extras only when the caller knows it.
            if (puzzleId.HasValue)
            {
                gtd.Extras["puzzleid"] = puzzleId.Value;
            }

            SetTransactionData(gtd);

            if (purchasePackCost != null)
            {
                var purchaseData = new GameTransactionData("HintsPurchase", context) {
                    AssociatedInventory = new List<KeyValuePair<string, int>>() {
                        new KeyValuePair<string, int>(purchasePackCost.CommodityKey, -purchasePackCost.Quantity)
                    }
                };

                SetTransactionData(purchaseData);
            }
        }

        /// <summary>
        /// Works out from the show's won prizes whether the player leveled up, and returns early if
        /// not. On a level-up it reports the new level to the Cymetec platform, logs old and new
        /// levels for debugging, records the rewards for the levels gained and, last, sends a
        /// LevelUp event to Leanplum.
        /// </summary>
        public void TrackLevelup(Response<ShowEndResponseBase> showEndResponse)
        {
            var levelUpInfo = AchievementService.Instance.GetLevelUpInfo(showEndResponse.Data.PrizesWon);

            if (!levelUpInfo.LeveledUp)
                return;

            var playerLevel = levelUpInfo.NewLevel;
            CymetecPlatform.Instance.TrackLevelUp(playerLevel.ToString(), AddBalanceInfoToExtras());
            DebugLogParameters(GameTransactionType.LevelUp, "previous", levelUpInfo.OldLevel.ToString(), "now", levelUpInfo.NewLevel.ToString());

            // Tutorial shows report under Tutorial; every other show type reports under WorldTour.
            var context = (showEndResponse.Data.ShowType == ShowType.Tutorial) ? GameTransactionContext.Tutorial : GameTransactionContext.WorldTour;

            // Asks for the rewards between the old and new level, so a jump of several levels is
            // covered by one record.
            var rewards = AchievementService.Instance.GetLevelupRewards(levelUpInfo.OldLevel, levelUpInfo.NewLevel);

            if (rewards != null)
            {
                var prizesList = new List<Prize>();

                foreach (var reward in rewards)
                {
                    // Quantity is nullable here and is read with .Value, so every reward must
                    // carry a quantity; an empty one throws InvalidOperationException.
                    var prize = new Prize(reward.CommodityKey, reward.Quantity.Value);
                    // Prizes are gathered through InventoryService.AddPrizeNoDuplicateCommodities
                    // instead of a plain Add before they become the ledger.
                    InventoryService.AddPrizeNoDuplicateCommodities(prizesList, prize);
                }

                var keyValues = prizesList.GetAssociatedList();

                // The LevelUp record is sent only when the rewards produce at least one ledger
                // pair.
                if (!keyValues.IsNullOrEmpty())
                {
                    var levelUpTransaction = new GameTransactionData(GameTransactionType.LevelUp, context)
                    {
                        AssociatedInventory = keyValues
                    };

                    SetTransactionData(levelUpTransaction);
                }
            }

            // The Leanplum event is sent on every level-up, even when there were no rewards to
            // record.
            TorneVik.Common.Singleton<LeanplumService>.Instance.Track("LevelUp", new Dictionary<string, object>() { { "Level", levelUpInfo.NewLevel } });
        }

        /// <summary>
        /// Records the prizes from a completed show. It does so only when the response succeeded
        /// and the show was a SocialChallenge or WorldTourRandom show; any other result returns
        /// without a record.
        /// </summary>
        public void TrackShowComplete(Response<ShowEndResponseBase> showEndResponse)
        {
            if (!showEndResponse.IsSuccess)
            {
                return;
            }

            if (showEndResponse.Data.ShowType != ShowType.SocialChallenge && showEndResponse.Data.ShowType != ShowType.WorldTourRandom)
            {
               return;
            }

            // Only the two show types left after the filter reach this point, so the type is
            // chosen between them alone.
            var transactionType = showEndResponse.Data.ShowType == ShowType.SocialChallenge ? GameTransactionType.SocialChallengeShowComplete : GameTransactionType.WorldTourShowComplete;

            
            var context = GameTransactionContext.WorldTour;
            if (showEndResponse.Data.ShowType == ShowType.Tutorial)
            {
                context = GameTransactionContext.Tutorial;
            }

            // The prizes won become the ledger, and the location is set from the response.
            // SetTransactionData may still overwrite the location from the current show.
            GameTransactionData showCompleteData = new GameTransactionData(transactionType, context)
            {
                AssociatedInventory = showEndResponse.Data.PrizesWon.GetAssociatedList(),
                LocationId = showEndResponse.Data.LocationId,
                LocationKey = LocationService.Instance.GetLocationKeyForId(showEndResponse.Data.LocationId)
            };
            AddActiveBuffsToTransactionContext(showCompleteData);

            SetTransactionData(showCompleteData);
        }

        public void TrackFriendGift()
        {
            SetTransactionData(new GameTransactionData(GameTransactionType.FriendGift, GameTransactionContext.SocialChallenge));
        }

        public void TrackIncentivizedVideo() 
        {
           SetTransactionData(new GameTransactionData(GameTransactionType.IncentivizedVideo, GameTransactionContext.Storefront));
        }

        /// <summary>
        /// Logs one ledger pair per collectible, holding that collectible's owned count, under
        /// CollectibleMenu. It also sends a Leanplum event carrying the collection's location key
        /// as an integer.
        /// </summary>
        public void TrackCollectionRedeem(CollectibleCollection collectibleCollection)
        {
            var commodities = new List<KeyValuePair<string, int>>();

            foreach (var collectible in collectibleCollection)
            {
                commodities.AddKeyValuePair(collectible.Key, collectible.OwnedCount());
            }

            SetTransactionData(new GameTransactionData(GameTransactionType.CollectionRedeem, GameTransactionContext.CollectibleMenu)
            {
                LocationKey = collectibleCollection.LocationKey,
                LocationId = LocationService.Instance.GetLocationIdForKey(collectibleCollection.LocationKey),
                AssociatedInventory = commodities
            });

            TorneVik.Common.Singleton<LeanplumService>.Instance.Track("CollectionRedeem", new Dictionary<string, object>() { { "LocationKey", (int)collectibleCollection.LocationKey } });
        }

        /// <summary>
        /// Failed collects are dropped; a successful one records only the frame's location key,
        /// with no ledger.
        /// </summary>
        public void TrackVanityFrameCollect(VanityFrame frame, GameTransactionContext context, bool failed)
        {
            if(failed)
            {
                return;
            }

            var transaction = new GameTransactionData(GameTransactionType.VanityFrameCollect,context);
            transaction.LocationKey =  frame.LocationKey;
            SetTransactionData(transaction);
        }

        /// <summary>
        /// Adds up the quantities of the achievement's rewards into the ledger, skipping any reward
        /// whose quantity is null, and records the claim with the achievement id as a string.
        /// </summary>
        public void TrackClaimAchievement(MeldeVex.Common.Models.Achievements.Achievement achievement)
        {
            List<KeyValuePair<string, int>> commodities = new List<KeyValuePair<string, int>>();

            if (!achievement.AchievementRewards.IsNullOrEmpty())
            {
                for (int rewardIndex = 0; rewardIndex < achievement.AchievementRewards.Count; rewardIndex++)
                {
                    int? itemQuantity = achievement.AchievementRewards[rewardIndex].Quantity;
                    if (itemQuantity != null)
                    {
                        commodities.Increase(achievement.AchievementRewards[rewardIndex].CommodityKey, itemQuantity.Value);
                    }
                }
            }
            // Mission-scoped achievements are reported under World, daily ones under DailyAchievement,
            // all other scopes under LifetimeAchievement.
            var context = achievement.Scope == AchievementScope.MISSION ? GameTransactionContext.WorldTour
                : achievement.Scope == AchievementScope.Daily ? GameTransactionContext.DailyAchievement
                : GameTransactionContext.LifetimeAchievement;
            SetTransactionData(new GameTransactionData(GameTransactionType.AchievementClaim, context)
            {
                AchievementId = achievement.Id.ToString(),
                AssociatedInventory = commodities
            });
        }
        /// <summary>
        /// Reads the prizes for the first pending season result and records them as gains. If there
        /// are no prizes, nothing is sent.
        /// </summary>
        public void TrackWorldTourSeasonEnd()
        {
            List<KeyValuePair<string, int>> ledger = new List<KeyValuePair<string, int>>();
            WorldTourLeagueSeasonResults seasonResults = WorldTourLeaderboardsService.Instance.FirstPendingResult;
            var leaguePrizes = WorldTourLeaderboardsService.Instance.PendingResultPlayerLeaguePrizes(seasonResults);
            if (leaguePrizes.IsNullOrEmpty())
            {
                return;
            }
            foreach (Prize leaguePrize in leaguePrizes)
            {
                ledger.AddKeyValuePair(leaguePrize.CommodityKey, leaguePrize.Quantity);
            }
            SetTransactionData(new GameTransactionData(GameTransactionType.LiveEventResult, GameTransactionContext.WorldTourSeasonEnd)
            {
                AssociatedInventory = ledger
            });
        }
        /// <summary>
        /// Sends nothing for a null entry or an entry without rewards. Otherwise it logs all
        /// rewards as gains under the context the inbox entry itself reports.
        /// </summary>
        internal void TrackEventRewardClaim(TorneVik.Common.RewardInboxEntryModel rewardInboxItem)
        {
            if (rewardInboxItem == null)
            {
                return;
            }
            List<KeyValuePair<string, int>> ledger = new List<KeyValuePair<string, int>>();
            if (!rewardInboxItem.Rewards.IsNullOrEmpty())
            {
                foreach (TorneVik.Common.RewardModel reward in rewardInboxItem.Rewards)
                {
                    ledger.AddKeyValuePair(reward.CommodityKey, reward.Quantity);
                }
                SetTransactionData(new GameTransactionData(GameTransactionType.LiveEventResult, rewardInboxItem.GetGameTransactionContext())
                {
                    AssociatedInventory = ledger
                });
            }
        }

        /// <summary>
        /// Logs the invite reward as a positive amount under SocialChallenge.
        /// </summary>
        internal void TrackIncentFacebookFriendInvite(Cost reward)
        {
            var gtd = new GameTransactionData(GameTransactionType.IncentFacebookInvite, GameTransactionContext.SocialChallenge)
            {
                AssociatedInventory = new List<KeyValuePair<string, int>>() { new KeyValuePair<string, int>(reward.CommodityKey, reward.Quantity) }
            };

            SetTransactionData(gtd);
        }

        /// <summary>
        /// Prizes are gains. A cost means the box was paid for, which switches the context to
        /// CollectibleMenu and adds the cost as a negative entry. For example, two prizes and a
        /// cost of 50 give three pairs, the last one (key, -50). With no prizes and no cost, a
        /// record with an empty ledger is still sent.
        /// </summary>
        internal void TrackGiftBoxOpen(List<Prize> prizes, Cost cost = null)
        {
            var associatedInventoryKeyValuePairs = new List<KeyValuePair<string, int>>();

            if (prizes != null)
            {
                foreach (var prize in prizes)
                {
                    associatedInventoryKeyValuePairs.AddKeyValuePair(prize.CommodityKey, prize.Quantity);
                }
            }

            
            var context = GameTransactionContext.WorldTour;
            if (cost != null)
            {
                context = GameTransactionContext.CollectibleMenu;
                associatedInventoryKeyValuePairs.AddKeyValuePair(cost.CommodityKey, -cost.Quantity);
            }

            var gtd = new GameTransactionData("GiftBox", context)
            {
                AssociatedInventory = associatedInventoryKeyValuePairs
            };

            SetTransactionData(gtd);
        }

        /// <summary>
        /// Logs the prize for updating the email address as a gain under the Prompt context.
        /// </summary>
        public void TrackUpdateEmail(Prize prize)
        {
            GameTransactionData gtd = new GameTransactionData("UpdateEmail", GameTransactionContext.Prompt)
            {
                AssociatedInventory = new List<KeyValuePair<string, int>>() {
                    new KeyValuePair<string, int>(prize.CommodityKey, prize.Quantity) }
            };

            SetTransactionData(gtd);
        }

        /// <summary>
        /// Logs received letters as a positive CraftToken ledger entry in the caller's context. It
        /// also writes the crafting category, the letter id and the quantity into Extras under
        /// item-parameter key names.
        /// </summary>
        public void TrackLettersReceived(string letterId, int quantity, GameTransactionContext context, string commodityKey)
        {
            GameTransactionData gtd = new GameTransactionData("CraftToken", context)
            {
                AssociatedInventory = new List<KeyValuePair<string, int>>() {
                    new KeyValuePair<string, int>(commodityKey,quantity)
                }
            };

            gtd.Extras[AnalyticModels.ItemParam.Item_category_id.ToString()] = AnalyticModels.CraftingItemCategory.Crafting.ToString();
            gtd.Extras[AnalyticModels.ItemParam.Item_id.ToString()] = letterId;
            gtd.Extras[AnalyticModels.ItemParam.Quantity.ToString()] = quantity;

            SetTransactionData(gtd);
        }

        /// <summary>
        /// Uses the same CraftToken layout under CraftingScreen. The quantity goes into the ledger
        /// exactly as passed, with no sign change here, so its sign is up to the caller.
        /// </summary>
        public void TrackLetterUsed(string letterId, int quantity, string commodityKey)
        {
            GameTransactionData gtd = new GameTransactionData("CraftToken", GameTransactionContext.CraftingScreen)
            {
                AssociatedInventory = new List<KeyValuePair<string, int>>() {
                    new KeyValuePair<string, int>(commodityKey,quantity)
                }
            };

            gtd.Extras[AnalyticModels.ItemParam.Item_category_id.ToString()] = AnalyticModels.CraftingItemCategory.Crafting.ToString();
            gtd.Extras[AnalyticModels.ItemParam.Item_id.ToString()] = letterId;
            gtd.Extras[AnalyticModels.ItemParam.Quantity.ToString()] = quantity;

            SetTransactionData(gtd);
        }

        /// <summary>
        /// The item id for a crafted upgrade is the buff's telemetry string from
        /// BuffInventoryService.
        /// </summary>
        public void TrackRecipeCrafted(BuffCommodity buffCrafted, string commodityKey)
        {
            string itemId = BuffInventoryService.Instance.BuffToTelemetryString(buffCrafted);
            TrackRecipeCrafted(itemId, commodityKey);
        }

        /// <summary>
        /// The item id is built from the commodity key with dots replaced by underscores and a
        /// "Perm_" prefix, so "Frame.Gold" becomes "Perm_Frame_Gold".
        /// </summary>
        public void TrackRecipeCrafted(VanityFrame vanityFrame, string commodityKey)
        {
            string itemId = "Perm_" + commodityKey.Replace('.', '_');
            TrackRecipeCrafted(itemId, commodityKey);
        }

        /// <summary>
        /// Shared by both overloads: it records exactly one crafted unit of the commodity, with the
        /// Upgrade category and the given item id in Extras.
        /// </summary>
        private void TrackRecipeCrafted(string itemId, string commodityKey)
        {
            GameTransactionData gtd = new GameTransactionData("CraftUpgrade", GameTransactionContext.CraftingScreen)
            {
                AssociatedInventory = new List<KeyValuePair<string, int>>() {
                    new KeyValuePair<string, int>(commodityKey,1)
                }
            };

            gtd.Extras[AnalyticModels.ItemParam.Item_category_id.ToString()] = AnalyticModels.CraftingItemCategory.Upgrade.ToString();
            gtd.Extras[AnalyticModels.ItemParam.Item_id.ToString()] = itemId;
            gtd.Extras[AnalyticModels.ItemParam.Quantity.ToString()] = 1;


            SetTransactionData(gtd);
        }

        /// <summary>
        /// Logs a gift taken from the inbox as a gain under the Inbox context.
        /// </summary>
        public void TrackInboxGift(string commodityKey, int quantity)
        {
            GameTransactionData gtd = new GameTransactionData("Gift", GameTransactionContext.Inbox)
            {
                AssociatedInventory = new List<KeyValuePair<string, int>>() {
                    new KeyValuePair<string, int>(commodityKey,quantity)
                }
            };
            SetTransactionData(gtd);
        }

        /// <summary>
        /// Every record passes through here. Show fields are set only when a show is current and it
        /// is not a tutorial, so tutorial and out-of-show records carry no show id or hints
        /// balance. A LocationId of 0 counts as no location and leaves any location the caller set
        /// in place. A non-zero one overwrites it.
        /// </summary>
        public void SetTransactionData(GameTransactionData data)
        {
            if(ShowService.Instance.CurrentShow != null && !ShowService.Instance.CurrentShow.IsTutorial)
            {
                 if(ShowService.Instance.CurrentShow.Show.LocationId != 0)
                 {
                    data.LocationId = ShowService.Instance.CurrentShow.Show.LocationId;
                    data.LocationKey = LocationService.Instance.GetLocationKeyForId(data.LocationId);
                 }
                data.ShowId = ShowService.Instance.CurrentShow.Show.ShowId;
                data.TournamentId = ShowService.Instance.CurrentShow.TournamentId;
                data.Extras["hints_balance"] = InventoryService.Instance.HintsQuantity;
            }
            
            // Balance, streak levels and, when known, the league are added to every record whether
            // or not a show is running.
            AddBalanceInfoToExtras(data.Extras);

            data.Extras["StreakLevel"] = AnalyticsService.Instance.LastStreakLevels.GetWorldTourStreakLevel();
            data.Extras["SpecialDestinationStreakLevel"] = AnalyticsService.Instance.LastStreakLevels.GetSpecialDestinationStreakLevel();

            if (WorldTourLeaderboardsService.Instance.LeagueName != null)
            {
                data.Extras["league"] = WorldTourLeaderboardsService.Instance.LeagueName;
            }
                            
            // The enriched record is handed to the shared GameTransaction sink, which does the
            // actual sending.
            GameTransaction.Instance.SetTransactionData(data);
        }

        /// <summary>
        /// Stores the user's active buffs as one string under the "upgrades" key, replacing any
        /// earlier value.
        /// </summary>
        private void AddActiveBuffsToTransactionContext(GameTransactionData data)
        {

            string activeBuffs = BuffInventoryService.Instance.ActiveUserBuffsToString();
            data.Extras["upgrades"] = activeBuffs;
        }

        /// <summary>
        /// Gives the current show's own context, or None when no show is running.
        /// </summary>
        private GameTransactionContext GetContext()
        {
            var show = ShowService.Instance.CurrentShow;
            return (show != null) ? show.GetGameTransactionContext() : GameTransactionContext.None;
        }

        /// <summary>
        /// Reads the current show's context again on each call, so it checks the show that is
        /// current right now.
        /// </summary>
        bool IsRequiredContext(GameTransactionContext requiredContext)
        {
            return requiredContext == GetContext();
        }

    }
}
