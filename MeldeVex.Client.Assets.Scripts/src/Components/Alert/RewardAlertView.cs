/*
 * Shows one of four reward panels, chosen by the model's RewardAlertViewType: Facebook connect,
 * level up, location complete or objective complete. It also fills the objective header and body
 * texts. The panel is picked and the labels are filled before the base class applies the rest of
 * the model.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Common.Models;
using TorneVik.Common;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert
{
    public class RewardAlertView : AlertView
    {
        // Switch statement shows where we enable each type of instance.

        #region Panels in each view
        [SerializeField]
        private GameObject _levelUp = null;

        [SerializeField]
        private GameObject _locationComplete = null;

        [SerializeField]
        private GameObject _facebookConnect = null;

        [SerializeField]
        private GameObject _objectiveComplete = null;
        #endregion

        #region Labels in each view

        /// <summary>
        /// Public so it can be wired in the inspector; it is written on every SetAlertModel,
        /// whichever panel is active.
        /// </summary>
        public UILabel ObjectiveCompleteHeaderLabel = null;
        
        public UILabel ObjectiveCompleteLabel = null;
        #endregion

        #region Logic
        
        // Multi-use property
        private RewardAlertViewType _rewardAlertViewType;
        /// <summary>
        /// Assigning a new value switches on the matching panel. Assigning the current value again
        /// does nothing, and that includes the field's default before any assignment. Panels are
        /// only switched on here and none is switched off. A value outside the four cases activates
        /// nothing.
        /// </summary>
        private RewardAlertViewType RewardAlertViewType
        {
            get { return _rewardAlertViewType; }
            set
            {
                if (value != _rewardAlertViewType)
                {
                    _rewardAlertViewType = value;
                    switch (value)
                    {
                        case RewardAlertViewType.Facebook:
                            _facebookConnect.SetActive(true);
                            break;
                        case RewardAlertViewType.LevelUp:
                            _levelUp.SetActive(true);
                            break;
                        case RewardAlertViewType.Collectible:
                            _locationComplete.SetActive(true);
                            break;
                        case RewardAlertViewType.ObjectiveComplete:
                            _objectiveComplete.SetActive(true);
                            break;
                    }
                }
            }
        }
        #endregion

        # region Resolve

        public override void SetAlertModel(AlertModel model)
        {
            // The objective labels are filled even when the objective panel isn't the one shown.
            RewardAlertViewType = model.RewardAlertViewType;
            ObjectiveCompleteHeaderLabel.text = model.ObjectiveCompleteHeaderText;
            ObjectiveCompleteLabel.SetTextOrDeactivate(model.ObjectiveCompleteText);
            base.SetAlertModel(model);
        }
        # endregion
    }
}
