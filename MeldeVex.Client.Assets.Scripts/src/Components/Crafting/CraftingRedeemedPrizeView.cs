/*
 * Redeemed-prize view that adds a buff countdown label to the base prize plan view.
 */
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting 
{
    public class CraftingRedeemedPrizeView : BaseCraftingPrizePlanView
    {
        [SerializeField]
        private GameObject _timerLabelObject = null;
        [SerializeField]
        private UILabel _timerLabel = null;

        /// <summary>
        /// Null hides the label object; any string shows it.
        /// </summary>
        internal string TimeRemaining
        {
            set
            {
                _timerLabelObject.SetActive(value != null);
                _timerLabel.SafeSetText(value);
            }
        }
    }
}
