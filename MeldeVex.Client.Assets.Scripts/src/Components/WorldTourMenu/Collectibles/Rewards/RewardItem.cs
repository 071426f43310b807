/*
 * Abstract base for reward visuals. Both setters do nothing by default, so a subclass that doesn't
 * override them ignores the assignment.
 */
using System.Timers;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    /// <summary>
    /// Every reward item needs a UIWidget on the same GameObject.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    public abstract class RewardItem : MonoBehaviour
    {
        public virtual WheelCommodity InventoryItem
        {
            set
            {
            }
        }

        public virtual Color Tint
        {
            set
            {
            }
        }
    }
}
