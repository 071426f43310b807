/*
 * Names tutorial prompts with fixed integers for protobuf messages. Members appear in ascending
 * value order, so the last entry of each block shows its highest number. Reserved entries hold
 * their numbers so no new prompt reuses them. Some prompts share a theme but sit in different
 * blocks, so value order does not follow tutorial order.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.Tutorial
{
    /// <summary>
    /// Tutorial prompts are sent and kept as numbers. The first block runs from 0 to 115 and a
    /// second block runs from 1001 to 1018. A new prompt takes the next unused number in its block
    /// and never a taken one.
    /// </summary>
    [ProtoContract]
    public enum TutorialPrompt
    {
        /// <summary>
        /// None is 0, the C# default, so a prompt field left unset reads as None.
        /// </summary>
        [ProtoEnum]
        None = 0,
        [ProtoEnum]
        WheelEnabled = 1,
        [ProtoEnum]
        LetterSelect = 2,
        /// <summary>
        /// WheelEnabled2 is a value distinct from WheelEnabled (1); code comparing against one does
        /// not match the other.
        /// </summary>
        [ProtoEnum]
        WheelEnabled2 = 3,
        [ProtoEnum]
        CompletedTutorialShow = 4,
        [ProtoEnum]
        Login = 5,
        [ProtoEnum]
        Username = 6,
        [ProtoEnum]
        WorldTourIntro = 7,
        [ProtoEnum]
        TossupTutorialPrompt = 8,
        [ProtoEnum]
        CanAffordVowels = 9,
        /// <summary>
        /// Reserved0 takes number 10 only to keep it occupied, so new prompts must go elsewhere.
        /// </summary>
        [ProtoEnum]
        Reserved0 = 10,
        [ProtoEnum]
        SpunBonusWheel = 11,
        [ProtoEnum]
        BonusLetterRevealed = 12,
        [ProtoEnum]
        PrizeWedgeForcedLetterSelect = 13,
        [ProtoEnum]
        CompletedForcedWorldTour = 14, // 20 pt win
        [ProtoEnum]
        BonusSolveStart = 15,
        [ProtoEnum]
        CompletedForcedGachaWheel = 16,
        [ProtoEnum]
        CollectionComplete = 17,
        /// <summary>
        /// Reserved3 to Reserved5 occupy 18, 19 and 20 in a row, so the next real prompt after
        /// CollectionComplete (17) is CompletedThirdShow at 21.
        /// </summary>
        [ProtoEnum]
        Reserved3 = 18,
        [ProtoEnum]
        Reserved4 = 19,
        [ProtoEnum]
        Reserved5 = 20,
        [ProtoEnum]
        CompletedThirdShow = 21,
        [ProtoEnum]
        Reserved6 = 22,
        [ProtoEnum]
        AllowOpenPlay = 23,
        [ProtoEnum]
        NotificationPrompt = 24,
        [ProtoEnum]
        OpenedSocialChallenges = 25, //requests or active games
        [ProtoEnum]
        OpenedRequestSocialChallenge = 26,
        [ProtoEnum]
        ClickedNewSocialChallenge = 27,
        [ProtoEnum]
        SelectedMatchMeDestination = 28,
        [ProtoEnum]
        FinishedMatchMeFirstRound = 29,
        [ProtoEnum]
        ContinuedSocialGame = 30,

        /// <summary>
        /// Values continue without gaps from here; no new prompt can be squeezed into the first
        /// block, since every number from 0 to 115 is taken.
        /// </summary>
        [ProtoEnum]
        EquippedVanityFrame = 31,
        [ProtoEnum]
        EnteredEarnedBonusRound = 32,
        [ProtoEnum]
        EnteredUnearnedBonusRound = 33,
        [ProtoEnum]
        OpenedTournamentHub = 34,
        [ProtoEnum]   // started the first tournament puzzle
        StartedTournament = 35,
        [ProtoEnum]   // started the second puzzle in a tournament pair
        StartedSecondTournamentShow = 36,
        /// <summary>
        /// Reserved8 and Reserved9 keep 37 and 38 taken between StartedSecondTournamentShow (36)
        /// and EnteredTournamentBonusRound (39).
        /// </summary>
        [ProtoEnum]
        Reserved8 = 37,
        [ProtoEnum]
        Reserved9 = 38,
        [ProtoEnum]
        EnteredTournamentBonusRound = 39,
        [ProtoEnum] // finished the third forced tournament puzzle
        Reserved10 = 40,
        [ProtoEnum]
        OpenedAchievementDailyTab = 41,
        [ProtoEnum]
        OpenedAchievementLifetimeTab = 42,
        [ProtoEnum]
        EnteredSocialMatchMaking = 43,
        [ProtoEnum]
        PassedFakeSocialGame = 44,
        /// <summary>
        /// Reserved12 (45) and Reserved13 (47) sit on either side of
        /// ShowedTurnBonusSummaryAnimation (46), and their numbers stay taken like every Reserved
        /// entry.
        /// </summary>
        [ProtoEnum]  // Finished the puzzle in the second round of a social challenge
        Reserved12 = 45,
        [ProtoEnum]
        ShowedTurnBonusSummaryAnimation = 46,
        [ProtoEnum] // Finished the puzzle in the first (and only) round of a forced social challenge
        Reserved13 = 47,

        [ProtoEnum]
        LeveledUp = 48,
        [ProtoEnum]
        OpenedPlayerProfile = 49,
        [ProtoEnum]
        OpenedEventLobby = 50,
        [ProtoEnum]
        OpenedWorldTourLeaderboard = 51,
        [ProtoEnum]
        MyLeagueInWorldTourLeaderboard = 52,
        [ProtoEnum]
        MyRankInWorldTourLeaderboard = 53,
        [ProtoEnum]
        FirstSouvenirGained = 54,
        [ProtoEnum]
        DailyTournament = 55,
        [ProtoEnum]
        PremiumTournament = 56,
        [ProtoEnum]
        EnteredPremiumTournament = 57,
        /// <summary>
        /// FakePuzzleSolved (58) and CompletedFakeShow (1009) are separate values in different
        /// blocks.
        /// </summary>
        [ProtoEnum]
        FakePuzzleSolved = 58,
        [ProtoEnum]
        SuggestedFriends = 59,
        [ProtoEnum]
        SocialFacebookConnect = 60,
        [ProtoEnum]
        ReturnFromWorldTourLeaderboard = 61,
        [ProtoEnum]
        FirstPass = 62,

        /// <summary>
        /// FirstWinnersWheel through FirstBonusResults run from 63 to 67 in order.
        /// </summary>
        [ProtoEnum]
        FirstWinnersWheel = 63,
        FirstGoldBox = 64,
        [ProtoEnum]
        FirstSouvenirBox = 65,
        [ProtoEnum]
        ReturnFromCollectiblesScreen = 66,

        [ProtoEnum]
        FirstBonusResults = 67,

        // Fast Play
        [ProtoEnum]
        OpenedFastPlay = 68,

        // Hints Trial
        [ProtoEnum]
        HintsTrial = 69,

        // Crafting
        [ProtoEnum]
        OpenedCraftingMenu = 70,
        [ProtoEnum]
        FirstCraftingItem = 71,
        [ProtoEnum]
        GiftSentAfterClaim = 72,

        /// <summary>
        /// EnterPlayerName and PlayerIdle are the last prompts before the client's later tutorials.
        /// </summary>
        [ProtoEnum]
        EnterPlayerName = 73,

        //its been a bit since the last root level activity
        [ProtoEnum]
        PlayerIdle = 74,

        /// <summary>
        /// Prompts of the client's later tutorials, from 75. WorldTourLeagueIntroPopup closes the
        /// first block, so the next prompt there takes 116.
        /// </summary>
        [ProtoEnum]
        AbTestAtLocationNoticed = 75,
        /// <summary>
        /// From AbTestAtLocationNoticed (75) each entry is one higher than the last, so this run
        /// holds 41 prompts ending at 115.
        /// </summary>
        [ProtoEnum]
        LocationTutorialHackNoticeAllIn = 76,
        [ProtoEnum]
        BonusRoundBoxTrial = 77,
        [ProtoEnum]
        GiveBoxTrial2 = 78,
        [ProtoEnum]
        BonusRoundFailureExtraChanceOffer = 79,
        [ProtoEnum]
        MagicBoxAnticipation = 80,
        [ProtoEnum]
        TutorialIntro2 = 81,
        [ProtoEnum]
        BonusTutorial = 82,
        [ProtoEnum]
        BonusRoundOneOfTwo = 83,
        [ProtoEnum]
        BonusRoundTutorialPartTwo = 84,
        [ProtoEnum]
        BonusRoundTutorialPartThree = 85,
        [ProtoEnum]
        CashierWindowOpened = 86,
        [ProtoEnum]
        CashierWindowOpened2 = 87,
        [ProtoEnum]
        RequirementsMenuOpened = 88,
        [ProtoEnum]
        TournamentsCashierButtonVisible = 89,
        [ProtoEnum]
        SocialHeaderShown = 90,
        [ProtoEnum]
        HomeScreenFriendsRowContainsRow = 91,
        [ProtoEnum]
        ShowReminderNotYetFinishedFriendship = 92,
        [ProtoEnum]
        HomeScreenHasChallengeableFriends = 93,
        [ProtoEnum]
        FriendsScreenFirstTabActiveBuddyRow = 94,
        [ProtoEnum]
        FriendsScreenChallengeableIndicator = 95,
        [ProtoEnum]
        FreeSpinPromptEnabled = 96,
        [ProtoEnum]
        FreeSpinOfferText = 97,
        [ProtoEnum]
        FreeSpinOfferTimeText = 98,
        [ProtoEnum]
        CategoryBoost = 99,
        /// <summary>
        /// EditPlayerName_ExitProfile is 100 while EnterPlayerName is 73; related names do not
        /// share nearby numbers.
        /// </summary>
        [ProtoEnum]
        EditPlayerName_ExitProfile = 100,
        [ProtoEnum]
        FooterBuyButtonTarget = 101,
        [ProtoEnum]
        WorldTourMenuLocationsTutorial = 102,
        [ProtoEnum]
        OnlyOnce = 103,
        [ProtoEnum]
        ShowIntroMoveTutorialPrompt = 104,
        [ProtoEnum]
        StandardRoundLeaveTutorialPromptSpec = 105,
        [ProtoEnum]
        SafetyValveAwardXp = 106,
        [ProtoEnum]
        ShowCollectablesTutorialPrompt = 107,
        [ProtoEnum]
        ShowFirstLocationAndCollectablesTutorialPrompt = 108,
        [ProtoEnum]
        ShowPartialKeyInfoNonStoryMode = 109,
        [ProtoEnum]
        ShowProductPlacementPromptOnWorldTourMenu = 110,
        [ProtoEnum]
        NewCollectionPrompt = 111,
        [ProtoEnum]
        WhereToEarnVouchersPrompt = 112,
        [ProtoEnum]
        ThankForPlayingMeldeVex = 113,
        [ProtoEnum]
        TournamentDetails = 114,
        /// <summary>
        /// After 115 nothing is defined until 1001, so 116 through 1000 are unassigned.
        /// </summary>
        [ProtoEnum]
        WorldTourLeagueIntroPopup = 115,

        /// <summary>
        /// The second block starts at 1001, so 1000 is not a prompt value.
        /// </summary>
        [ProtoEnum]
        FinishedTutorialTossUp = 1001,
        [ProtoEnum]
        FinishedBonusRound = 1002,
        /// <summary>
        /// Reserved suffixes do not follow value order: Reserved1 is 1003 while Reserved0 is 10 and
        /// Reserved3 is 18, so find the next free number by value, not by suffix.
        /// </summary>
        [ProtoEnum]
        Reserved1 = 1003,
        [ProtoEnum]
        SpinForMore = 1004,
        /// <summary>
        /// Reserved2 (1005) leaves a hole between SpinForMore (1004) and
        /// NonForcedWorldTourShowStart (1006) that stays closed to new prompts.
        /// </summary>
        [ProtoEnum]
        Reserved2 = 1005,
        [ProtoEnum]
        NonForcedWorldTourShowStart = 1006,
        [ProtoEnum]
        FinishedNonForcedTossUp = 1007,
        [ProtoEnum]
        FinishedNonForcedStandard = 1008,
        [ProtoEnum]
        CompletedFakeShow = 1009,
        /// <summary>
        /// Reserved7 keeps 1010 taken between CompletedFakeShow and StartedMatchMeChallenge.
        /// </summary>
        [ProtoEnum]
        Reserved7 = 1010,
        [ProtoEnum]
        StartedMatchMeChallenge = 1011,
        [ProtoEnum]  // end of the third tournament puzzle
        CompletedThreeShowsInTournament = 1012,
        [ProtoEnum]
        StartedThirdTournamentShow = 1013,
        [ProtoEnum]
        FinishedTournamentRewards = 1014,
        /// <summary>
        /// Reserved11 keeps 1015 taken.
        /// </summary>
        [ProtoEnum]
        Reserved11 = 1015,
        [ProtoEnum]
        EnteredSecondSocialChallengeRound = 1016,
        /// <summary>
        /// StartedMatchMeFirstRound is 1017 while FinishedMatchMeFirstRound is 29, so that round's
        /// finish sorts before its start by value; with CompletedFirstSocialSummary at 1018, the
        /// next second-block prompt would take 1019.
        /// </summary>
        [ProtoEnum]
        StartedMatchMeFirstRound = 1017,

        // Implicit Welcome Back
        [ProtoEnum]
        CompletedFirstSocialSummary = 1018
    }
}
