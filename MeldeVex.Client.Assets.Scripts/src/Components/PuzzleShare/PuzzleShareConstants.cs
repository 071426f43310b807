/*
 * Holds the constants for the puzzle maker and shared puzzles. It covers the creation stages and
 * category kinds, menu and screen labels, size and length limits, alpha and layout values,
 * temporary layer and camera names, and format strings for titles and sharing texts. It also
 * declares the find-puzzle keyboard states and the two render types. Strings holding {0} or {1}
 * are string.Format patterns and need that many arguments, or formatting throws a FormatException.
 */
using MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.Playlist;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.PuzzleShare;
using Cymetec;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    /// <summary>
    /// Four creation stages in declaration order; the Header* labels below give one title per
    /// stage.
    /// </summary>
    public enum PuzzleShareCreationStages
    {
        PlayerPuzzles,
        SelectCategory,
        MakePuzzleWord,
        Share
    }

    /// <summary>
    /// Three category kinds: Standard, Popular and Special.
    /// </summary>
    public enum CategoryType
    {
        Standard,
        Popular,
        Special
    }

    public static class PuzzleShareConstants
    {
        public static class MenuUI
        {
            public const string MyPuzzlesHeaderLabel = "My Puzzles";
            public const string PendingPuzzlesHeaderLabel = "Pending Puzzles";
            public const string PendingPuzzlesHeaderButtonLabel = "ENTER CODE";
            public const string PendingPuzzlesFindHeaderLabel = "FIND A PUZZLE";
            public const string PendingPuzzlesFindDescribeLabel = "Enter a Puzzle Code to play a custom game";
        }
        
        public static class PuzzleShareUI
        {
            /// <summary>
            /// Creator display names are capped at 8 characters.
            /// </summary>
            public const int CreatorDisplayNameMaximumCharacterAmount = 8;

            /// <summary>
            /// A selected category is drawn at half the alpha of an unselected one.
            /// </summary>
            public const float DefaultCategoryAlpha = 1f;
            public const float SelectedCategoryAlpha = 0.5f;

            /// <summary>
            /// A disabled keyboard is drawn at 0.2 alpha, an enabled one at full alpha.
            /// </summary>
            public const float DisabledKeyboardAlpha = 0.2f;
            public const float EnabledKeyboardAlpha = 1f;

            /// <summary>
            /// At most 20 entries are listed in a puzzle share list.
            /// </summary>
            public const int MaximumPuzzleShareListEntries = 20;

            /// <summary>
            /// The progress bar has three steps.
            /// </summary>
            public const int PuzzleShareProgressBarStepsCount = 3;

            /// <summary>
            /// Vertical offsets, rotation and scale used to lay out the make-puzzle board and
            /// show-set platform.
            /// </summary>
            public const float MakePuzzleBoardScreenVerticalAdjustment = 12.6f;
            public const float MakePuzzleShowSetScreenVerticalAdjustment = 7f;
            public const float MakePuzzleShowSetPlatformVerticalAdjustment = -0.8f;
            public const float MakePuzzleShowSetPlatformRotationX = -12.4f;
            public const float MakePuzzleShowSetPlatformScaleY = 2.5f;

            /// <summary>
            /// How long the keyboard stays disabled with the constants prefixed Pat, as a float of
            /// 2.
            /// </summary>
            public const float PatKeyboardDisableDuration = 2f;

            /// <summary>
            /// A made puzzle may hold at most 55 characters and must hold at least
            /// MakePuzzleMinuminCharacterAmount, which is 4.
            /// </summary>
            public const int PuzzleShareMakePuzzleMaximumCharacterAmount = 55;

            public const int MakePuzzleMinuminCharacterAmount = 4;

            /// <summary>
            /// A puzzle code entered in find mode must be 4 to 10 characters long.
            /// </summary>
            public const int FindPuzzleMinuminCharacterAmount = 4;
            public const int FindPuzzleMaximumCharacterAmount = 10;

            public const string HeaderPlayerPuzzles = "PUZZLE MAKER";

            public const string HeaderSelectCategory = "PICK A CATEGORY";

            public const string HeaderEnterPuzzle = "ENTER PUZZLE";

            public const string HeaderSharePuzzle = "SEND TO FRIENDS";

            /// <summary>
            /// Starts with a newline so it can be appended under another phrase.
            /// </summary>
            public const string PatPlayFakePuzzlePhrase = "\nYou can start with mine!";
            public const string PatEmptyPlaylistPhrase = "Create your own puzzle and send it to a friend or play puzzles they've created here.";

            public const string PatInvalidPuzzle = "That's not appropriate, please try again";
            public const string PatInvalidPuzzleHeader = "SORRY";

            public const string CreatePuzzleActivityMessage = "Saving Your Puzzle";
            public const string Camera3DGameObjectName = "Camera3D";
            public const string CameraUIGameObjectName = "CameraUI";

            /// <summary>
            /// Names given to generated temporary layers for thumbnails and for the make-puzzle
            /// scene.
            /// </summary>
            public const string ThumbLayerTemporaryNGUIName = "NGUI_Temporary_Generated";
            public const string ThumbLayerTemporary3DName = "3D_Temporary_Generated";

            public const string MakePuzzleLayerTemporary3DName = "3D_Temporary_Generated_MakePuzzle";
    
            /// <summary>
            /// The main 3D camera uses a field of view of 60 and thumbnails use a narrower 37, each
            /// with its own scene and board padding.
            /// </summary>
            public const float Camera3DFieldOfView = 60f;
            public const float ThumbTemporaryScenePadding = 3.4f;
            public const float ThumbTemporaryBoardPadding = 6.2f;
            public const float ThumbCameraFieldOfView = 37f;

            public const string ThumbTitleSolvePuzzle = "Can you solve this puzzle\nI made for you?";
            /// <summary>
            /// {0} takes the creator's name in this line and the next.
            /// </summary>
            public const string ThumbTitleBeatPuzzle = "I solved {0}'s puzzle, see if you can too";
            public const string ThumbTitleFailPuzzle = "I couldn't solve {0}'s puzzle. Can you?";

            public const string FindPuzzlePatEnterPhrase = "ENTER YOUR UNIQUE PUZZLE CODE.";
            public const string FindPuzzlePatFindPhrase = "LET'S SEE IF WE CAN FIND THAT PUZZLE.";
            public const string FindPuzzlePatCantFindPhrase = "HMMM... CAN'T FIND IT. TRY AGAIN!";
            public const string FindPuzzlePatFoundPhrase = "FOUND IT!";

            /// <summary>
            /// {0} takes the puzzle creator's name.
            /// </summary>
            public const string FindPuzzleBoardPlayPuzzle = "Play {0}'s puzzle?";

            public const string ScrollViewLoadingPuzzles = "Loading puzzles";

            public const string PatName = "Pat";

            public const string PuzzleSharePatSuccessPhrase = "Puzzle sent!";

            /// <summary>
            /// Limit messages for puzzle length and word length while making a puzzle.
            /// </summary>
            public const string PuzzleShareMakePuzzleMaximumPuzzleLength    = "You have reached the maximum puzzle length";
            public const string PuzzleShareMakePuzzleMaximumWordLength      = "You have reached the maximum word length";
            public const string PuzzleShareMakePuzzleRevealed               = "RSTLNE will be revealed";
        }

        public static class Sharing
        {
            public const string FacebookFeedLinkName = "MeldeVex";
            /// <summary>
            /// {0} takes the puzzle code.
            /// </summary>
            public const string FacebookFeedLinkDescription = "Solve the puzzle I made on MeldeVex Free Play!\nPUZZLE CODE: {0}";
            /// <summary>
            /// {0} takes a name and {1} a number of seconds; both arguments are needed.
            /// </summary>
            public const string FacebookFeedBeatPuzzle = "I solved {0}'s puzzle in {1} seconds! See if you can do better.";
            public const string FacebookConnectionError = "Could not connect to Facebook server";
            public const string FacebookAppRequestMessage = "Solve the puzzle I made on MeldeVex Free Play!";
            public const string MessageSubject = "PUZZLE MAKER";
            public const string PublishPuzzleActivityMessage = "Publishing Your Puzzle";
            public const string SendRequestActivityMessage = "Preparing a Message";
            public const string WoFLink = "http://share.example/WheelFreePlay";
            /// <summary>
            /// File name for the saved share image.
            /// </summary>
            public const string ImageFileName = "puzzlesharepic.png";
        }

        public static class ShowSummaryUI
        {
            /// <summary>
            /// {0} takes the puzzle creator's name in the win and lose phrases.
            /// </summary>
            public const string WinPatPhrase = "You solved {0}'s Puzzle!";
            public const string LosePatPhrase = "Nice try, but you didn't solve {0}'s Puzzle.";
            public const string SharePatPhrase = "Share your Result with your Friends!";

            /// <summary>
            /// {0} takes what is to be played.
            /// </summary>
            public const string PlayButton = "PLAY {0}";
            public const string RoundOrGameType = "SUMMARY";
            public const string Name = "PARTY PUZZLES";
        }
    }

    /// <summary>
    /// The find-puzzle keyboard is either taking input or looking up a puzzle.
    /// </summary>
    public enum PuzzleShareFindPuzzleKeyboardState
    {
        KEYBOARD,
        LOOKINGFORPUZZLE
    }

    /// <summary>
    /// Complex renders the full scene; OnlyBoard renders just the board.
    /// </summary>
    public enum RenderType
    {
        Complex,
        OnlyBoard
    }
}
