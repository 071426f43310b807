namespace MeldeVex.Client.Assets.Scripts.Enums.Alerts
{
    public enum AlertType
    {
        /// <summary>
        /// NotSpecified is the default value.
        /// </summary>
        NotSpecified,
        Acknowledgment,
        Decision,
        // This type is used for list of buttons
        ButtonList
    }

}
