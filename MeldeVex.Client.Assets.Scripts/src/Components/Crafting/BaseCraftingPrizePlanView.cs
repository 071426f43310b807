/*
 * A base view that shows a prize plan's title, description and one icon. Each Init overload sets
 * both labels through the private Init, then passes its item to the matching SetIcon overload on
 * the icon cell. A buff, a wheel commodity and a whole prize plan each have their own path. The
 * hardware back button is ignored.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Crafting;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class BaseCraftingPrizePlanView : View
    {
        #region Unity Inspector Variables
        [UnityEngine.SerializeField] private UILabel _titleLabel;
        [UnityEngine.SerializeField] private UILabel _descriptionLabel;
        [UnityEngine.SerializeField] private CraftingPrizePlanIconCell _iconCell;
        #endregion

        #region View Properties
        /// <summary>
        /// Ignore means this view takes no action on the hardware back button.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }
        #endregion


        #region Properties
        protected string Title
        {
            set { _titleLabel.SafeSetText(value); }
        }

        protected string Description
        {
            set { _descriptionLabel.SafeSetText(value); }
        }

        /// <summary>
        /// Write-only. Each of these three properties forwards its value to the SetIcon overload
        /// for its type on _iconCell.
        /// </summary>
        protected BuffCommodity Buff
        {
            set { _iconCell.SetIcon(value); }
        }

        protected WheelCommodity Commodity
        {
            set { _iconCell.SetIcon(value); }
        }

        /// <summary>
        /// A prize plan is resolved to an icon through the commodity key of its first reward
        /// adjustment, inside CraftingPrizePlanIconCell.
        /// </summary>
        protected PrizePlanDto PrizePlan
        {
            set { _iconCell.SetIcon(value); }
        }
        #endregion

        #region Custom Methods
        /// <summary>
        /// The shared text step; each public overload calls it before setting its icon.
        /// </summary>
        private void Init(string title, string description)
        {
            Title = title;
            Description = description;
        }

        internal void Init(string title, string description, BuffCommodity buff)
        {
            Init(title, description);
            Buff = buff;
        }

        internal void Init(string title, string description, WheelCommodity commodity)
        {
            Init(title, description);
            Commodity = commodity;
        }

        internal void Init(string title, string description, PrizePlanDto prizePlan)
        {
            Init(title, description);
            PrizePlan = prizePlan;
        }
        #endregion
    }
}
