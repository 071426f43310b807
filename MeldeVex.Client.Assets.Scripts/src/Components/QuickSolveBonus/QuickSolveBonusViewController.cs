/*
 * Forwards money updates to QuickSolveBonusView. It animates the change only while the view is
 * visible, tracked through a flag set by the visibility callbacks. Otherwise it sets the amount
 * directly.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.QuickSolveBonus
{
    public class QuickSolveBonusViewController : ViewController
    {
        #region Properties

        /// <summary>
        /// False until ViewDidBecomeVisible and again after ViewWillBecomeInvisible, so updates
        /// before and after visibility skip the animation.
        /// </summary>
        private bool IsAbleToPlayRevealAnimation { get; set; }

        #endregion

        #region Methods

        public void SetAndAnimateMoneyValue(int newAmount)
        {
            var view = GetView<QuickSolveBonusView>();

            if (IsAbleToPlayRevealAnimation)
            {
                view.SetAndAnimateMoneyValue(newAmount);
            }
            else
            {
                view.SetMoneyValue(newAmount);
            }
        }
        #endregion



        /// ----- OVERRIDES




        protected override void ViewDidBecomeVisible()
        {
            IsAbleToPlayRevealAnimation = true;
        }
        protected override void ViewWillBecomeInvisible()
        {
            IsAbleToPlayRevealAnimation = false;
        }
    }

}
