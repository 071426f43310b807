/*
 * Reward-moment view for a league tier promotion: assigning Medal passes the medal to the medal
 * cell and uses the medal's name as the reward name.
 */
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;

using MeldeVex.Common.Models.Tournaments.Leagues;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class LeagueTierUpRewardMomentView : RewardMomentViewBase
    {
        #region Inspector Properties

        [UnityEngine.SerializeField] private TournamentLeagueMedalCell _medalCell;
        
        #endregion
        #region Internal Methods
        
        internal TournamentLeagueMedal Medal 
        { 
            set 
            {
                _medalCell.Medal = value;
                RewardName = value.Name;
            }
        }
        
        #endregion
    }
}
