/*
 * Events logged during a standard round: spins, consonant guesses, vowel buys, bankrupts, lost
 * turns, failed solves, timeouts, prize wedges and hints.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums.Round
{
    /// <summary>
    /// Used by SimulationManager in event logging
    /// </summary>
    public enum StandardRoundEvent
    {
        WheelSpin,
        GuessConsonant,
        GuessConsonantCorrect,
        BuyVowel,
        BuyCorrectVowel,
        Bankrupt,
        TurnLoss,
        IncorrectSolve,
        TurnTimedOut,
        StandardRoundPrizeWedgeLanded,
        StandardRoundPrizeWedgeEarned,
        UsedHint
    }
}
