namespace MeldeVex.Client.Assets.Scripts.Services.Ads
{
    /// <summary>
    /// Decides how often an incentive-ad tracker's count goes back to zero.
    /// </summary>
    public enum IncentAdsTrackerType
    {
        Unkown, 
        Daily,  // reseted daily
        Weekly, // reseted weekly
        Monthly, // reseted monthly
    }
}
