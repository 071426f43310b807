namespace MeldeVex.Client.Assets.Scripts.Enums.Alerts
{
    public enum AlertButtonType
    {
        /// <summary>
        /// Kind of button shown on an alert.
        /// </summary>
        Dismiss,
        Accept,
        Cancel,
        Custom,
        // This type is used for list of buttons
        List
    }

}
