/*
 * Inspector-editable test settings only: an error count and an activity indicator message, with no
 * behavior of their own.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert {
    public class AlertViewTester : MonoBehaviour {
        public int NumErrorsToTest = 1;
        public string ActivityIndicatorMessage = "Testing Activity Indicator";
    }
}
