/*
 * A view that always answers the hardware back button with Absorb, so back presses go no further
 * while it is up.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Transitions
{
    public class InputBlockerView : View
    {
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Absorb; }
        }
    }
}
