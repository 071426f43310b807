namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// Toggle between being able to access using int or structure.
    /// </summary>
    public enum IncentAdsConfigType
    {
        /// <summary>
        /// The explicit values let the config be read by int index as well as by name.
        /// </summary>
        Enable = 0,
        Cap = 1,
        Count = 2
    }
}
