/*
 * Holds what the player did with an alert: the button pressed, which defaults to Dismiss, and the
 * text of any input fields, which starts empty.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;

namespace MeldeVex.Client.Assets.Scripts.Services.Alert
{
    public class AlertResponse : IAlertResponse
    {
        public AlertResponse()
        {
            ButtonTypePressed = AlertButtonType.Dismiss;
            InputFields = new List<string>();
        }

        public AlertButtonType ButtonTypePressed { get; set; }
        public List<string> InputFields { get; set; }
    }
}
