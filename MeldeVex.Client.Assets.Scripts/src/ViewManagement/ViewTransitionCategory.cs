namespace MeldeVex.Client.Assets.Scripts.ViewManagement {
  /// <summary>
  /// Chooses which transition to play when leaving a view.
  /// </summary>
  public enum ViewTransitionCategory {
    Default = 0,

    // Category where player got all puzzles wrong
    GaveUpRound,

    // When World Tour wants to show the end of season results, but the player didn't get to play the bonus round
    FinishedWTShowWithoutBonus,
    /// <summary>
    /// Raised when the puzzle category changed.
    /// </summary>
    CategoryChanged,
  }
}
