namespace MeldeVex.Client.Assets.Scripts.Controls
{
    /// <summary>
    /// The fill types of the meter
    /// </summary>
    public enum MeterFillType
    {
        /// <summary>
        /// LeftOfActive fills every segment up to the active one; ActiveOnly fills just the active
        /// segment.
        /// </summary>
        LeftOfActive,
        ActiveOnly
    }
}
