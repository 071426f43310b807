using System.Linq;

namespace MeldeVex.Client.Assets.Scripts.Services.Analytics {
  /// <summary>
  /// Where a currency transaction happened, as reported to analytics. Values have no explicit
  /// numbers, so inserting a member anywhere but the end shifts every later value wherever the
  /// number is stored or sent.
  /// </summary>
  public enum GameTransactionContext {
    None,

    // Default context for transactions
    Other,

    // Buying collectibles from collectibles menu
    CollectibleMenu,

    // Buying tries/reveal/current price during a game in World Tour mode
    WorldTour,

    // End-of-World-Tour-season spending
    WorldTourSeasonEnd,
    /// <summary>
    /// League spending in World Tour, kept apart from in-game and season-end spending.
    /// </summary>
    WorldTourLeague,

    // Buying tries/reveal/current price during a game in open/premium tournament
    DailyTournament,
    PremiumTournament,
    FastTournament,

    // Buying anything via the storefront
    Storefront,

    // Handling prompts like :gettry, :active re-engage, etc.
    Prompt,

    // login gift box, random rewards, and things like that.
    Login,

    // Buying tries/reveal/current price during a game in Social mode
    SocialChallenge,

    // Spending from claiming daily achievements
    DailyAchievement,
    /// <summary>
    /// Spending from claiming lifetime achievements, kept apart from daily ones.
    /// </summary>
    LifetimeAchievement,

    // Getting awards from tutorial/bonus pack
    Tutorial,

    // Buying credits directly from Event Lobby
    EventLobby,

    // Buying credits after sharing a puzzle
    PuzzleShare,

    // Spending from new player survey or customer service
    CustomerService,

    // Buying tries/reveal/current price during a game in Special Event "Make my Win"
    SpecialEvent,

    // Buying game from destinations shows on “Fast Play” tile. 
    SpecialDestination,

    // Frame menu
    FrameMenu,

    // Buying game from one-time-offer(OTO)
    OTO,

    // Coins spent for crafting item or coins gained for smashing item
    CraftingScreen,
    /// <summary>
    /// Rewards claimed from the inbox.
    /// </summary>
    Inbox,

    // Buying Tries/Reveals/Current Price button pop from Crafting
    CraftingGachaStore,
    /// <summary>
    /// Transactions recorded when earlier purchases are restored.
    /// </summary>
    RestorePurchase,
    /// <summary>
    /// Letters and other items received as show rewards (AnalyticsService counts received
    /// letters here unless the last context was CollectibleMenu).
    /// </summary>
    ShowReward,
  }
}
