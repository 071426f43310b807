/*
 * Renders one reward tier of a special destination's rewards strip: a reward item built from a
 * type-chosen prefab, an optional quantity label, and a glow, check mark and tint taken from one
 * of three serialized configs picked by the tier's completion state. Init applies that state,
 * gathers every renderer material under the animation container that has the _AlphaSlider property
 * so that a caller can fade them together, and wires the entry button to raise RewardClicked. The
 * controller calls CreateRewardItem before Init, so the item already exists when the first
 * config's tint is applied.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Managers;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Rewards
{
    public class SpecialDestinationRewardsEntryView : View
    {
        /// <summary>
        /// Shader float property name; only materials that declare it are collected and then faded
        /// by UpdateAnimationAlpha.
        /// </summary>
        private const string AlphaSliderPropertyName = "_AlphaSlider";
        [UnityEngine.SerializeField]
        private UnityEngine.Transform _rewardContainer;
        [UnityEngine.SerializeField]
        private UILabel _rewardQuantityLabel;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _checkMark;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _glowObject;
        [UnityEngine.SerializeField]
        private SingleAnimation _rewardCompletionAnimation;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _animationContainer;
        [UnityEngine.SerializeField]
        private UIButton _rewardEntryButton;
        [UnityEngine.SerializeField]
        private UILabel _rewardDescriptionLabel;

        [UnityEngine.Header("Completion State Configs")]
        [UnityEngine.SerializeField]
        private CompletionStateUIConfig _completedUIConfig;
        [UnityEngine.SerializeField]
        private CompletionStateUIConfig _currentUIConfig;
        [UnityEngine.SerializeField]
        private CompletionStateUIConfig _futureUIConfig;

        [UnityEngine.SerializeField]
        private RewardItem _commodityRewardItemPrefab;
        [UnityEngine.SerializeField]
        private RewardItem _vanityRewardItemPrefab;
        [UnityEngine.SerializeField]
        private RewardItem _gachaRewardItemPrefab;

        [UnityEngine.SerializeField]
        private UILabel _headerLabel;

        internal event EventHandler RewardClicked;

        #region Properties
        /// <summary>
        /// Set by CreateRewardItem and null until then; ApplyUIConfig skips the tint while it is
        /// null.
        /// </summary>
        private RewardItem RewardItem
        {
            get;
            set;
        }

        
        /// <summary>
        /// The controller checks this before calling AnimateCompletion, which uses the animation
        /// without a null check.
        /// </summary>
        internal bool HasCompletionAnimation
        {
            get { return _rewardCompletionAnimation != null; }
        }

        internal string RewardDescription
        {
            set
            {
                _rewardDescriptionLabel.SafeSetText(value);
            }
        }

        internal string HeaderText
        {
            set
            {
                _headerLabel.SafeSetText(value);
            }
        }

        #endregion
        #region Functionality
        private List<UnityEngine.Material> MaterialsWithAlpha
        {
            get;
            set;
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        internal OrientationInfo RewardOrientation
        {
            get
            {
                return _rewardContainer.GetOrientationInfo();
            }
        }

        internal void Init(CollectibleRewardCompletionState state, int completions)
        {
            UpdateCollectionTiers(state, completions);
            // The list is created here, so UpdateAnimationAlpha does nothing before Init; calling
            // Init again starts a new list and collects the materials afresh.
            MaterialsWithAlpha = new List<UnityEngine.Material>();
            FindMaterialsWithAlpha(_animationContainer);

            _rewardEntryButton.RegisterOnClickDelegateIfButtonNotNull(OnEntryClicked);
        }

        internal int RewardQuantity
        {
            set
            {
                // A quantity of 1 or less hides the label: for example, 1 deactivates it, while 3
                // shows "3".
                if (value > 1)
                {
                    _rewardQuantityLabel.SafeSetText(value.ToString());
                }
                else
                {
                    _rewardQuantityLabel.SafeDeactivate();
                }
            }
        }

        public void UpdateAnimationAlpha(float alpha)
        {
            // Only the magnitude is checked, so a value such as -0.5 passes the assertion.
            WoFDebug.Assert(Math.Abs(alpha) <= 1.0f, "Alpha must not be more than 1");
            if (MaterialsWithAlpha != null)
            {
                foreach (var material in MaterialsWithAlpha)
                {
                    material.SetFloat(AlphaSliderPropertyName, alpha);
                }
            }
        }

        /// <summary>
        /// Maps the state to its config and applies it; the controller's
        /// UpdateOnCollectionCompletion calls this to restyle the entry after a completion.
        /// </summary>
        internal void UpdateCollectionTiers(CollectibleRewardCompletionState newState, int completions) 
        {
            CompletionStateUIConfig newConfig = GetUIConfigForState(newState);

            ApplyUIConfig(newConfig);
        }

        private void ApplyUIConfig(CompletionStateUIConfig config)
        {
            // The glow and the check mark toggle independently, each from its own flag in the
            // chosen config.
            _glowObject.SafeSetActive(config.GlowVisible);
            _checkMark.SafeSetActive(config.CheckMarkVisible);

            if (RewardItem != null)
            {
                RewardItem.Tint = config.Tint;
            }
        }

        internal void AnimateCompletion(Action onComplete = null)
        {
            // The object is switched on every time, so an animation left inactive in the prefab
            // becomes visible when played.
            _rewardCompletionAnimation.gameObject.SetActive(true);
            _rewardCompletionAnimation.Play(onComplete);
        }

        private CompletionStateUIConfig GetUIConfigForState(CollectibleRewardCompletionState state)
        {
            switch(state)
            {
            case CollectibleRewardCompletionState.Completed:
                return _completedUIConfig;
            case CollectibleRewardCompletionState.Current:
                return _currentUIConfig;
            case CollectibleRewardCompletionState.Future:
                return _futureUIConfig;
            // Any other enum value is logged as an error and yields a null config.
            default:
                WoFDebug.LogError("unsupported completion state: " + state);
                return null;
            }
        }

        internal void CreateRewardItem(WheelCommodity item)
        {
            // Same type order as the popup reward cell: VanityFrame first, then CraftingGacha,
            // then the generic commodity prefab.
            var prefab = (item is VanityFrame) 
                ? _vanityRewardItemPrefab
                : ((item is MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha)
                    ? _gachaRewardItemPrefab
                    : _commodityRewardItemPrefab);

            RewardItem rewardItem = prefab.InstantiateWithParent(_rewardContainer);
            // 552 equals the BaseDepth that SpecialDestinationRewardsView sets, and the item's
            // widget depth is raised by that amount.
            rewardItem.AddWidgetDepth(552);
            rewardItem.InventoryItem = item;
            // Keeping the item lets later state changes retint it through ApplyUIConfig.
            RewardItem = rewardItem;
        }

        private void FindMaterialsWithAlpha(UnityEngine.GameObject root)
        {
            if (root != null)
            {
                // This overload includes the root's own renderer and skips inactive children.
                UnityEngine.Renderer[] renderers = root.GetComponentsInChildren<UnityEngine.Renderer>();
                for (int i = 0; i < renderers.Length; i++)
                {
                    // Renderer.material returns this renderer's own material instance, so fading
                    // it does not change the shared asset.
                    UnityEngine.Material material = renderers[i].material;
                    if (material.HasProperty(AlphaSliderPropertyName))
                    {
                        MaterialsWithAlpha.Add(material);
                    }
                }
            }
        }
        #endregion Functionality

        #region event handling
        private void OnEntryClicked()
        {
            RewardClicked.InvokeIfNotNull(this);
        }
        #endregion event handling

        /// <summary>
        /// Serialized so that each completion state can be set up in the inspector; Tint defaults
        /// to white when not set.
        /// </summary>
        [Serializable]
        public class CompletionStateUIConfig
        {
            public bool CheckMarkVisible;
            public bool GlowVisible;
            public UnityEngine.Color Tint = UnityEngine.Color.white;
        }
    }
}
