namespace MeldeVex.Client.Assets.Scripts.Enums.Alerts
{
    public enum AlertTheme
    {
        /// <summary>
        /// Visual theme of an alert.
        /// </summary>
        Neutral,
        Positive,
        Negative,
        Special // Lets StateAlerts display appropriately within the alert framework.
    }
}
