/*
 * Keeps the prize plan given to Init and passes it to its CraftingRewardMomentView in ViewDidLoad,
 * with the player header hidden and the content typed as a claim control. Init has to be called
 * before the view loads, because ViewDidLoad reads the stored plan.
 */
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Crafting;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingRewardMomentViewController : ViewController
    {
        public override NavigationContentType NavigationContentType => NavigationContentType.ClaimControl;

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(Components.PlayerHeader.HeaderConfig.Hidden());
        }

        private PrizePlanDto PrizePlan { get; set; }

        protected override void ViewDidLoad()
        {
            CraftingRewardMomentView view = GetView<CraftingRewardMomentView>();
            view.Init(PrizePlan);
        }

        public void Init(PrizePlanDto prizePlan)
        {
            PrizePlan = prizePlan;
        }
    }
}
