using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.CategoryBoost
{
    /// <summary>
    /// The category boost button: changes the current round's puzzle for diamonds. It only asks;
    /// the round manager checks the price, spends it and changes the category.
    /// </summary>
    public class CategoryBoostViewController : ViewController
    {
        public event EventHandler<ChangeCategoryButtonPressedEventArgs> ChangeCategoryButtonPressed;

        /// <summary>
        /// The show sets the price, in diamonds, and may change it after each category change.
        /// </summary>
        private Cost CurrentCost
        {
            get
            {
                var cost = ShowService.Instance.CurrentShow.Show.CategoryBoostCost;
                return new Cost(CommodityKeys.Diamonds, cost.GetValueOrDefault());
            }
        }

        protected override void ViewDidLoad()
        {
            GetView<CategoryBoostView>().ChangeCategoryPressed += ChangeCategoryPressedHandler;
        }

        protected override void ViewWillBecomeVisible()
        {
            GetView<CategoryBoostView>().SetCost(CurrentCost.Quantity);
        }

        private void ChangeCategoryPressedHandler(object sender, EventArgs args)
        {
            ChangeCategoryButtonPressed.InvokeIfNotNull(this, new ChangeCategoryButtonPressedEventArgs(CurrentCost));
        }
    }
}
