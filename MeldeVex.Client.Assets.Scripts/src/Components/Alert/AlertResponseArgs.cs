/*
 * Event arguments that carry the IAlertResponse which AlertView raises through AlertResponded.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Services.Alert;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert {
    public class AlertResponseArgs : EventArgs {
        public AlertResponseArgs(IAlertResponse response) {
            Response = response;
        }

        public IAlertResponse Response { get; private set; }
    }
}
