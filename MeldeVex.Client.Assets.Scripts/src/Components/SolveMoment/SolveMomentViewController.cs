/*
 * Lets callers choose top or bottom placement for the solve moment before the view exists; the
 * position is applied once loading completes.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SolveMoment
{
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SolveMomentViewController : ViewController
    {
        public void Init(bool showAnimationAtBottom)
        {
            ExecuteWhenLoaded(() =>
            {
                SolveMomentView view = GetView<SolveMomentView>();
                view.SetAnimationPosition(showAnimationAtBottom);
            });
        }
    }
}
