using System;
using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// Passthru keeps unknown contexts so a context is never read as empty.
    /// </summary>
    [JsonNumeric]
    // been revering enum as string, somehow proto had an empty StartContext.  must add EnumPassthru = true to remove the need to revert enum as string
    [ProtoContract(EnumPassthru = true)]
    public enum StartContext
    {
        /// <summary>
        /// Negative and not marked ProtoEnum, so only the client uses it.
        /// </summary>
        [Obsolete("Used client side only")]
        LobalPlay = -1, // not used for serializing, only used internally within the client codebase

        /// <summary>
        /// Unknown is zero, the value when no context is sent.
        /// </summary>
        [ProtoEnum]
        Unknown = 0,

        [ProtoEnum]
        Random = 1,

        [ProtoEnum]
        PostGameRematch = 2,

        [ProtoEnum]
        Username = 3,

        [ProtoEnum]
        Friend = 4,

        [ProtoEnum]
        RematchList = 5,

        [ProtoEnum]
        BotInitiatedRematch = 6,

        [ProtoEnum]
        BotRetentionChallenge = 7,

        [ProtoEnum]
        BotSlowRandom = 8,

        [ProtoEnum]
        AfterTurnOverlayFacebook = 9,

        [ProtoEnum]
        AfterTurnOverlayRematchList = 10,

        [ProtoEnum]
        AfterTurnOverlayStranger = 11,

        [ProtoEnum]
        BotPromo = 12,

        [ProtoEnum]
        FriendJoinPush = 13,

        [ProtoEnum]
        NotificationInbox = 14,
        
        [ProtoEnum]
        DeepLink = 15,

        [ProtoEnum]
        TournamentStandings = 16,

        [ProtoEnum]
        TournamentLeaderboards = 17,

        [ProtoEnum]
        TournamentNewGameMenu = 18,

        [ProtoEnum]
        TournamentTakeover = 19,

        [ProtoEnum]
        TournamentTakeoverMoreInfo = 20,
        
        [ProtoEnum]
        TournamentPostGame = 21,

        [ProtoEnum]
        TournamentDeepLink = 22,

        [ProtoEnum]
        TournamentMainMenu = 23,

        [ProtoEnum]
        TournamentAfterTurn = 24,

        [ProtoEnum]
        TournamentPromo = 25,
        
        [ProtoEnum]
        BotChallengeRequested = 26,

        [ProtoEnum]
        TournamentIncentivizedEntry = 27,

        [ProtoEnum]
        LeaderboardPlayerChallenged = 28,

        [ProtoEnum]
        TournamentReentry = 29,

        /// <summary>
        /// Client-only, without ProtoEnum; its number 30 stays reserved.
        /// </summary>
        [Obsolete("Used client side only")]
        SinglePlayer = 30,

        /// <summary>
        /// Numbers 32 to 39 are unused; 40 continues after the gap.
        /// </summary>
        [ProtoEnum]
        FriendFinder = 31,

        /// <summary>
        /// Phantom contexts start at 40; keep this gap free.
        /// </summary>
        [ProtoEnum]
        PhantomFacebookFriend = 40,

        [ProtoEnum]
        PhantomNUXGame = 41,

        [ProtoEnum]
        TournamentConcurrentList = 42,
        /// <summary>
        /// Used when a player clicks on the "Rematch" button in the 
        /// end-of-game overlay.
        /// </summary>
        [ProtoEnum]
        EndOfGameRematch = 43,

        /// <summary>
        /// Used when clicking a Player Name on an Achievement leaderboard.
        /// </summary>
        [ProtoEnum]
        AchievementLeaderboards = 44,

        /// <summary>
        /// Used when clicking a Player Name on a StatCompetition leaderboard.
        /// </summary>
        [ProtoEnum]
        StatCompetitionLeaderboards = 45,

        /// <summary>
        /// Used when clicking a Player Name on a Master Showdown leaderboard.
        /// </summary>
        [ProtoEnum]
        DiceMasterShowdown = 46,

        /// <summary>
        /// Used when starting a game from Event lobby 
        /// </summary>
        [ProtoEnum]
        SitAndGoEventLobby = 47,

        /// <summary>
        /// Used when starting a game from standings rank cell icon event lobby 
        /// </summary>
        [ProtoEnum]
        SitAndGoStandings = 48,

        /// <summary>
        /// Used when starting a game from Event lobby 
        /// </summary>
        [ProtoEnum]
        TournamentEventLobby = 49,

        /// <summary>
        /// Used when launching a card in the New Game screen.
        /// </summary>
        [ProtoEnum]
        PromotedBuddy = 50,

        /// <summary>
        /// Used when starting a game from the MOTD screen
        /// </summary>
        [ProtoEnum]
        MatchOfTheDay = 51,

        /// <summary>
        /// Game started from the stats rivalry screen.
        /// </summary>
        [ProtoEnum]
        StatsRivalryScreen = 52,

        /// <summary>
        /// Game started from the stats profile screen.
        /// </summary>
        [ProtoEnum]
        StatsProfileScreen = 53,
        /// <summary>
        /// Used when launching a card in the end-of-turn promo card.
        /// </summary>
        [ProtoEnum]
        RankedPlayEndOfTurnPromoCard = 54,

        /// <summary>
        /// May be used when launching a card in the Ranked Play Hub.
        /// </summary>
        [ProtoEnum]
        RankedPlayHub = 55,

        /// <summary>
        /// Used when launching a card in the ranked play hub banner.
        /// </summary>
        [ProtoEnum]
        RankedPlayHubBanner = 56,

        /// <summary>
        /// Used when launching a card from a suggested game type in main menu.
        /// </summary>
        [ProtoEnum]
        RankedPlayMainMenuSuggestion = 57,

        /// <summary>
        /// Used when launching a card in the New Game screen.
        /// </summary>
        [ProtoEnum]
        RankedPlayNewGame = 58,

        /// <summary>
        /// Used when starting a game from Event lobby 
        /// </summary>
        [ProtoEnum]
        TournamentLobby = 59,

        /// <summary>
        /// Used when selecting a currency card in contextual awards 
        /// </summary>
        [ProtoEnum]
        ContextualAwards = 60,

        /// <summary>
        ///  Used when they click on the host's face in chat in-game.
        /// </summary>
        [ProtoEnum]
        NorsavanToDiceChat = 61,

		/// <summary>
        /// Used when starting a game from TreeClimb Lobby
        /// </summary>
        [ProtoEnum]
        TreeClimbLobby = 62,

        //EOTO 2.0
        [ProtoEnum]
        EotoNewGameMatchMe = 63,
        /// <summary>
        /// The Eoto, OverflowMenu, MainLobby and Friends groups pair an entry point with the game
        /// kind started.
        /// </summary>
        [ProtoEnum]
        EotoNewGameUsername = 64,
        [ProtoEnum]
        EotoNewGameRematch = 65,
        [ProtoEnum]
        EotoNewGamePhantomFacebook  = 66,
        [ProtoEnum]
        OverflowMenuNewGameMatchMe = 67,
        [ProtoEnum]
        OverflowMenuNewGameUsername = 68,
        [ProtoEnum]
        OverflowMenuNewGameRematch = 69,
        [ProtoEnum]
        OverflowMenuNewGamePhantomFacebook = 70,
        /// <summary>
        /// Main lobby new-game entries, split from the main lobby start-games entries below.
        /// </summary>
        [ProtoEnum]
        MainLobbyNewGameMatchMe = 71,
        [ProtoEnum]
        MainLobbyNewGameUsername = 72,
        [ProtoEnum]
        MainLobbyNewGameRematch = 73,
        [ProtoEnum]
        MainLobbyNewGamePhantomFacebook = 74,
        [ProtoEnum]
        MainLobbyTurnsListRematch = 75,
        /// <summary>
        /// Start-games row entries in the main lobby, one per card kind.
        /// </summary>
        [ProtoEnum]
        MainLobbyStartGamesMotd = 76,
        [ProtoEnum]
        MainLobbyStartGamesPhantomFacebook = 77,
        [ProtoEnum]
        MainLobbyStartGamesPromotedBuddy = 78,
        [ProtoEnum]
        MainLobbyStartGamesBuddy = 79,
        /// <summary>
        /// Regular and fast-play tournaments are tracked separately.
        /// </summary>
        [ProtoEnum]
        MainLobbyStartGamesRegularTournament = 80,
        [ProtoEnum]
        MainLobbyStartGamesFastPlayTournament = 81,
        [ProtoEnum]
        FriendsNewGameRematch = 82,
        [ProtoEnum]
        FriendsNewGamePhantomFacebook = 83,
        [ProtoEnum]
        EotoMotd = 84,
        /// <summary>
        /// Newest value; append new contexts after it with higher numbers.
        /// </summary>
        [ProtoEnum]
        TournamentEventLobbyDetails = 85,
    }
}
