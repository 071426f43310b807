namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules
{
    /// <summary>
    /// Used to configure what to do with ActionPromptLabel
    /// </summary>
    public enum ActionPromptConfigType
    {
        /// <summary>
        /// Ignore leaves the label as it is, Set writes the module's text, and Hide clears it.
        /// </summary>
        Ignore,
        Set,
        Hide
    }

    /// <summary>
    /// Used to configure what to do with timer
    /// </summary>
    public enum ActionTimerRequestType
    {
        /// <summary>
        /// Ignore keeps the running timer, Restart starts it again, and Stop halts it.
        /// </summary>
        Ignore,
        Restart,
        Stop
    }

    /// <summary>
    /// Used by ActionManager.ModuleTransition to update ActionPromptLabel
    /// </summary>
    public interface IActionPromptImplementer
    {
        ActionPromptConfig ActionPromptConfig { get; }
    }

    /// <summary>
    /// Used by ActionManager.ModuleTransition to update Timer
    /// </summary>
    public interface IActionTimerImplementer
    {
        /// <summary>
        /// Once ExpireActionTimer has run, IsTimerExpired should report true so the timeout is not
        /// handled twice.
        /// </summary>
        bool IsTimerExpired { get; }
        ActionTimerConfigRequest ActionTimerConfigRequest { get; }
        void ExpireActionTimer();
    }
}
