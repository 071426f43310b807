/*
 * Holds the fixed data behind the tutorial: prompts that may stay open without blocking a game,
 * the scripted puzzles, wheel spins and bot opponents for the standard-round tutorial, collectible
 * and hint counts, prefab names and on-screen text. Nested static classes group the values by
 * tutorial area. Most values are compile-time constants, while the puzzles and players are
 * properties that build a new object on each read. The social area reuses the standard-round
 * opponent and attaches a generated profile picture to it.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// Static and never instantiated; callers reach values through the nested classes, e.g.
    /// TutorialSettings.StandardRoundTutorial.WheelSpins. UnforcedPrompts is readonly only as a
    /// reference, so its list is one shared instance and any Add or Remove on it is seen by every
    /// reader.
    /// </summary>
    public static class TutorialSettings
    {
        public const int XPToLevel2Fallback = 20;

        /// <summary>
        /// Tutorial prompts that get shown during a game, do not block game completion
        /// </summary>
        public static readonly List<TutorialPrompt> UnforcedPrompts = new List<TutorialPrompt>
        {
            TutorialPrompt.BonusRoundTutorialPartTwo,
            TutorialPrompt.BonusRoundTutorialPartThree
        };

        /// <summary>
        /// Scripted data for the standard-round tutorial: two puzzles, two bot opponents and the
        /// wheel results for each of the two rounds.
        /// </summary>
        public static class StandardRoundTutorial
        {
            public const int PreShowFinishedLevel = 2;

            public const string RoundId = "StandardRoundTutorial";

            /// <summary>
            /// The wheel value for the prize wheel during the standard round tutorial
            /// </summary>
            public static readonly int PrizeWedgeIndex = 17;
            public static readonly Letter PrizeWedgeLetter = Letter.R;

            /// <summary>
            /// The puzzle used for the first tutorial round
            /// </summary>
            public static Puzzle Puzzle
            {
                // Builds a new Puzzle on every read, so a caller that changes the returned object
                // does not change what the next caller gets; Puzzle2 follows the same pattern.
                get
                {
                    return new Puzzle
                    {
                        Answer = "MELDEVEX",
                        Category = "TV TITLE",
                        PuzzleType = PuzzleType.StandardRound
                    };
                }
            }

            /// <summary>
            /// The puzzle used for the second tutorial round
            /// </summary>
            public static Puzzle Puzzle2
            {
                get
                {
                    return new Puzzle
                    {
                        Answer = "SHREDDED CHEDDAR CHEESE",
                        Category = "FOOD & DRINK",
                        PuzzleType = PuzzleType.StandardRound
                    };
                }
            }

            /// <summary>
            /// Both opponents are bots with fixed user ids 1 and 2; Social.FakeGameOpponent reuses
            /// Player3.
            /// </summary>
            public static class Players
            {
                /// <summary>
                /// The fake player the player will go against
                /// </summary>
                public static Player Player2
                {
                    // Returns a new Player on each read, which lets FakeGameOpponent set a picture
                    // on its own copy without affecting later reads of Player3.
                    get
                    {
                        return new Player
                        {
                            UserId = 1,
                            Name = "John",
                            DisplayName = "John",
                            PlayerType = PlayerType.Bot
                        };
                    }
                }

                /// <summary>
                /// The fake player the player will go against
                /// </summary>
                public static Player Player3
                {
                    get
                    {
                        return new Player
                        {
                            UserId = 2,
                            Name = "Mary",
                            DisplayName = "Mary",
                            PlayerType = PlayerType.Bot
                        };
                    }
                }
            }


            /// <summary>
            /// The wheel value spins in order used in the standard round
            /// </summary>
            public static readonly int[] WheelSpins = { 7, 6, 8, 9, 5 };
            /// <summary>
            /// Static initializers in this class run in textual order, so PrizeWedgeIndex (17) is
            /// already set when this array is built, giving { 17 }; moving this line above
            /// PrizeWedgeIndex would capture the default 0 instead. Both arrays are readonly
            /// references only, so their elements can still be overwritten.
            /// </summary>
            public static readonly int[] WheelSpins2 = { PrizeWedgeIndex };
        }

        /// <summary>
        /// Values for the tutorial collectible collection: a count, the collection name "Tutorial"
        /// and two commodity keys.
        /// </summary>
        public static class Collectible
        {
            /// <summary>
            /// Unlike the constants around it, this is a plain static field, so any code can change
            /// it at runtime and every later read sees the new value.
            /// </summary>
            public static int MaxTutorialCollectibleCount = 2;
            public static class CollectibleCollectionInfo
            {
                public const string Name = "Tutorial";
                public const string CommodityKey1 = "C.Keychain";
                public const string CommodityKey2 = "C.WheelHat";
            }
        }
        public static class Social
        {
            /// <summary>
            /// Fixed id for the fake game used by the social tutorial.
            /// </summary>
            public const string FakeGameId = "tutorial-fake-show";

            public static Player FakeGameOpponent
            {
                get
                {
                    // Starts from a fresh Player3 (Mary, user id 2, a bot), so the social opponent
                    // stays in step with the standard-round one.
                    var player = StandardRoundTutorial.Players.Player3;
                    // The image call runs again on every read of this property; nothing is cached
                    // here.
                    player.CachedProfilePicture = ImageService.GetFakeProfilePngPic(FakeAvatarType.SocialTutorialPlayer);

                    return player;
                }
            }
        }
        public static class HintsTrialTutorial
        {
            public const int HintsQuantity = 1;
        }

        public static class Prefabs
        {
            /// <summary>
            /// Path pattern for the names below, filled with string.Format: Welcome gives
            /// "Tutorial/Tut_Welcome", SpinWheel gives "Tutorial/TutorialPromptViewSpin".
            /// </summary>
            public const string PrefabsPathFormat = "Tutorial/{0}";

            /// <summary>
            /// Most values use the Tut_ prefix, but SpinWheel, SuggestedFriends and FeatureIntro do
            /// not, so a value cannot be derived from its constant name by adding a prefix.
            /// </summary>
            public const string Welcome = "Tut_Welcome";
            public const string SpinWheel = "TutorialPromptViewSpin";
            public const string FirstPass = "Tut_FirstPass";
            public const string FirstOpenPlayerProfile = "Tut_FirstOpenPlayerProfile";
            public const string FirstSummary = "Tut_FirstSummary";
            public const string ForceIntoLocation = "Tut_ForceIntoLocation";
            public const string TossUpIntro = "Tut_TossUpIntro";
            public const string StandardIntro = "Tut_StandardIntro";
            public const string FirstPrizeSlice = "Tut_FirstPrizeSlice";
            public const string EquipVanityFrame = "Tut_EquipVanityFrame";
            public const string ThirdShow = "Tut_ThirdShow";
            public const string SelectSocialDestinations = "Tut_SelectSocialDestinations";
            public const string ShowSocialMatchMaking = "Tut_ShowSocialMatchMaking";
            public const string ContinueSocialGame = "Tut_ContinueSocialGame";
            public const string ShowTurnBonusAnimation = "Tut_ShowTurnBonusAnimation";
            public const string ForceIntoNewSocialChallenge = "Tut_ForceIntoNewSocialChallenge";
            public const string SuggestedFriends = "TutorialPromptViewSuggestedFriends";
            public const string FirstWinnersWheel = "Tut_FirstWinnersWheel";
            public const string PlayEarnedBonusRound = "Tut_PlayEarnedBonusRound";
            public const string PlayUnearnedBonusRound = "Tut_PlayUnearnedBonusRound";
            public const string FirstBonusLetterRevealed = "Tut_FirstBonusLetterRevealed";
            public const string FirstBonusSolveStart = "Tut_FirstBonusSolveStart";
            public const string SouvenirGained = "Tut_SouvenirGained";
            public const string UseTrialHint = "Tut_UseTrialHint";
            public const string SelectTrialHintTile = "Tut_SelectTrialHintTile";
            public const string PlayFreeTournamentNow = "Tut_PlayFreeTournamentNow";
            public const string PlayFreeTournamentLater = "Tut_PlayFreeTournamentLater";
            public const string PlayTournamentBonusRound = "Tut_PlayTournamentBonusRound";
            /// <summary>
            /// The value drops the "Show" of the constant name, so searching for the prefab by the
            /// constant's name will not find it.
            /// </summary>
            public const string ShowTournamentRewards = "Tut_TournamentRewards";
            public const string ShowTournamentDetail_1 = "Tut_ShowTournamentDetail_1";
            public const string ShowTournamentDetail_2 = "Tut_ShowTournamentDetail_2";
            public const string ShowDailyAchievementTab = "Tut_ShowDailyAchievementTab";
            public const string OpenLifetimeAchievementTab = "Tut_OpenLifetimeAchievementTab";
            public const string ShowLifetimeAchievementTab = "Tut_ShowLifetimeAchievementTab";
            public const string FeatureIntro = "FeatureIntroTutorialPromptView";
            public const string OpenSocialChallenge = "Tut_OpenSocialChallenge";
            public const string OpenEventLobby = "Tut_OpenEventLobby";
            public const string OpenFastPlay = "Tut_OpenFastPlay";
            public const string OpenWorldTourLeaderboard = "Tut_OpenWorldTourLeaderboard";
            public const string MyLeagueInWorldTourLeaderboard = "Tut_MyLeagueInWorldTourLeaderboard";
            public const string MyRankInWorldTourLeaderboard = "Tut_MyRankInWorldTourLeaderboard";
            public const string ReturnFromWorldTourLeaderboard = "Tut_ReturnFromWorldTourLeaderboard";
            public const string IntroduceDailyTournaments = "Tut_IntroduceDailyTournaments";
            public const string IntroducePremiumTournaments = "Tut_IntroducePremiumTournaments";
            public const string FirstPremiumTournament = "Tut_FirstPremiumTournament";
            public const string FirstSouvenirBox = "Tut_FirstSouvenirBox";
            public const string ReturnFromCollectiblesScreen = "Tut_ReturnFromCollectiblesScreen";
            public const string OpenedCraftingMenu = "Tut_OpenedCraftingMenu";
            public const string FirstCraftingItem = "Tut_FirstCraftingItem";
            public const string GiftSentAfterClaim = "Tut_GiftSentAfterClaim";
            public const string EditPlayerName = "Tut_EditPlayerName";
            public const string PostEditPlayerName = "Tut_PostEditPlayerName";
            public const string PlayerIdleArrow = "Tut_PlayerIdleArrow";
        }

        public static class VanityFrame
        {
            public const string TutorialVanityFrameName = "Wheel Studio";
        }

        public static class Prompts
        {
            public const string FormattedForceIntoLocation = "Use a ticket to start a show.";
        }

        /// <summary>
        /// Strings use \n for line breaks, so each newline in a value starts a separate line of the
        /// shown text.
        /// </summary>
        public static class Text
        {
            public const string SpunBonusWheel = "It's a rare envelope!\nGreat rewards await!";
            public const string GivenBonusPrizeForFailing = "You lost!\nBut you can keep the\nprize this time!";

            public const string AllowVowels = "Pass, Buy a Vowel, or Solve";

            public const string ForcePass = "";

            public const string JustSpin = "It's your turn to spin";
            public const string AddOpponents = "Meet the other contestants!";

            public const string NetworkActivity = "Saving Your Game";

            public const string ShowSummaryButton = "CONTINUE";

            /// <summary>
            /// The + joins constant strings at compile time, so the result is still a const: the
            /// heading, a blank line, then the call to action.
            /// </summary>
            public const string ShowFooterTournamentIntro = "You've unlocked Tournaments!" + "\n\n" +
                                                            "Tap here to check them out!";

            public const string HintInPreShow = "Hints will be available in your next show."
                                                  + "\nThey let you reveal a letter on the board";
            public const string BonusRoundResultWinText = "Winning the Bonus Round awards a Gift Box full of souvenirs and other exciting prizes!";
            /// <summary>
            /// Repeats BonusRoundResultWinText word for word, then adds a blank line and a second
            /// sentence; editing one does not update the other.
            /// </summary>
            public const string BonusRoundResultFailText = "Winning the Bonus Round awards a Gift Box full of souvenirs and other exciting prizes!" + "\n\n" + "We'll give you this first Gift Box for free!";
            public const string ConnectToFacebookToUpdatePictureAndName = "I don't know what to call you! \n\nConnect to Facebook to update your picture and name!";
            public const string ConnectToFacebookToUpdatePicture = "I don't know what to call you! \n\nConnect to Facebook to update your picture!";
            /// <summary>
            /// Composite format string with one placeholder {0}, filled with string.Format; any
            /// literal brace added here must be doubled, or formatting throws FormatException. It
            /// mixes \r and \n control characters around the placeholder.
            /// </summary>
            public const string ConnectToFacebookAfterEditPlayerNameTutorial = "Hi\r {0}\r! \nDo you want to connect to Facebook to import your profile picture?";
        }
    }
}
