/*
 * Holds the result of an alert: which button type was pressed and a settable list of input-field
 * strings.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;

namespace MeldeVex.Client.Assets.Scripts.Services.Alert {
  public interface IAlertResponse {
    AlertButtonType ButtonTypePressed { get; set; }
    List<string> InputFields { get; set; }
  }
}
