/*
 * Declares a static catalog of audio clip references, one read-only field or array per sound, each
 * built from AudioClipReference with three strings: a bundle name, a middle string such as "Show"
 * or "StandardRound", and a clip name. Tracks builds its entries from AudioTracksBundleName and
 * Effects from AudioEffectsBundleName, so both nested classes read the outer class's static
 * strings while their own static fields are initialized. Callers pick a field or an array element
 * and hand that reference on. Several fields repeat another field's arguments or take another
 * field's value, so one clip can answer to more than one name.
 */
using MeldeVex.Client.Assets.Scripts.Components.Audio;

namespace MeldeVex.Client.Assets.Scripts.Constants {

  /// <summary>
  /// Holds only static members. Each nested class is initialized separately, no later than its
  /// first use, and reads the bundle-name strings at that moment.
  /// </summary>
  public static class AudioClipName {

    /// <summary>
    /// Neither bundle-name field is readonly or const, so code can reassign it. Each nested-class
    /// field receives the string it finds when that class is initialized, and a later reassignment
    /// leaves references already built unchanged. Every Tracks entry uses this string.
    /// </summary>
    public static           string             AudioTracksBundleName   = "Audio/Tracks";
    /// <summary>
    /// Every field in Effects, including each array element, gets this string as its first
    /// argument. Changing it therefore changes all of them at once, but only if the change happens
    /// before Effects is initialized.
    /// </summary>
    public static           string             AudioEffectsBundleName  = "Audio/Effects";

    /// <summary>
    /// Music entries, all built from the tracks bundle name. MapAmbient uses the middle string
    /// "WorldTour", and every other entry here uses "Show".
    /// </summary>
    public static class Tracks {

      /// <summary>
      /// Static readonly fixes which reference each field holds once initialization is done. Fields
      /// in one declaration are initialized left to right, and the declarations run top to bottom.
      /// In the bonus group several clip names carry a "_short" suffix, so field and clip names
      /// don't always match. For example, BonusGoto maps to "bonus_goto_short" and BonusClockLoop
      /// to "bonus_clock_short".
      /// </summary>
      public static readonly AudioClipReference
        MapAmbient               = new AudioClipReference(AudioClipName.AudioTracksBundleName,  "WorldTour",            "map_ambient"),
        Matchmaking              = new AudioClipReference(AudioClipName.AudioTracksBundleName,  "Show",                  "matchmaking"),
        RoundSummaryBackground   = new AudioClipReference(AudioClipName.AudioTracksBundleName,  "Show",                  "round_summary_background");

      // Bonus Mini Game Tracks
      public static readonly AudioClipReference
        StandardRoundGoto        = new AudioClipReference(AudioClipName.AudioTracksBundleName,  "Show",                  "standard_round_goto"),
        BonusGoto                = new AudioClipReference(AudioClipName.AudioTracksBundleName,  "Show",                  "bonus_goto_short"),
        BonusEntryStart          = new AudioClipReference(AudioClipName.AudioTracksBundleName,  "Show",                  "bonus_entry_start"),
        BonusEntryLoop           = new AudioClipReference(AudioClipName.AudioTracksBundleName,  "Show",                  "bonus_entry_loop_short"),
        BonusClockLoop           = new AudioClipReference(AudioClipName.AudioTracksBundleName,  "Show",                  "bonus_clock_short"),
        BonusWin                 = new AudioClipReference(AudioClipName.AudioTracksBundleName,  "Show",                  "bonus_win"),
        BonusLose                = new AudioClipReference(AudioClipName.AudioTracksBundleName,  "Show",                  "bonus_lose");

    }

    /// <summary>
    /// Sound effects, grouped by the middle string. Unlike Tracks, that string varies here across
    /// Show, StandardRound, BonusRound, MapProgression, ShowSummary, Tournament, Misc,
    /// Achievements, Collections and IAP. Some clip names appear under more than one field.
    /// </summary>
    public static class Effects {

      /// <summary>
      /// Letter feedback effects under "Show". The clip name "letter_incorrect" is also used by
      /// TossupGuessBadsolve and TossUpLose further down, each constructed separately with its own
      /// call.
      /// </summary>
      public static readonly AudioClipReference
        LetterCorrect            = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",                  "letter_correct"),
        LetterReveal             = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",                  "letter_reveal"),
        LetterIncorrect          = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",                  "letter_incorrect");

      /// <summary>
      /// RoundLoss is built with "puzzle_clap_1", the same arguments as the single element of
      /// PuzzleClaps. The round-loss sound and the clap sound therefore name the same clip while
      /// remaining separate fields.
      /// </summary>
      public static readonly AudioClipReference
        RoundSolveFireworks      = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",                  "round_solve_fireworks"),
        RoundLoss                = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",                  "puzzle_clap_1");

      /// <summary>
      /// Arrays let a caller choose among variants by index. Readonly fixes only which array the
      /// field holds, so writing to an element replaces it for every reader. PuzzleClaps and
      /// PuzzleMoments hold one element each, so only index 0 is valid. AudienceCountdown holds
      /// five, and index i gives audience_countdown_(i+1): index 2 gives audience_countdown_3, and
      /// index 5 throws IndexOutOfRangeException. The "audiencecountdown/" prefix sits inside the
      /// third argument, not in the middle string.
      /// </summary>
      public static readonly AudioClipReference[]
        PuzzleClaps              = new AudioClipReference[] { new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",  "puzzle_clap_1") },
        PuzzleMoments            = new AudioClipReference[] { new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",  "puzzle_moments_1") },
        AudienceCountdown        = new AudioClipReference[] {
                                       new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",  "audiencecountdown/audience_countdown_1"),
                                       new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",  "audiencecountdown/audience_countdown_2"),
                                       new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",  "audiencecountdown/audience_countdown_3"),
                                       new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",  "audiencecountdown/audience_countdown_4"),
                                       new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",  "audiencecountdown/audience_countdown_5"),
                                     };

      /// <summary>
      /// Standard-round effects, all under the "StandardRound" middle string.
      /// StandardBotTurnstart's clip name "standard_bot_turnstart" is built again below for
      /// ChatNotification, so that clip answers to both a game event and a chat event.
      /// </summary>
      public static readonly AudioClipReference
        StandardSelectVowels     = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_select_vowels"),
        StandardSelectConsonants = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_select_consonants"),
        StandardWedgeBankrupt    = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_wedge_bankrupt"),
        StandardWedgeLoseturn    = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_wedge_bankrupt"),
        StandardWedgeHigh        = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_wedge_high"),
        StandardWedgePrize       = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_wedge_prize"),
        StandardWedgeNearMiss    = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_wedge_nearmiss"),
        StandardBotTurnstart     = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_bot_turnstart"),
        StandardBotLetterselect  = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_bot_letterselect"),
        StandardGuessPrizeCommon = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_guess_prize_common"),
        StandardGuessSolve       = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_guess_solve"),
        StandardPuzzleReveal     = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_puzzle_reveal"),
        StandardOutOfTimeAlert   = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound",  "standard_out_of_time_alert");

      // Show Effects
      public static readonly AudioClipReference
        TossupGuessBadsolve      = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",           "letter_incorrect");

      /// <summary>
      /// TossUpLose repeats TossupGuessBadsolve's arguments, "Show" and "letter_incorrect", so
      /// these two fields and LetterIncorrect above all name the same clip. Each is constructed on
      /// its own, so editing one field's arguments leaves the others as they are.
      /// </summary>
      public static readonly AudioClipReference
        TossUpLose               = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Show",           "letter_incorrect");

      // Bonus Effects "BonusRound"
      public static readonly AudioClipReference
        BonusWedge1              = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_wedge1"),
        BonusFallingMoney        = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_falling_money"),
        BonusWinMoneyShot        = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_win_money_shot"),
        BonusLoseMoneyShot       = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_lose_money_shot"),
        BonusLoseRedX            = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_lose_red_x"),
        BonusIncorrect           = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_incorrect"),

        BonusTickred             = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_tickred"),
        BonusTimeout             = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_timeout"),
        BonusExtrachance         = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_extrachance"),

        BonusFireworksLoop       = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "MapProgression", "levelup_fireworks_loop"),
        BonusGotoExit            = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_goto_exit"),
        BonusGotoIntro           = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_goto_intro"),
        BonusGotoLostIntro       = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "BonusRound",     "bonus_goto_lost_intro");

      // Round Summary Effects
      public static readonly AudioClipReference
        RoundSummariesAvatar        = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "round_summaries_avatar"),
        RoundSummariesCounter       = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "round_summaries_counter"),
        RoundSummariesDollarAmounts = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "round_summaries_dollar_amounts"),
        RoundSummariesTime          = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "round_summaries_time"),
        RoundSummariesWinnerBanner  = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "round_summaries_winner_banner"),
        RoundSummariesAvatarFadeout = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "round_summaries_avatar_fadeout"),
        RoundSummariesScoreCard     = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "round_summaries_score_card"),

        ShowSummaryCashFly          = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "show_summary_cash_fly"),
        ShowSummaryProgressionBar   = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "show_summary_progression_bar"),
        ShowSummaryFloatingCash     = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "show_summary_floating_cash"),
        ShowSummaryCashDrop         = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "show_summary_cash_drop"),
        ShowSummaryShootParticle    = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "ShowSummary", "show_summary_shoot_particle");

      // Tournament Effects
      public static readonly AudioClipReference
        TournamentStart             = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Tournament",  "tournament_start"),
        TournamentPrize             = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Tournament",  "tournament_prize"),
        TournamentRewards           = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Tournament",  "tournament_rewards");

      /// <summary>
      /// Mixes one "Misc" entry with "MapProgression" ones. LevelupFireworksLoop has the same
      /// arguments as BonusFireworksLoop in the bonus group, which takes "MapProgression" rather
      /// than "BonusRound". PassportOrLevelAcquired pairs "passport_level_acquired" with
      /// "MapProgression", while PassportLevelAcquired further down pairs the same clip name with
      /// "Collections". The two differ only in the middle string.
      /// </summary>
      public static readonly AudioClipReference
        TutorialPrompt              = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Misc",               "tutorial_prompt"),
        PassportOrLevelAcquired     = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "MapProgression",     "passport_level_acquired"),
        LevelUp                     = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "MapProgression",     "level_up"),
        LevelupIntro                = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "MapProgression",     "levelup_intro"),
        LevelupFireworksIntro       = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "MapProgression",     "levelup_fireworks_intro"),
        LevelupFireworksLoop        = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "MapProgression",     "levelup_fireworks_loop");

      /// <summary>
      /// LevelNode and AppOpen also use "MapProgression". Placing them in a separate declaration
      /// changes only where they fall in the initialization order, not their values.
      /// </summary>
      public static readonly AudioClipReference
        LevelNode                   = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "MapProgression",     "level_node"),
        AppOpen                     = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "MapProgression",     "app_open");

      /// <summary>
      /// AchievementReached and AchievementClaimed use "Achievements", and every other entry in
      /// this declaration uses "Collections". The blank lines only group related clips; all these
      /// fields belong to one declaration, initialized top to bottom.
      /// </summary>
      public static readonly AudioClipReference
        AchievementReached          = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Achievements",        "achievement_reached"),
        AchievementClaimed          = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Achievements",        "achievement_claimed"),

        GachaAppear                 = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Collections",         "gacha_appear"),
        GachaCommodity              = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Collections",         "gacha_commodity"),

        VanityFrameUnlock           = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Collections",         "vanity_frame_unlock"),

        CollectionCompleteIntro     = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Collections",         "collection_complete_intro"),
        CollectionCompleteSparkle   = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Collections",         "collection_complete_sparkle"),
        CollectionCompleteText      = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Collections",         "collection_complete_text"),

        VannasGiftBoxOpen           = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Collections",         "vannasgift_box"),
        VannasGiftReveal            = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Collections",         "vannasgift_reveal"),
        VannasGiftStamp             = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Collections",         "vannasgift_stamp"),

        BonusEnvelopeIntro          = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Collections",         "bonus_envelope_intro"),
        PassportLevelAcquired       = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Collections",         "passport_level_acquired");

      /// <summary>
      /// Purchase-screen effects under "IAP". IapScreenTransitionSwoosh also supplies ChatSent
      /// below, so this declaration must stay above the chat group. Static field initializers run
      /// in textual order, and reading the field from an earlier position would give its default
      /// value instead of this reference.
      /// </summary>
      public static readonly AudioClipReference
        IapUsd                      = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "IAP",                 "iap_usd"),
        IapDiamondsTickets          = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "IAP",                 "iap_diamonds_tickets"),
        IapBuyButton                = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "IAP",                 "iap_buy_button"),
        IapScreenTransitionSwoosh   = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "IAP",                 "iap_screen_transition_swoosh"),
        IapSuccess                  = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "IAP",                 "iap_success");

      /// <summary>
      /// Button and screen-transition effects under "Misc". ButtonClick's clip name is
      /// "button_normal", so here too the field name and the clip string differ. The chat and wheel
      /// groups that follow also use "Misc", except ChatNotification, which uses "StandardRound".
      /// The wheel group's clip names are camel case with an "sfx" prefix rather than lower case
      /// with underscores, so a lookup by a derived name would need that exact form.
      /// </summary>
      public static readonly AudioClipReference
        ButtonClick                 = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Misc",                "button_normal"),
        ButtonKeyboard              = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Misc",                "button_keyboard"),
        ButtonBack                  = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Misc",                "button_back"),
        ButtonTab                   = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Misc",                "button_tab"),

        TransitionWheelIntro        = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Misc",                "transition_wheel_intro"),
        TransitionWheelOutro        = new AudioClipReference(AudioClipName.AudioEffectsBundleName,  "Misc",                "transition_wheel_outro");

      // Chat Effects
      public static readonly AudioClipReference
        ChatNotification            = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "StandardRound", "standard_bot_turnstart"),
        ChatSent                    = IapScreenTransitionSwoosh,
        ChatReceived                = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Misc", "chat_messagereceived");

      // Wheel Effects
      public static readonly AudioClipReference
        WheelSpinMiddleLoop = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Misc", "sfxWheelSpinMiddleLoop"),
        WheelSpinSingleTick = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Misc", "sfxWheelSpinSingleTick"),
        WheelSpinEnd = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Misc", "sfxWheelSpinEnd"),
        PassTurn = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Misc", "sfxPassTurn"),
        YourTurn = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Misc", "sfxYourTurn"),
        IntroAndChant = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Misc", "sfxIntroAndChant"),
        WheelLandNormal = new AudioClipReference(AudioClipName.AudioEffectsBundleName, "Misc", "sfxWheelLandNormal");
    }

  }

}
