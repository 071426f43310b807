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
        //UWUI-425 This type is used for list of buttons
        ButtonList
    }

}
