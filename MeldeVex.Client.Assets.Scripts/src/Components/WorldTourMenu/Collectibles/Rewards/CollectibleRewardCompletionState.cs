namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    /// <summary>
    /// Reward completion state.
    /// </summary>    
    public enum CollectibleRewardCompletionState
    {
        /// <summary>
        /// Where a reward sits in the sequence: already earned, in progress, or still ahead.
        /// </summary>
        Completed,
        Current,
        Future
    }
}
