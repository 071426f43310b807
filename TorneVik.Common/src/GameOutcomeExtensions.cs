/*
 * Groups GameOutcome values into wins (Won, OpponentResigned) and losses (Lost, Resigned); any
 * other outcome is neither.
 */
namespace TorneVik.Common
{
    public static class GameOutcomeExtensions
    {
        public static bool IsWin(this GameOutcome value)
        {
            return value == GameOutcome.Won || value == GameOutcome.OpponentResigned;
        }

        public static bool IsLoss(this GameOutcome value)
        {
            return value == GameOutcome.Lost || value == GameOutcome.Resigned;
        }
    }
}
