/*
 * Sets up the tier-up reward moment: ViewDidLoad sets its panel depth and fixed title and button
 * text, and assigning Tier forwards the tier's medal to the view.
 */
using MeldeVex.Common.Models.Tournaments.Leagues;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class LeagueTierUpRewardMomentViewController : RewardMomentViewControllerBase
    {
        #region Public Properties

        public TournamentLeagueTier Tier 
        {
            set
            {
                // Only the tier's medal is used; the view derives the reward name from it.
                this.GetView<LeagueTierUpRewardMomentView>().Medal = value.Medal;
            }
        }

        #endregion
        #region Protected Methods

        protected override void ViewDidLoad()
        {
            BasePanelDepth = UISettings.BaseDepths.RewardMomentDepths.TierUpRewardMomentPanelDepth;

            var view = this.GetView<LeagueTierUpRewardMomentView>();
            view.Title = "League Tier Up!";
            view.DismissButtonText = "Awesome!";
        }

        #endregion
    }
}
