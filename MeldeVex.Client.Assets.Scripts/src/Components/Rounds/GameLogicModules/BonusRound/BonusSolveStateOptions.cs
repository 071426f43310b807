/*
 * Holds three read-only flags, all false by default, that callers pass when requesting the solve
 * module: restart the timer, play the intro animation and auto-solve.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.BonusRound
{
	public class BonusSolveStateOptions
	{
		public BonusSolveStateOptions(bool restartTimer = false, bool playIntroAnimation = false, bool autoSolve = false)
		{
			this.RestartTimer = restartTimer;
			this.PlayIntroAnimation = playIntroAnimation;
			this.AutoSolve = autoSolve;
		}

		public bool RestartTimer { get; private set; }
		public bool PlayIntroAnimation { get; private set; }
		public bool AutoSolve { get; private set; }
    }
}
