namespace MeldeVex.Client.Assets.Scripts.Enums.Round
{
    /// <summary>
    /// Keep in mind that this represents whether the resulting score is good or bad, NOT whether the show player is happy or sad.
    /// </summary>
    public enum RoundFinishResult
    {
        /// <summary>
        /// None means the round has no result yet.
        /// </summary>
        None,
        GiveUp,
        CorrectSolve,
        FailedSolve,
        TimeExpired
    }
}
