/*
 * Controller for the solve-failed moment, relying entirely on base ViewController behaviour.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SolveFailedMoment
{
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SolveFailedMomentViewController : ViewController
    {
    }
}
