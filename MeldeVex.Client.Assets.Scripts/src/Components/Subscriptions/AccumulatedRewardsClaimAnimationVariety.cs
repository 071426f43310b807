namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    /// <summary>
    /// Subscription daily claim animation variety
    /// </summary>
    public enum AccumulatedRewardsClaimAnimationVariety
    {
        /// <summary>
        /// Picks which mirrored version of the claim animation plays.
        /// </summary>
        Left,
        Right
    }
}
