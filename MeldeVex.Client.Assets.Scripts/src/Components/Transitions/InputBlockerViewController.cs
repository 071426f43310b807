/*
 * Adds a view controller panel, with the fixed values 7003 and true, as soon as its view has
 * loaded.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Transitions
{
    public class InputBlockerViewController : ViewController
    {
        protected override void ViewDidLoad()
        {
            this.AddViewControllerPanel(7003, true);
        }
    }
}
