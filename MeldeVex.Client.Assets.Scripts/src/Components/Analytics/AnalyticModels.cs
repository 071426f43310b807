/*
 * Defines the data classes and context enums that describe analytics events: transactions,
 * registration, payments, account connections, ads, puzzle sharing, the social suite,
 * subscriptions and start-up performance metrics. The global using makes AnalyticModels an alias
 * for this nested namespace across the whole compilation, so other files can write
 * AnalyticModels.TransactionInfo without their own using directive. The classes only carry data,
 * and no method here reads or sends them. Most constructors start strings as empty and lists as
 * new instances, so readers rarely meet null. The enums have no explicit values, so each member's
 * number is its position counted from zero; inserting or reordering members renumbers every later
 * member, and an unset enum property holds the first member.
 */
global using AnalyticModels = MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using System;
using System.Collections.Generic;

using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Common.Models.PuzzleShare;

namespace MeldeVex.Client.Assets.Scripts.Components.Analytics
{
    namespace AnalyticModels
    {
        #region Locations & Enums

        public enum VanityFrameChangeContext
        {
            Profile,
            RewardMoment
        }

        public enum CraftingContext
        {
            CraftingMenu,
            PrizePlans,
            Inventory,
            Reedeem
        }

        public enum ViralType
        {
            SMS,
            Email,
            FacebookInvite,
            FacebookPost,
        }

        public enum ItemParam
        {
            /// <summary>
            /// The three members share one line: Item_category_id is 0, Item_id is 1 and Quantity
            /// is 2.
            /// </summary>
            Item_category_id, Item_id, Quantity
        }

        public enum CraftingItemCategory
        {
            Crafting,
            Upgrade
        }

        public enum BuildType
        {
            Debug,
            Internal,
            Release
        }

        public enum CraftingGachaContext
        {
            Store,
            CraftingMenu
        }
        public enum AchievementToastCloseContext
        {
            SocialGame,
            SocialMenu,
            DailyTournament,
            PremiumTournament,
            Claim,
            ViewMore,
            Close
        }

        #endregion

        /// <summary>
        /// Ids, Balances and Quantities are separate lists, and nothing here makes them the same
        /// length or makes index i refer to the same entry in each.
        /// </summary>
        public class TransactionInfo
        {
            /// <summary>
            /// Starts the three lists empty and both ID strings empty, so callers can call Add
            /// without a null check. StoreListingSku stays null. Context starts at ShowEnd and Type
            /// at IAP, because those are the zero members.
            /// </summary>
            public TransactionInfo()
            {
                Ids = new List<string>();
                Balances = new List<int>();
                Quantities = new List<int>();
                LocationID = string.Empty;
                ShowID = string.Empty;
            }

            public List<string> Ids { get; set; }
            public List<int> Balances { get; set; }
            public List<int> Quantities { get; set; }
            public TransactionContext Context { get; set; }
            public TransactionType Type { get; set; }

            public string ShowID { get; set; }
            public string LocationID { get; set; }

            /// <summary>
            /// PlayerLevel, XP, XPEarned and Collection start at 0 and are plain ints with no range
            /// check.
            /// </summary>
            public int PlayerLevel { get; set; }
            public int XP { get; set; }
            public int XPEarned { get; set; }
            public int Collection { get; set; }

            public StoreListingSku StoreListingSku { get; set; }

            /// <summary>
            /// Nested, so other code names it TransactionInfo.TransactionContext; ShowEnd is 0 and
            /// RestorePurchase, the last member, is 10.
            /// </summary>
            public enum TransactionContext
            {
                ShowEnd,
                CollectibleMenu,
                WorldTourMenu,
                Store,
                EventFinish,
                OutOfItemPopup,
                FrameMenu,
                StarterPack,
                OTO,
                CraftingGachaStore,
                RestorePurchase
            }

            /// <summary>
            /// IAP is 0 and Ad is 9, so a TransactionInfo whose Type is never set reports IAP.
            /// </summary>
            public enum TransactionType
            {
                IAP,
                UseTicket,
                ShowEarn,
                LevelUp,
                ConvertDiamond,
                SpendDollars,
                RedeemCollection,
                Trade,
                Gift,
                Ad
            }
        }

        public class RegistrationInfo
        {
            /// <summary>
            /// Only the two strings are set. Status stays at its zero member, Success, Type at
            /// Unknown and isNew at false, so a freshly built instance reads as a successful
            /// registration until those are assigned.
            /// </summary>
            public RegistrationInfo()
            {
                Email = string.Empty;
                Error = string.Empty;
            }

            public string Email { get; set; }
            public string Error { get; set; }
            public RegistrationType Type { get; set; }
            public bool isNew { get; set; }
            public RegistrationStatus Status { get; set; }

            public enum RegistrationStatus
            {
                Success,
                Fail
            }

            public enum RegistrationType
            {
                Unknown,
                Facebook,
                GooglePlus,
                GameCenter,
                Email,
                Guest
            }
        }

        public class PaymentInfo
        {
            public enum BundleType
            {
                Trial,
                Standard,
                Subscription,
                Sale,
                Promo
            };

            /// <summary>
            /// Sets every string property to empty except Context, which stays null until assigned.
            /// Success starts false, the ints start at 0 and StoreBundleType at Trial, its zero
            /// member.
            /// </summary>
            public PaymentInfo()
            {
                Error = string.Empty;
                Name = string.Empty;
                LocalCurrencyType = string.Empty;
                Special = string.Empty;
                SpecialId = string.Empty;
                StoreSku = string.Empty;
                GameSku = string.Empty;
                StoreListingName = string.Empty;
                StoreFrontName = string.Empty;
                TransactionLocationContext = string.Empty;
                TransactionContext = string.Empty;
                Store = string.Empty;
                Result = string.Empty;
                PopupContext = string.Empty;
                SaleId = string.Empty;
                ShowId = string.Empty;
            }

            public string Context { get; set; }
            public bool Success { get; set; }
            public string Error { get; set; }
            public string Name { get; set; }
            public int AmountUSCents { get; set; }
            public int AmountLocal { get; set; }
            public int Quantity { get; set; }
            public string LocalCurrencyType { get; set; }
            public string Special { get; set; }
            public string SpecialId { get; set; }
            public string StoreSku { get; set; }
            public string GameSku { get; set; }
            public string StoreListingName { get; set; }
            public string StoreFrontName { get; set; }
            public BundleType StoreBundleType { get; set; }
            public string TransactionLocationContext { get; set; }
            public string TransactionContext { get; set; }
            public string Store { get; set; }
            public int HardCurrency { get; set; }
            public string Result { get; set; }
            public string SaleId { get; set; }
            public string ShowId { get; set; }
            public string PopupContext { get; set; }
        }

        /// <summary>
        /// Holds only nested enums and has no members of its own, so it serves as a name scope such
        /// as PlayerProfileInfo.OpenContext.
        /// </summary>
        public class PlayerProfileInfo
        {
            public enum OpenContext
            {
                MainMenu,
                MainMenuSuggested,
                FriendList,
                SuggestedFriend,
                Leaderboard,
                HeadToHead,
                FastPlay,
                Tournament,
                FriendSearch,
                PuzzleShare,
                PromotedBuddy,
                EventLobby,
                Chat,
                SocialPage,
                DeepLink,
                Inbox,
                ProfilePage
            }

            public enum ProfileType
            {
                Personal,
                Friend,
                Other
            }
        }

        public class ConnectionInfo
        {
            /// <summary>
            /// DateOfBirth gets the default DateTime, which equals DateTime.MinValue. Context is
            /// not set, so it stays null unlike the other strings, and Type stays at Unknown.
            /// </summary>
            public ConnectionInfo()
            {
                Id = string.Empty;
                FirstName = string.Empty;
                LastName = string.Empty;
                DateOfBirth = new DateTime();
                Email = string.Empty;
                AgeRange = string.Empty;
            }

            /// <summary>
            /// Has both Unknown (0) and None (6); a new ConnectionInfo or a ConnectionArgs built
            /// without an argument reads Unknown, not None.
            /// </summary>
            public enum ConnectionType
            {
                Unknown,
                Facebook,
                GooglePlus,
                GameCenter,
                GameCircle,
                Guest,
                None
            }

            /// <summary>
            /// The Context property below is a string, not this enum type, so any mapping between
            /// the two happens outside this class.
            /// </summary>
            public enum FacebookConnectContext
            {
                Unknown,
                WorldTour,
                DailyTournament,
                PremiumTournament,
                EventLobby,
                SocialChallenge,
                SocialChallengeInvite,
                WorldTourLeaderboard,            
                TournamentLeaderboard,
                EditNamePopup,
                PlayerProfile,
                PlayerProfileTutorial,
                SettingsMenu,
                SocialChallengeLeaderboard,
                FriendList,
                PuzzleShare,
                DeepLink
            }

            public string Id { get; set; }
            public ConnectionType Type { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public Cymetec.Gender Gender { get; set; }
            public DateTime DateOfBirth { get; set; }
            public string Email { get; set; }
            public string AgeRange { get; set; }
            public string Context { get; set; }
        }

        public class AdInfo
        {
            public enum AdLocation
            {
                Store,
                BonusRoundAccess,
                WorldTourMap,
                DeepLink,
                Achievement,
                HintPopup,
                TicketPopup,
                BonusPrizeReveal
            }

            public enum AdType
            {
                Banner,
                Interstitial,
                Incentivized,
            }

            public enum AdEvent
            {
                Request,
                Loaded,
                Show,
                Click,
                Impression,
                Failure,
                LeaveApp,
            }

            /// <summary>
            /// Unknown is 3 and None is 4, and neither is the default: an AdInfo whose
            /// FailureReason is never assigned reports NoFill, the zero member.
            /// </summary>
            public enum AdFailureReason
            {
                NoFill,
                NetworkError,
                TimeOut,
                Unknown,
                None,
                MalformedData,
                MopubServer,
            }

            public enum WallAdAction
            {
                EarnFreeButtonClicked,
                OfferWallShown,
                OfferWallItemClicked,
            }

            /// <summary>
            /// Sets the five context and network strings to empty. Event starts at Request, Type at
            /// Banner, FailureReason at NoFill, both bools at false, and Id and ShowID at 0.
            /// </summary>
            public AdInfo()
            {
                Network = string.Empty;
                StartContext = string.Empty;
                FinishContext = string.Empty;
                IncentivizedContext = string.Empty;
                PopupContext = string.Empty;
            }

            public AdEvent Event { get; set; }

            public bool IsBackfill { get; set; }
            public AdFailureReason FailureReason { get; set; }
            public string Network { get; set; }
            public AdType Type { get; set; }
            public string StartContext { get; set; }
            public string FinishContext { get; set; }

            public int Id { get; set; }
            public bool Error { get; set; }

            public string IncentivizedContext { get; set; }

            public string PopupContext { get; set; }

            /// <summary>
            /// ShowID is an int here, while TransactionInfo.ShowID and PaymentInfo.ShowId are
            /// strings.
            /// </summary>
            public int ShowID { get; set; }
        }
        /// <summary>
        /// The parameterless constructor leaves ConnectionType at Unknown; the other constructor
        /// copies the given type.
        /// </summary>
        public class ConnectionArgs
        {
            public ConnectionArgs()
            {
            }

            public ConnectionArgs(ConnectionInfo.ConnectionType connectionType)
            {
                this.ConnectionType = connectionType;
            }

            public ConnectionInfo.ConnectionType ConnectionType { get; set; }
        }

        /// <summary>
        /// Like the other enum-only classes here, it has no properties; Path and Action are named
        /// as EventLobby.Path and EventLobby.Action.
        /// </summary>
        public class EventLobby
        {
            public enum Path
            {
                WorldTour,
                PatPrompt,
                TodayProgramming,
                Result
            };

            public enum Action
            {
                Enter,
                Engage,
                Visit,
                Claim
            };
        }

        public class PuzzleShareInfo
        {
            public enum ActionType
            {
                Enter,
                MakePuzzle,
                Create,
                EnterCode,
                Play,
                Finish,
                Share,
            };

            public enum PageType
            {
                MainMenu,
                FindPuzzle,
                Summary,
                MakePuzzle,
                SharePuzzle,
                DeepLink,
                SocialSuite
            }

            public enum SharingType
            {
                TextMessage,
                Facebook,
                Messenger,
            }
            /// <summary>
            /// Every argument after page is optional. Channel defaults to 0, which is TextMessage.
            /// The strings and both lists default to null rather than empty, so readers of
            /// PendingPuzzles and MyPuzzles must expect null.
            /// </summary>
            public PuzzleShareInfo(ActionType action, PageType page, string puzzleCode = null, SharingType channel = 0, string puzzleCategory = null, bool isCategoryPopular = false, string puzzleAnswer = null, List<SharedPuzzle> pendingPuzzlesList = null, List<SharedPuzzle> myPuzzlesList = null)
            {
                Action = action;
                Page = page;
                PuzzleCode = puzzleCode;
                Channel = channel;
                PuzzleCategory = puzzleCategory;
                IsCategoryPopular = isCategoryPopular;
                PuzzleAnswer = puzzleAnswer;
                // Only the list reference is stored, so this object and the caller share the same
                // list instance, and later changes through either one show in the other.
                PendingPuzzles = pendingPuzzlesList;
                MyPuzzles = myPuzzlesList;
            }

            public ActionType Action { get; set; }
            public PageType Page { get; set; }
            public SharingType Channel { get; set; }
            public string PuzzleCode { get; set; }
            public string PuzzleCategory { get; set; }
            public bool IsCategoryPopular { get; set; }
            public string PuzzleAnswer { get; set; }
            public List<SharedPuzzle> PendingPuzzles { get; set; }
            public List<SharedPuzzle> MyPuzzles { get; set; }
        }

        /// <summary>
        /// Metric names stages of start-up and service setup; this class holds no timing values
        /// itself.
        /// </summary>
        public class AppPerformance
        {
            public enum Metric
            {
                StartToPreloader,
                StartToGameManager,
                StartToTutorialScene,
                StartToWorldTour,
                InitWorldTour,
                CymetecPlatformInit,
                FacebookServiceInit,
                AnalyticsServiceInit,
                AdsServiceInit,
                ReloadCriticalServerData,
                ReloadOptionalServerData,
                RefreshWorldTourMap
            }
        }

        public class SouvenirsScreenInfo
        {
            /// <summary>
            /// WorldTour is the only member, at 0, so an unset value of this type reads WorldTour.
            /// </summary>
            public enum OpenContext
            {
                WorldTour,
            }
        }

        public class SocialSuiteInfo
        {
            public enum OpenContext
            {
                WorldTour,
                Landing,
                Fastplay,
                Tourney,
            }
            /// <summary>
            /// None is 0, so an unset Page reads None.
            /// </summary>
            public enum Page {
                None,
                Landing,
                Profile,
                FriendsList,
                ChatPage,
                PuzzleMaker
            }

            public enum ChatContext
            {
                Profile,
                SocialPage,
                SocialChallengePage,
                ChatPage
            }

            public enum FriendContext
            {
                Profile,
                Search,
                Suggested,
                Received,
            }

            public enum GiftAction
            {
                Send,
                SendAll,
                SendBack,
                Received,
                Request,
                Decline,
            }

            public enum Action
            {
                Add,
                Remove,
                Block,
            }
        }

        /// <summary>
        /// Trial is the zero member, so an unset Status reads Trial rather than Expired.
        /// </summary>
        public class SubscriptionInfo
        {
            public enum Status
            {
                Trial,
                Cancelled,
                AutoRenew,
                Expired,
                NotAutoRenew
            };
        }
    }
}
