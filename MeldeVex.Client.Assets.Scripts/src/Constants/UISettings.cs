/*
 * Holds the client's fixed UI values: frame-rate, quality and shader settings, NGUI object and
 * layer names, resource paths, display strings and format templates, sprite names, and the NGUI
 * depth values that decide which panels draw above others. It also has a few helpers:
 * commodity-to-sprite lookups, a collection percentage formatter, a quantity formatter and a
 * zero-padded rank name builder. Several static properties query the device once (graphics API
 * version, GPU name, OS version). They cache the answer in nullable fields, so later reads skip
 * the native query and return the same value for the rest of the process.
 */
using UnityEngine;
using CymetecExtensions = MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// All members are static, and the nested static classes only group related values under a
    /// qualified name such as UISettings.BaseDepths.ShowDepths. Nothing here holds per-instance
    /// state.
    /// </summary>
    public static class UISettings
    {
        /// <summary>
        /// Every const in this class is compiled into the code that reads it, so changing a value
        /// means rebuilding that dependent code, not just this file.
        /// </summary>
        public const int DesiredFps = 60;

        /// <summary>
        /// Indices 0 to 3 are distinct and contiguous, one for each quality variant named here.
        /// </summary>
        public const int DefaultQualityIdx = 0;

        public const int LowEndQualityIdx = 1;

        public const int HighEndQualityIdx = 2;

        public const int LowEndQualityLowResIdx = 3;

        /// <summary>
        /// The default shader LOD is 1000 and the low-end value is 200, so the low-end path allows
        /// a much lower ceiling than the default.
        /// </summary>
        public const int DefaultShaderLod = 1000;

        public const int LowEndShaderLod = 200;

        /// <summary>
        /// This is the threshold for IsLowEndDevice: a reported OpenGL ES version below 3.0 marks
        /// the device as low end, and so does one that fails to parse.
        /// </summary>
        public const float HighEndOpenGlesVersion = 3.0f;
        public const float ScreenRefreshAppOpenDelay = 1f;

        /// <summary>
        /// A scale of 0.85 shrinks wide letters to 85 percent, while the keyboard value of 1.0
        /// leaves them at full size.
        /// </summary>
        public const float WideLetterScale = 0.85f;
        public const float WideLetterScaleKeyboard = 1.0f;

        // NGUI constants.
        public const string UICameraGameObjectName = "UI Camera";
        /// <summary>
        /// The camera and root objects are found by these exact names, so renaming a scene object
        /// without changing the matching string here breaks any lookup by name.
        /// </summary>
        public const string UIRootGameObjectName = "_UI Root";
        public const string WorldCameraGameObjectName = "3D Camera";
        public const string WorldSpaceRootGameObjectName = "_3D Root";

        public const string NguiUiLayer = "NGUI_UI";

        /// <summary>
        /// The folder prefixes end in a slash so that a prefab name can be appended directly. For
        /// example, ViewResourceDirectory plus a view name gives "Views/" followed by that name.
        /// </summary>
        public const string ViewResourceDirectory = "Views/";
        public const string TransitionsDirectory = "Utility/";
        public const string ViewTransitionConfigurationsPrefabName = "ViewTransitionConfigurations";
        /// <summary>
        /// This constant is null rather than empty, so calling any string member on it directly
        /// would throw a NullReferenceException.
        /// </summary>
        public const string DefaultWheelTransition = null;
        public const string LaunchTransitionPrefabName = "LaunchScreenTransitionView";
        public const float DelayBeforeLaunchingExternalView = 0.5f;

        public const float SpringPanelStrength = 10.0f;

        public const float GuessLetterKeyboardInputCooldown = 0.5f;

        /// <summary>
        /// Unlike the const fields, this readonly value is read at run time, so dependent code
        /// picks up a change without being recompiled.
        /// </summary>
        public static readonly ScreenOrientation DefaultOrientation = ScreenOrientation.Portrait;

        /// <summary>
        /// The orders line up entry by entry with PlayerNameBackgroundSpriteNames: index 0 pairs
        /// the blue frame with the plain tag, index 1 red with red, and index 2 yellow with yellow.
        /// </summary>
        public static readonly string[] FrameName = { "player_blue", "player_red", "player_yellow" };

        public static readonly string[] PlayerNameBackgroundSpriteNames =
        {
            "player_nametag", "player_nametag_red", "player_nametag_yellow"
        };

        /// <summary>
        /// This holds the same three tags as PlayerNameBackgroundSpriteNames, rotated so yellow
        /// comes first. The same index therefore yields a different colour here, e.g. index 0 is
        /// yellow here but plain in the other array.
        /// </summary>
        public static readonly string[] ShowSummaryPlayerNameBackgroundSpriteNames =
        {
            "player_nametag_yellow", "player_nametag", "player_nametag_red"
        };

        /// <summary>
        /// A 0-based index picks the sprite, so index 0 yields "Rank1". There are only three
        /// entries, so an index of 3 or more throws IndexOutOfRangeException.
        /// </summary>
        public static readonly string[] PlaceSpriteName = { "Rank1", "Rank2", "Rank3" };

        /// <summary>
        /// Titles and sprites are parallel five-entry arrays whose index 0 is empty, so a tier
        /// number from 1 to 4 indexes both directly. For example, tier 3 yields "Gold" and
        /// "sm-medal-gold". The top tier uses the large hard-currency icon instead of a medal
        /// sprite.
        /// </summary>
        public static readonly string[] TournamentMedalTierTitles =
        {
            string.Empty, "Bronze", "Silver", "Gold", "Platinum"
        };

        public static readonly string[] TournamentMedalTierSprites =
        {
            string.Empty, "sm-medal-bronze", "sm-medal-silver", "sm-medal-gold", "hardcurrency_icon_large"
        };

       
        /// <summary>
        /// There are three win messages and three loss messages, so any index from 0 to 2 is valid
        /// in either array.
        /// </summary>
        public static readonly string[] BonusPrizeRevealWinMessages =
        {
            "Great Job!", "Excellent Job!", "Well Done!"
        };

        public static readonly string[] BonusPrizeRevealLossMessages =
        {
            "So Close!", "Nice Try!", "Almost Got It!"
        };

        /// <summary>
        /// The present form is only "{0}", so its argument is shown unchanged, while the past form
        /// wraps it as "Solved in" followed by the argument.
        /// </summary>
        public const string TurnDescriptorFormatPast = "Solved in {0}";
        public const string TurnDescriptorFormatPresent = "{0}";
        public const string ChallengeOpponentPlayedText = "Already Solved";
        public const string ChallengeOpponentUpNextText = "Solves after you";

        /// <summary>
        /// These progress texts have no placeholders and can be shown as they are.
        /// </summary>
        public const string DefaultActivityMessage = "Loading";
        public const string GoToMapInActivityMessage = "Returning to Map";
        public const string LoggingInActivityMessage = "Logging You In";
        public const string CreatingSinglePlayerShowActivityMessage = "Creating Show";
        public const string EndingShowActivityMessage = "Saving Your Game";
        public const string PurchasingActivityMessage = "Purchasing";
        public const string SubscribingActivityMessage = "Subscribing";
        public const string EquipActivityMessage = "Equipping Frame";
        public const string EquipAvatarActivityMessage = "Setting avatar";
        public const string FindingFacebookFriendsActivityMessage = "Finding Facebook Friends";
        public const string FindingFriendsActivityMessage = "Finding Friends";
        public const string LoadingTournamentActivityMessage = "Loading Tournament";
        public const string LoadingLeaderboardsActivityMessage = "Loading Leaderboards";
        public const string SavingRewardsActivityMessage = "Saving Your Rewards";
        public const string SavingResultsActivityMessage = "Saving Your Results";
        public const string ClaimingRewardsActivityMessage = "Claiming Your Rewards";
        public const string ClaimingAchievementActivityMessage = "Claiming";
        public const string RedeemingRecipeActivityMessage = "Redeeming";
        public const string GiftBoxOpeningActivityMessage = "Opening Gift Box";

        /// <summary>
        /// These templates carry placeholders and line breaks. The login prompt title needs two
        /// arguments, {0} and {1}, and supplying only one makes string.Format throw a
        /// FormatException.
        /// </summary>
        public const string TournamentFacebookLoginRewardMessage = "See friends' scores and \nget {0} FREE!";
        public const string WorldTourFacebookLoginPromptTitle = "{0} FREE {1}";
        public const string WorldTourFacebookLoginPromptMessage = "Login with Facebook to:\n-Save your progress\n-See where your friends are on the map!";
        public const string SocialRivalCrownTitle = "{0} HAS TAKEN THE CROWN";
        public const string EditPlayerNameFacebookLoginRewardQuantityMessage = "{0} FREE!";

        public const string CollectiblesGetMoreSouvenirsText = "GET MORE SOUVENIRS";
        public const string CollectiblesMoreSouvenirsButtonRibbonSaleText = "Sale";
        public const string CollectiblesMoreSouvenirsButtonRibbonNewBoxText = "New Box";
        public const string GiftBoxInlineStoreItemViewName = "GiftBoxInlineStoreItemView";

        /// <summary>
        /// The prefix is empty, so prepending it to a level number leaves the text unchanged.
        /// </summary>
        public const string PlayerLevelPrefix = "";
        public const string ProgressBarEndOfContent = "More Locations Coming Soon!";
        /// <summary>
        /// With 12 as the argument this reads "Collect all 12 Souvenirs to advance."
        /// </summary>
        public const string ProgressBarMissingCollectionFormat = "Collect all {0} Souvenirs to advance.";

        public const string SpecialCollectionRewardVanityDescription = "Profile Frame";
        public const string CollectionRewardVanityDescription = "Resident Frame";
        public const string PassportLocationTextFormat = "{0} Passport";
        public const string CompletedCollectionRewardTextFormat = "{0} obtained!";
        /// <summary>
        /// There are three numbered reward texts, matching InitialCollectionCompletionRewardsCount
        /// of 3 below. The first has no placeholder, while the second and third take a reward name
        /// as {0}.
        /// </summary>
        public const string FirstCurrentCollectionRewardTextFormat = "Collect all souvenirs to unlock next destination!";
        public const string SecondCurrentCollectionRewardTextFormat = "Complete the collection again to earn a {0}!";
        public const string ThirdCurrentCollectionRewardTextFormat = "Complete the collection again to collect {0}!";
        public const string FutureCollectionRewardTextFormat = "Earn your {0} to unlock this collection.";
        public const string AdditionalCollectionRewardTextFormat = "Additional collection completion rewards {0}";
        public const int InitialCollectionCompletionRewardsCount = 3;

        public const string FriendsScreenHeaderFormat = "{0}'s FRIENDS";

        public const string LoadingScreenTransitionPrefab = "LoadingView";

        /// <summary>
        /// Unlike the bare prefab names above, this value already includes the "Views/" folder.
        /// Joining it with ViewResourceDirectory would produce
        /// "Views/Views/TournamentLeagueMedalCell".
        /// </summary>
        public const string LeagueMedalCellPrefab = "Views/TournamentLeagueMedalCell";

        /// <summary>
        /// The two progress formats differ only by a line break after the slash. For example, 3 and
        /// 12 give "3/12", or "3/" with "12" on the next line. The split form pairs with the
        /// character count of 8 held in VanityFrameProgressSplitMinCharacterCount.
        /// </summary>
        public const string VanityFrameProgressFormat = "{0}/{1}";
        public const string VanityFrameProgressSplitFormat = "{0}/\n{1}";
        public const int VanityFrameProgressSplitMinCharacterCount = 8;
        public const string VanityFramesCollectedEveryFrameText = "You have unlocked every frame.";
        public const string VanityFramesNoFramesCollected = "You haven't unlocked any frames in this category.";

        public const string BonusRoundResultFailTextFormat = "Play again for a chance to win {0}";
        public const string DefaultBonusRoundResultPrizeName = "Prize";

        /// <summary>
        /// Unity layer indices run from 0 to 31, so -1 cannot clash with a real layer.
        /// </summary>
        public const int NguiInvalidLayer = -1;

        /// <summary>
        /// In NGUI, a panel with a higher depth draws over one with a lower depth, while a widget's
        /// depth orders it only among widgets in the same panel. The values below mix both kinds,
        /// so they are compared only within the same kind. The global layers here run: tutorials in
        /// the 7000s, screen transitions at 8000, the activity indicator at 9000, alerts at 10000
        /// and promos at 20000, each drawing above the last.
        /// </summary>
        public static class BaseDepths
        {
            /// <summary>
            /// The tutorial values step by one from 7000 to 7003 (mask, tutorial, input forcer,
            /// input blocker), so each draws over the one before. TutorialTargetBaseDepth at 7100
            /// sits above all four, and SuggestedFriendsSwipeSelectorBlockedInputPanelDepth takes
            /// 7004 right after them.
            /// </summary>
            public const int TutorialMaskDepth = 7000;
            public const int TutorialBaseDepth = 7001;
            public const int InputForcerPanelDepth = 7002;
            public const int InputBlockerPanelDepth = 7003;
            public const int ScreenTransitionBaseDepth = 8000;
            public const int ActivityIndicatorDepth = 9000;
            /// <summary>
            /// AlertPanelDepth and TooltipPanelDepth are both 10000, so depth alone does not place
            /// either above the other.
            /// </summary>
            public const int AlertPanelDepth = 10000;
            public const int PromoDepth = 20000;
            /// <summary>
            /// The background at 0, the login view at 2000 and the 5005 panel all lie below the
            /// tutorial run at 7000, so tutorials and transitions draw over them.
            /// </summary>
            public const int DefaultBackgroundDepth = 0;
            public const int LoginViewDepth = 2000;
            public const int PatSaysPanelDepth = 5005;
            public const int TutorialTargetBaseDepth = 7100;
            public const int TooltipPanelDepth = 10000;

            /// <summary>
            /// ContextPanel equals PromoDepth at 20000, the highest value in BaseDepths.
            /// </summary>
            public static class AchievementNotificationDepths
            {
                public const int ContextPanel = 20000;
                public const int AchievementUnlockedViewDepth = 0;
            }

            /// <summary>
            /// Values rise from the rewards scroll panel at 5 to the reward panel at 1000.
            /// GiftBoxStoreViewDepth is 0, a widget base inside its own panel at 300.
            /// </summary>
            public static class CollectiblesMenuDepths
            {
                public const int RewardsScrollViewPanelDepth = 5;
                public const int CollectiblesScrollViewDepth = 110;
                public const int CollectibleRewardsViewDepth = 120;
                public const int GiftBoxStoreViewPanelDepth = 300;
                public const int GiftBoxStoreViewDepth = 0;
                public const int CollectibleDescriptionViewDepth = 560;
                public const int GachaUIPanelDepth = 600;
                public const int GachaUIRewardPanelDepth = 1000;
            }

            /// <summary>
            /// The crafting panels use 700 to 720 with gaps at 703 and 706 to 709. This leaves room
            /// to insert a panel between existing ones without renumbering the rest.
            /// </summary>
            public static class CraftingDepths
            {
                public const int CraftingMenuBaseDepth = 0;
                public const int CraftingMenuBasePanelDepth = 700;
                public const int CraftingMenuBaseScrollPanelDepth = 701;
                public const int CraftingTutorialLettersPanelDepth = 702;

                public const int CraftingCollectionBasePanelDepth = 704;
                public const int CraftingCollectionScrollPanelDepth = 705;

                public const int CraftingRewardMomentBasePanelDepth = 710;

                public const int CraftingPopupDepth = 720;
            }

            /// <summary>
            /// The opening moment's 1101 is shared with OTOPopupDepth,
            /// BlockOrRemoveFriendPanelDepth and WorldTourLeaderboardsPopupBasePanelDepth. Those
            /// panels therefore get no depth order among themselves if shown together.
            /// </summary>
            public static class CraftingGachaDepths
            {
                public const int CraftingGachaPanelDepth = 990;
                public const int CraftingGachaOpeningMomentBasePanelDepth = 1101;
            }

            public static class EventLobbyDepths
            {
                public const int EventLobbyBasePanelDepth = 0;
                public const int EventLobbyDetailPanelDepth = 100;
            }

            /// <summary>
            /// The claim-all layers stack above the inbox at 730: the background at 750, the panel
            /// at 811 and the items at 831.
            /// </summary>
            public static class InboxDepths
            {
                public const int InboxPanelDepth = 730;
                public const int ClaimAllBackgroundPanelDepth = 750;
                public const int ClaimAllPanelDepth = 811;
                public const int ClaimAllItemDepth = 831;
            }

            public static class OTODepths
            {
                public const int OTOPopupDepth = 1101;
            }

            /// <summary>
            /// PlayerInfoDepth and SettingsDepth are both 10, TopBuyBarDepth is 20, and
            /// SettingsMenuDepth is 40. The context panel at 1000 is above the achievements and
            /// settings menu panels at 650, 651 and 750.
            /// </summary>
            public static class PlayerHeaderDepths
            {
                public const int ContextPanelDepth = 1000;
                public const int AchievementsDepth = 0;
                public const int AchievementsBasePanelDepth = 650;
                public const int AchievementsScrollPanelDepth = 651;
                public const int PlayerInfoDepth = 10;
                public const int SettingsDepth = 10;
                public const int TopBuyBarDepth = 20;
                public const int SettingsMenuPanelDepth = 750;
                public const int SettingsMenuDepth = 40;
            }

            /// <summary>
            /// The profile, world tour frames and tournament frames panels all share 740. The
            /// name-edit panel at 2100 lies above them and above LoginViewDepth at 2000.
            /// </summary>
            public static class PlayerProfileDepths
            {
                public const int PlayerProfilePanelDepth = 740;
                public const int PlayerProfileAvatarCarouselDepth = 741;
                public const int PlayerProfileViewDepth = 40;
                public const int PlayerViewDepth = 41;
                public const int PlayerAvatarViewDepthWhileAnimating = 100;
                public const int UserStatsViewDepth = 40;
                public const int UserStatsPanelDepth = 741;
                public const int WorldTourFramesPanelDepth = 740;
                public const int WorldTourFramesViewDepth = 40;
                public const int WorldTourFrameViewDepth = 41;
                public const int WorldTourSocialToastViewDepth = 800;
                public const int TournamentFramesPanelDepth = 740;
                public const int TournamentFramesViewDepth = 40;
                public const int TournamentFrameProgressViewDepth = 41;
                public const int EditPlayerNamePanelDepth = 2100;
                public const int EditPlayerNameViewDepth = 0;
                public const int FriendsScreenPanelDepth = 760;
            }

            /// <summary>
            /// These three are consecutive: the out-of-ticket popup at 906 draws over the purchase
            /// popup at 905, which draws over bonus retry at 904.
            /// </summary>
            public static class PurchasePopupDepths
            {
                public const int BonusRetryPanelDepth = 904;
                public const int PurchasePopupPanelDepth = 905;
                public const int OutOfTicketPopupPanelDepth = 906;
            }

            /// <summary>
            /// The share menu layers run 100 to 104, and the find flow starts a separate run at
            /// 200, so it draws over the whole first group.
            /// </summary>
            public static class PuzzleShareMenuDepths
            {
                public const int PuzzleShareMenuDepth = 100;
                public const int PuzzleSharePlaylistDepth = 101;
                public const int PuzzleShareEntryDepth = 102;
                public const int PuzzleShareMakePuzzleDepth = 103;
                public const int PuzzleShareKeyboardPanelDepth = 104;
                public const int PuzzleShareFindMenuDepth = 200;
                public const int PuzzleShareFindKeyboardPanelDepth = 201;
            }

            /// <summary>
            /// From bottom to top, the panels run: background at 990, starter pack background at
            /// 2008, box opening at 2009, general and starter pack rewards tied at 2010, vanity
            /// frame at 2011, and collection complete at 2012. The values 5 and 6 sit far below
            /// that range.
            /// </summary>
            public static class RewardMomentDepths
            {
                public const int VanityFrameRewardMomentPanelDepth = 2011;
                public const int RsaSocketRewardMomentPanelDepth = 5;
                public const int TierUpRewardMomentPanelDepth = 6;
                public const int GeneralRewardPanelDepth = 2010;
                public const int BackgroundPanelDepth = 990;
                public const int BoxOpenMomentPanelDepth = 2009;
                public const int StarterPackRewardPanelDepth = 2010;
                public const int StarterPackRewardBackgroundPanelDepth = 2008;
                public const int CollectionCompleteRewardMomentPanelDepth = 2012;
            }

            /// <summary>
            /// The particle panel at 5000 is above the summary panel at 2000, which is above the
            /// background at 990.
            /// </summary>
            public static class RewardSummaryDepths
            {
                public const int ShowRewardSummaryPanelDepth = 2000;
                public const int BackgroundPanelDepth = 990;
                public const int RewardSummaryDepth = 50;
                public const int ShowRewardSummaryDepth = 0;
                public const int RewardParticlePanelDepth = 5000;
            }

            /// <summary>
            /// Several widget values tie: 30 for the count-up timer, clue and pause views; 100 for
            /// bonus letters and strikes; and 120 for bot turn, matchmaking player, win streak and
            /// toss-up summary. The pause screen panel at 8010 sits above ScreenTransitionBaseDepth
            /// at 8000.
            /// </summary>
            public static class ShowDepths
            {
                public const int ActionPromptDepth = 10;
                public const int ActionTimerDepth = 20;
                public const int CountUpTimerDepth = 30;
                public const int ClueViewDepth = 30;
                public const int PauseGameViewDepth = 30;
                public const int KeyboardPanelDepth = 1;
                public const int KeyboardDepth = 40;
                public const int VowelKeyboardDepth = 50;
                public const int SelectViewDepth = 60;
                public const int PlayUiDepth = 70;
                public const int LetterRevealComboDepth = 90;
                public const int BonusRoundLettersDepth = 100;
                public const int StrikesViewDepth = 100;
                public const int BotTurnViewDepth = 120;
                public const int GetMoreHintsPanelDepth = 10;
                public const int GetMoreHintsViewDepth = 150;
                public const int MatchMakingDepth = 0;
                public const int MatchMakingPlayerDepth = 120;
                public const int WinStreakPanelDepth = 120;
                public const int TossUpSummaryDepth = 120;
                public const int StandardSummaryDepth = 130;
                public const int ShowSummaryDepth = 140;
                public const int GoToBonusRoundDepth = 150;
                public const int OutOfTimeEffectPanelDepth = 5;
                public const int PauseScreenPanelDepth = 8010;
                public const int PauseScreenDepth = 8200;
            }

            public static class SocialChallengeLeaderboardsDepths
            {
                public const int SocialChallengeLeaderboardsScrollPanelDepth = 701;
            }

            /// <summary>
            /// The 7004 value here is one above InputBlockerPanelDepth at 7003, while the other
            /// panel values stay small, except rank change at 2040 and the result panel at 990.
            /// </summary>
            public static class SocialChallenges
            {
                public const int SocialChallengeMenuDepth = 10;
                public const int SocialChallengeScrollViewDepth = 20;
                public const int SocialChallengeDestinationSelectDepth = 30;
                public const int RequestSocialChallengeDepth = 10;
                public const int SuggestedFriendsDepth = 10;
                public const int SuggestedFriendsPlayerVCDepth = 20;
                public const int SuggestedFriendsSwipeSelectorPanelDepth = 2;
                public const int SuggestedFriendsSwipeSelectorBlockedInputPanelDepth = 7004;
                public const int SuggestedFriendsTraitPanelDepth = 3;
                public const int SocialChallengeScrollPanelDepth = 2;
                public const int SocialChallengeMenuPanelDepth = 1;
                public const int SocialChallengeRankChangePanelDepth = 2040;
                public const int SocialChallengeResultPanelDepth = 990;
            }

            /// <summary>
            /// Friends and chat menus share 300. The gift request panel at 2000 and the
            /// block-or-remove panel at 1101 draw above the search panels at 700 and 710.
            /// </summary>
            public static class SocialSuiteMenuDepths
            {
                public const int SocialLandingMenuDepth = 100;
                public const int SocialLandingMenuButtonDepth = 150;
                public const int FriendsMenuDepth = 300;
                public const int ChatMenuDepth = 300;
                public const int ChatListDepth = 305;
                public const int ChatEntryDepth = 310;
                public const int SearchFriendPanelDepth = 700;
                public const int SearchFriendViewDepth = 0;
                public const int SearchFriendResultPanelDepth = 710;
                public const int SearchFriendResultViewDepth = 0;
                public const int RequestGiftPanelDepth = 2000;
                public const int RequestGiftDepth = 0;
                public const int BlockOrRemoveFriendPanelDepth = 1101;
                public const int BlockOrRemoveFriendViewDepth = 0;
            }

            /// <summary>
            /// The base panel is at 550, with the collectible button and widget just above it at
            /// 551 and 552. The gift box store popup is at 560, and the popup and transfer
            /// particles are at 900 and 901.
            /// </summary>
            public static class SpecialDestinationDepths
            {
                public const int SpecialDestinationBaseDepth = 1;
                public const int SpecialDestinationBasePanelDepth = 550;
                public const int CollectibleButtonPanelDepth = 551;
                public const int CollectibleBaseWidgetDepth = 552;
                public const int GiftBoxStorePopupBasePanelDepth = 560;
                public const int SpecialDestinationPopupBasePanelDepth = 900;
                public const int SpecialDestinationRewardCellWidgetDepth = 1;
                public const int SpecialDestinationTransferParticlePopupDepth = 901;
            }

            /// <summary>
            /// The store panel at 990 shares its depth with several reward and result backgrounds
            /// elsewhere. The purchase moment at 1040 is above its sub panel at 995.
            /// </summary>
            public static class StoreDepths
            {
                public const int StorePanelDepth = 990;
                public const int StoreSubPanelDepth = 995;
                public const int StorePurchaseMomentPanelDepth = 1040;
            }

            /// <summary>
            /// The accumulated rewards layers stack at 1040, 1050 and 1070, with one-time rewards
            /// at 1060 between them. The after-purchase popup at 1050 is above the management popup
            /// at 1040.
            /// </summary>
            public static class SubscriptionDepths
            {
                public const int SubscriptionsAfterPurchasePopupDepth = 1050;
                public const int SubscriptionsManagementPopupDepth = 1040;
                public const int SubscriptionsDefaultPopupDepth = 900;
                public const int AccumulatedRewardsBackgroundPanelDepth = 1040;
                public const int AccumulatedRewardsPanelDepth = 1050;
                public const int AccumulatedRewardsItemPanelDepth = 1070;
                public const int OneTimeRewardsPanelDepth = 1060;
                public const int SubscriptionOfferPopupPanelDepth = 1000;
            }

            /// <summary>
            /// Most tournament values are small, between 0 and 4 with entries at 20, apart from the
            /// fast tournament leaderboards at 735 and 736.
            /// </summary>
            public static class TournamentDepths
            {
                public const int FgPanel = 2;
                public const int HelpPanel = 3;

                public const int TournamentHubDepth = 0;
                public const int DailyPremiumHubDepth = 0;

                public const int TournamentLeaderboardsDepth = 0;
                public const int TournamentLeaderboardsScrollPanelDepth = 1;
                public const int TournamentLeaderboardEntryDepth = 20;

                public const int FastTournamentLeaderboardsPanelDepth = 735;
                public const int FastTournamentLeaderboardsScrollPanelDepth = 736;
                // League leaderboards.
                public const int TournamentLeagueLeaderboardsPanelDepth = 2;
                public const int TournamentLeagueLeaderboardsScrollPanelDepth = 3;
                public const int TournamentLeagueLeaderboardsEntryDepth = 20;

                public const int LeaderboardRewardsDepth = 0;
                public const int LeaderboardRewardsPanelDepth = 1;
                public const int LeagueRewardsEntryDepth = 20;

                public const int HelpScrollPanelDepth = 4;
                public const int HelpDepth = 0;
            }

            /// <summary>
            /// LeagueRewardsPanelDepth and WorldTourLeaderboardsPrizesPanelDepth share 702. The
            /// popup layers step 1101, 1102 and 1103 from base to body to buttons.
            /// </summary>
            public static class WorldTourLeaderboardsDepths
            {
                public const int WorldTourLeaderboardsDepth = 0;
                public const int WorldTourLeaderboardsBasePanelDepth = 700;
                public const int WorldTourLeaderboardsScrollPanelDepth = 701;
                public const int LeagueRewardsPanelDepth = 702;
                public const int WorldTourLeaderboardsPrizesPanelDepth = 702;
                public const int WorldTourLeaderboardsPopupBasePanelDepth = 1101;
                public const int WorldTourLeaderboardsPopupBodyPanelDepth = 1102;
                public const int WorldTourLeaderboardsPopupButtonPanelDepth = 1103;
            }

            /// <summary>
            /// The locked-button tooltip at 1400 is the highest value in this group, above the
            /// Facebook connect panel only if that panel is not at 2000, which it is, so the
            /// connect panel at 2000 is highest.
            /// </summary>
            public static class WorldTourMenuDepths
            {
                public const int LocationsView = 0;
                public const int HeaderDepth = 30;
                public const int LocationDetailViewDepth = 100;
                public const int NavigationFooterDepth = 200;
                public const int ButtonsPanelDepth = 300;
                public const int ButtonLockedTooltipPanelDepth = 1400;
                public const int SocialChallengeRematchPanelDepth = 10;
                public const int SocialChallengeRematchDepth = 0;
                public const int AchievementToastPanelDepth = 20;
                public const int FacebookConnectPanelDepth = 2000;
                public const int StarterPackPopupPanelDepth = 1100;
            }
        }

        /// <summary>
        /// These are label, progress and message texts for the friends, chat, gift and inbox
        /// screens. Only the ones marked with {0} take an argument.
        /// </summary>
        public static class SocialSuite
        {
            public const string LandingPageProfileButtonLabel = "PROFILE";
            public const string LandingPageFriendsButtonLabel = "FRIENDS";
            public const string LandingPageChatButtonLabel = "CHAT";
            public const string LandingPagePuzzleMakerButtonLabel = "PUZZLE MAKER";

            public const string RequestingFriendProgressIndicator = "Requesting friendship";
            public const string RemovingFriendProgressIndicator = "Unfriending player";
            public const string AcceptingFriendProgressIndicator = "Accepting friendship";
            public const string RefusingFriendshipProgressIndicator = "Removing request";

            public const string FriendRequestSent = "Friend request sent!";
            public const string FriendRequestTitleFormat = "{0}";
            public const string FriendRequestOriginDefault = "Sent you a friend request.";
            public const string FriendRequestOriginFastPlay = "Sent you a friend request from Fast Play.";
            public const string FriendRequestOriginHeadToHead = "Sent you a friend request from Head to Head.";
            public const string FriendRequestOriginLeaderboard = "Sent you a friend request from Leaderboards.";
            public const string FriendRequestOriginTournament = "Sent you a friend request from Tournaments.";
            public const string FriendRequestOriginCommonFriendsFormat = "Sent you a friend request. You have {0} mutual friends.";

            public const string FindFriendsFacebookConnect = "Connect";
            public const string FindFriendsFacebookInviteFriends = "Invite Friends";
            public const string FindFriendsSearchById = "Search by ID";
            public const string FindFriendsShareLink = "Share ID";
            public const string WoFLink = "http://link.example/FreePlay";
            /// <summary>
            /// ShareDescription takes the friend ID as {0} and ends with a trailing space.
            /// </summary>
            public const string ShareSubject = "MeldeVex is a lot of fun! Play now for FREE!";
            public const string ShareDescription = "Try MeldeVex for FREE! My Friend ID is {0}. ";

            public const string SendGiftRequestMessage = "Request Gift";
            public const string ClaimGiftActivityMessage = "Claim Gift";
            public const string ClaimAllActivityMessage = "Claiming All";
            public const string ClaimGiftInboxMessage = "{0} sent you a gift!";

            public const string InboxTitleFormat = "INBOX ({0})";
            /// <summary>
            /// The four filter labels are private and reachable only through InboxFilterNames. Its
            /// order (ALL, REQUESTS, GIFTS, RESULTS) gives each filter its index, so index 2 is
            /// GIFTS.
            /// </summary>
            private const string InboxFilterAll = "ALL";
            private const string InboxFilterRequests = "REQUESTS";
            private const string InboxFilterGifts = "GIFTS";
            private const string InboxFilterResults = "RESULTS";
            public static string[] InboxFilterNames =
            {
                InboxFilterAll,
                InboxFilterRequests,
                InboxFilterGifts,
                InboxFilterResults
            };

            /// <summary>
            /// InboxEmptyFormat takes the filtered item kind as {0}, while the specific empty
            /// messages below it carry no placeholder.
            /// </summary>
            public const string InboxEmptyFormat = "You have no {0} to see right now.";
            public const string InboxEmptyAllMessage = "Play tournaments and make friends to receive items!";
            public const string InboxEmptyRequestMessage = "All requests fulfilled!";
            public const string InboxEmptyGiftsMessage = "Send gifts to friends and receive gifts back!";
            public const string InboxDailyGiftsLimitMessage = "Daily maximum gifts reached!";
            public const string InboxEmptyResultsMessage = "Play Tournament and Fast Play games to see results!";

            public const string InboxLoadingMessage = "Loading your inbox";

            public const string SendingGiftsProgressIndicator = "Sending Gifts";
            public const string SendingGiftProgressIndicator = "Sending Gift";
        }

        /// <summary>
        /// XPMedium and DollarsMedium hold the same sprite name, so both show the soft-currency
        /// icon.
        /// </summary>
        public static class CommoditySprites
        {
            public const string DiamondsMedium = "hardcurrency_icon_medium";
            public const string DollarsMedium = "softcurrency_icon_medium";
            public const string TicketsMedium = "tickets_icon_medium";
            public const string HintsMedium = "hint_icon_medium";
            public const string TicketCapIncrease = "icon_ticket_increase";
            public const string XPMedium = "softcurrency_icon_medium";
            public const string H2HCurrencyMedium = "h2h_currency_icon_medium";

            public const string CraftingLettersReward = "icon_showcase";

            public const string ButtonDiamonds = "icon_button_diamond";
            public const string ButtonDollars = "icon_button_dollars";
            public const string ButtonTicket = "icon_button_ticket";
            public const string ButtonHint = "icon_button_hint";

            /// <summary>
            /// The letter check runs first, so any key the extension method accepts returns the
            /// showcase icon before the switch is reached. Otherwise the key is matched exactly and
            /// case-sensitively. "Coins" and "Stars" both return a literal equal to DollarsMedium,
            /// and "Energy" and "EnergyCap_11" both return the tickets icon. Any other key, such as
            /// "coins" in lower case, logs an error and returns string.Empty instead of throwing.
            /// </summary>
            public static string GetSpriteNameForCommodity(string commodity)
            {
                if (CymetecExtensions.StringExtensions.IsCommodityKeyLetter(commodity))
                {
                    return CraftingLettersReward;
                }

                switch (commodity)
                {
                    case "Coins": return "softcurrency_icon_medium";
                    case "Energy": return TicketsMedium;
                    case "Diamonds": return DiamondsMedium;
                    case "Stars": return "softcurrency_icon_medium";
                    case "Hints": return HintsMedium;
                    case "EnergyCap_11": return TicketsMedium;
                    case "H2HCurrency": return H2HCurrencyMedium;
                }
                WoFDebug.LogError("Commodity " + commodity + " not supported in GetSpriteForCommodity");
                return string.Empty;
            }

            /// <summary>
            /// Only Coins, Energy, Diamonds and Hints are covered. Stars, H2HCurrency, EnergyCap_11
            /// and letter keys all fall through to the error log and an empty name, and so does
            /// null, which matches no case.
            /// </summary>
            public static string GetButtonSpriteNameForCommodity(string commodity)
            {
                switch (commodity)
                {
                    case "Coins": return ButtonDollars;
                    case "Energy": return ButtonTicket;
                    case "Diamonds": return ButtonDiamonds;
                    case "Hints": return ButtonHint;
                }
                WoFDebug.LogError("Commodity " + commodity + " not supported in GetSpriteForCommodity");
                return string.Empty;
            }
        }

        public static class GiftBox
        {
            public const string GiftBoxOpenButtonText = "OPEN";
            public const string GiftBoxStoreItemRibbonSaleTextDefault = "Sale";
            public const string GiftBoxBonusRibbonTextFormat = "+{0} MORE";
        }

        public static class CollectibleCollection
        {
            /// <summary>
            /// Divides as floats, turns the ratio into a percentage, floors it, and then raises a
            /// floored 0 to 1 when some progress exists, so a started collection never reads 0%.
            /// For example, 1 of 200 is 0.5 percent, floored to 0 and shown as "1%". 7 of 8 is
            /// 87.5, shown as "87%", and 199 of 200 shows "99%". Nothing clamps the result, so a
            /// current value above the total gives more than 100%.
            /// </summary>
            public static string GetCollectionProgressText(int current, int total)
            {
                var percentage = (float)current / (float)total;
                var intPercent = Mathf.FloorToInt(percentage * 100f);
                if (intPercent == 0 && percentage > 0)
                {
                    intPercent = 1;
                }
                return string.Format("{0}%", intPercent);
            }
        }
        
        /// <summary>
        /// The singular and plural words fill PromptHintFormat. For example,
        /// string.Format(PromptHintFormat, 1, Hint, Turn) gives "Only 1 hint per turn!".
        /// </summary>
        public static class RoundUI
        {
            public const string Show = "show";
            public const string Turn = "turn";
            public const string Hint = "hint";
            public const string Hints = "hints";
            public const string PromptHintFormat = "Only {0} {1} per {2}!";
            public const string HintsAreNotAvailablePrompt = "Hints are not available here!";
            public const string NotEnoughMoneyPrompt = "Not enough money to buy a vowel!";
            public const string OneVowelPrompt = "Only one vowel per turn!";
            public const string Skip = "skip";
            public const string Skips = "skips";
            public const string Remain = "remain";
            public const string Remains = "remains";
        }

        public static class LetterReveal
        {
            public const string CorrectBadgeSpriteName = "badge_correct";
            public const string IncorrectBadgeSpriteName = "badge_wrong";
            
            /// <summary>
            /// Each template takes a letter as {0} (or a count and a letter for the multi form).
            /// For example, "There is 1 {0}!" with "E" reads "There is 1 E!".
            /// </summary>
            public const string NoLettersQuantityFormat = "There is no {0}...";
            public const string OneLetterQuantityFormat = "There is 1 {0}!";
            public const string MultiLetterQuantityFormat = "There are {0} {1}|!";
            public const string OnlyQuantityFormat = "{0}";
            public const string LettersCorrectKudos = "Good job!";
            public const string VowelDescription = "Vowel\nGuessed";
            public const string LetterDescription = "Letter\nGuessed";
            /// <summary>
            /// The two arguments are joined with no separator, so a symbol and an amount such as
            /// "$" and 500 give "$500".
            /// </summary>
            public const string MoneyLabelAmountFormat = "{0}{1}";

            /// <summary>
            /// Only the player's board waits, with a delay of 1, before revealing letters. The bot
            /// and hint boards use 0 and reveal at once.
            /// </summary>
            public const float PlayerBoardLetterRevealDelay = 1f;
            public const float BotBoardLetterRevealDelay = 0f;
            public const float HintBoardLetterRevealDelay = 0f;

            public const string BotNoLettersQuantityFormat = "There is no {0}|";
        }

        /// <summary>
        /// The enum has a single member, whose value is 0.
        /// </summary>
        public enum InjectedPanels
        {
            AchievementNotificationContext,
        }
        
        /// <summary>
        /// This lower-case prefix is compared against the lower-cased GPU device name in
        /// IsAdrenoGPU.
        /// </summary>
        private const string AdrenoGpuPrefix = "adreno";
        /// <summary>
        /// This version string is the second argument to the OS version comparison in
        /// IsAdrenoGPUCrashedVersion.
        /// </summary>
        public const string AdrenoCrashFixedVersion = "4.4.4";

        /// <summary>
        /// Only quantities above one are prefixed with the number. For example, (3, "hints") gives
        /// "3 hints", while 1, 0 or a negative count returns the name alone.
        /// </summary>
        public static string QuantityString(int quantity, string name)
        {
            return quantity > 1 ? string.Format("{0} {1}", quantity, name) : name;
        }

        /// <summary>
        /// The nullable field separates "not yet queried" from a cached false. After the first
        /// read, the native version query never runs again in this process.
        /// </summary>
        private static bool? _isLowEndDevice;
        public static bool IsLowEndDevice
        {
            get
            {
                if (_isLowEndDevice.HasValue)
                {
                    return _isLowEndDevice.Value;
                }

                float glesVersion;
                // When the text does not parse, float.TryParse leaves 0 in glesVersion, and 0 is
                // below 3.0, so an unreadable version counts as low end. For example, "2.0" gives
                // true, while "3.0" and "3.2" give false.
                float.TryParse(NativeInfo.GetOpenGLESVersion(), out glesVersion);
                if (glesVersion < HighEndOpenGlesVersion)
                {
                    _isLowEndDevice = true;
                    return true;
                }

                _isLowEndDevice = false;
                return false;
            }
        }

        private static bool? _isAdrenoGPU;
        public static bool IsAdrenoGPU
        {
            get
            {
                if (_isAdrenoGPU.HasValue)
                {
                    return _isAdrenoGPU.Value;
                }

                // Lower-casing makes the test ignore case, and StartsWith requires the name to
                // begin with the prefix. This differs from SupportsAntiAliasing, which accepts its
                // tag anywhere in the name.
                var graphicsDeviceName = SystemInfo.graphicsDeviceName.ToLower();
                _isAdrenoGPU = graphicsDeviceName.StartsWith(AdrenoGpuPrefix);

                return _isAdrenoGPU.Value;
            }
        }

        private static bool? _isAdrenoGPUCrashedVersion;
        public static bool IsAdrenoGPUCrashedVersion
        {
            get
            {
                if (_isAdrenoGPUCrashedVersion.HasValue)
                {
                    return _isAdrenoGPUCrashedVersion.Value;
                }

                // This property checks only the OS version, not the GPU name. The cached result is
                // true when the comparison returns no value or a value below zero, and false when
                // it returns zero or more.
                var osVersionShort = NativeInfo.GetOSVersionShort();
                var compareToFixVersion = CymetecExtensions.StringExtensions.CompareAndroidOSVersionTo(osVersionShort, AdrenoCrashFixedVersion);
                _isAdrenoGPUCrashedVersion = !compareToFixVersion.HasValue || (compareToFixVersion.HasValue && compareToFixVersion.Value < 0);
                
                return _isAdrenoGPUCrashedVersion.Value;
            }
        }

        public static bool IsLowResScreen
        {
            get
            {
                // Unlike the cached properties, this reads the screen size on every call, so it
                // follows resolution changes. A width of 240 gives true, and 320 gives false.
                return NGUITools.screenSize.x <= 240;
            }
        }

        /// <summary>
        /// The tags are lower-case and matched against the lower-cased GPU name, so the name's case
        /// does not matter.
        /// </summary>
        private static bool? _supportsAntiAliasing;
        private static readonly string[] NoAntiAliasingDeviceTags = {"mali"};

        public static bool SupportsAntiAliasing
        {
            get
            {
                if (_supportsAntiAliasing.HasValue)
                {
                    return _supportsAntiAliasing.Value;
                }
                
                // The first tag found anywhere in the name caches false. With no match, true is
                // cached, and a tag added to NoAntiAliasingDeviceTags only affects a process that
                // has not yet read this property.
                var deviceName = SystemInfo.graphicsDeviceName.ToLower();
                foreach (var noAntiAliasingDeviceTag in NoAntiAliasingDeviceTags)
                {
                    if (deviceName.Contains(noAntiAliasingDeviceTag))
                    {
                        _supportsAntiAliasing = false;
                        return false;
                    }
                }

                _supportsAntiAliasing = true;
                return true;
            }
        }

        /// <summary>
        /// Cost buttons use the green background and no-cost buttons the blue one, each with its
        /// own pressed variant.
        /// </summary>
        public static class ButtonSprites
        {
            public const string DefaultCostButtonBg = "btn_green";
            public const string DefaultCostButtonPressedBg = "btn_green_pressed";

            public const string DefaultNoCostButtonBg = "btn_blue";
            public const string DefaultNoCostButtonPressedBg = "btn_blue_pressed";
        }

        /// <summary>
        /// Each channel of 0.3137255 is 80/255, the same grey level as RGBDisabled's 80 on the 0 to
        /// 255 scale, written in the 0 to 1 range that Unity's Color uses. Changing one without the
        /// other puts them out of step.
        /// </summary>
        public static readonly Color DefaultDisabledColor = new Color(0.3137255f, 0.3137255f, 0.3137255f); 

        public const float RGBDisabled = 80.0f;

        /// <summary>
        /// Each channel of 0.15 is about 38 on the 0 to 255 scale, much darker than the disabled
        /// grey of 80.
        /// </summary>
        public static readonly Color GreyOut = new Color(0.15f, 0.15f, 0.15f);
        
        private static readonly string[] SamsungGalaxyS4Prefix = { "samsung_gt-i95", "samsung_shv-e300", "samsung_sgh-i337", "samsung_sgh-m919", "samsung_sch-i545", "samsung_sph-l720", "samsung_sch-r970", "samsung_sch-i959", "samsung_sgh-n045" };

        private const int NumZerosInLong = 20; // used as numeric prefix for sorting

        /// <summary>
        /// The "D20" format pads the rank to 20 digits so that names sort as text in the same order
        /// as by number. For example, rank 42 with suffix "row" gives "00000000000000000042_row",
        /// which sorts before rank 100's "00000000000000000100_row". Twenty digits cover every
        /// non-negative long, whose largest value has 19 digits.
        /// </summary>
        public static string RankedGameObjectName(long rank, string suffix)
        {
            return string.Format("{0}_{1}", rank.ToString("D" + NumZerosInLong), suffix);
        }
    }
}
