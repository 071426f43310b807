/*
 * Controller with no behaviour of its own; it relies entirely on the base ViewController.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Transitions.Bonus
{
    public class BonusSolveMomentViewController : ViewController
    {
    }
}
