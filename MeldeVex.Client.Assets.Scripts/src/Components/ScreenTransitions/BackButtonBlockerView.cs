using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions
{
    /// <summary>
    /// Full-screen blocker shown during loading or gameplay transitions.
    /// </summary>
    public class BackButtonBlockerView : View
    {
        /* This view finds its only use in catching unhandled hardware-back-button
         * signals. Since there is no call to action (button) on this view and it
         * represent gameplay/loading process, we simply want to absorb the input
         * and do nothing.
         */
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            // Always absorbs, so a back press never reaches views beneath it.
            get { return HardwareBackButtonSupport.Absorb; }
        }
    }
}
