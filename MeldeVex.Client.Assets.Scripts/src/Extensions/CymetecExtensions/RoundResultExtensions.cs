/*
 * Maps a round result or puzzle type to its results-screen title, and builds the "up next" banner
 * text from that title.
 */
using MeldeVex.Client.Assets.Scripts.Components.Results;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class RoundResultExtensions
    {
        public static string GetRoundTitle(this RoundResult roundResult)
        {
            return roundResult.GetPuzzleType().GetRoundTitle();
        }

        public static string GetRoundTitle(this PuzzleType puzzleType)
        {
            // Only StandardRound has a title. Any other type hits WoFDebug.ThrowException, and if
            // that returns, the fallback string is used.
            switch (puzzleType)
            {
                case PuzzleType.StandardRound:
                    return "PUZZLE RESULT";
            }
            WoFDebug.ThrowException("oops! unknown puzzle type");
            return "oops! unknown puzzle type";
        }

        public static string GetUpNextString(this PuzzleType puzzleType)
        {
            // For example, StandardRound gives "PUZZLE RESULT NEXT".
            return string.Format("{0} NEXT", puzzleType.GetRoundTitle());
        }
    }
}
