/*
 * Shows a finished prize plan's icon and recipe title on a reward-moment panel, and hands its
 * animatic collection to the view system as the skippable intro and outro. Init sets the panel
 * depth and then passes the plan through a write-only property that fills the icon cell and the
 * description label at once. CraftingRewardMomentViewController calls Init from its ViewDidLoad.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Crafting;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingRewardMomentView : View
    {
        [SerializeField]
        private AnimaticCollection _animaticCollection;

        [SerializeField]
        private CraftingPrizePlanIconCell _iconCell;

        [SerializeField]
        private UILabel _description;

        /// <summary>
        /// Ignore means the hardware back key does not act on this view.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse => HardwareBackButtonSupport.Ignore;

        public override ISkippableIntroOutro IntroOutroAnimation => _animaticCollection;

        /// <summary>
        /// Write-only: setting it updates both widgets right away and keeps no copy. A null plan or
        /// a null Recipe throws when the title is read.
        /// </summary>
        private PrizePlanDto PrizePlan 
        {
            set
            {
                _iconCell.SetIcon(value);

                _description.SafeSetText(value.Recipe.Title);
            }
        }

        internal void Init(PrizePlanDto prizePlan)
        {
            BasePanelDepth = UISettings.BaseDepths.CraftingDepths.CraftingRewardMomentBasePanelDepth;

            PrizePlan = prizePlan;
        }
    }
}
