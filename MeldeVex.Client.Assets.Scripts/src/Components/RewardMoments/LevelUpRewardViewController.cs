/*
 * Sets up the level-up reward screen: the base list controller gets every level's prizes with no
 * auto-continue, no hidden background and no claim step, then the view is re-initialized with the
 * old and new levels so it starts from the first level-up and counts up.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Common;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Constants;

using Cymetec = MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    /// <summary>
    /// A custom class for the LevelUp Reward.
    /// </summary>
    public class LevelUpRewardViewController : ListRewardItemsViewController
    {
        #region Public Methods
        
        public void Init(
            int oldLevel, int newLevel, LevelUpPrizes prizes, Action onComplete)
        {
            Init(prizes.All, onComplete, false, false, null);
            
            LevelUpRewardView view = this.GetView<LevelUpRewardView>();
            // Skipped when no view is available.
            if (view != null) {
                view.Init(oldLevel, newLevel, prizes, UISettings.BaseDepths.RewardMomentDepths.BackgroundPanelDepth);
            }
        }
        
        #endregion
    }
}
