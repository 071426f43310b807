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
        Special // UWUI-196 Client - Implement the changes needed to Unity alert view framework in order for StateAlerts to display appropiately within the alert framework.
    }
}
