/*
 * Unity view for one entry of a collectible rewards list: a title, a description and a single
 * reward item, styled by completion state. A reward item must first be created with
 * CreateRewardItem or CreatePassportRewardItem. Init and UpdateCollectionTiers then apply the
 * chosen state's config by toggling the glow and the check mark and tinting that item.
 * AnimateCompletion plays the completion animation, and callers can check for one first with
 * HasCompletionAnimation.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class CollectibleRewardsEntryView : View
    {
        /// <summary>
        /// Serializable so each state's look can be set in the inspector; Tint defaults to white.
        /// </summary>
        [Serializable]
        public class CompletionStateUIConfig
        {
            public bool CheckMarkVisible;
            public bool GlowVisible;
            public Color Tint = Color.white;
        }

        [SerializeField]
        private Transform _rewardContainer;
        [SerializeField]
        private GameObject _checkMark;
        [SerializeField]
        private GameObject _glowObject;
        [SerializeField]
        private UILabel _descriptionLabel;
        [SerializeField]
        private UILabel _titleLabel;
        [SerializeField]
        private SingleAnimation _rewardCompletionAnimation;

        /// <summary>
        /// One config per completion state (Completed, Current or Future), picked by
        /// GetUIConfigForState.
        /// </summary>
        [SerializeField, Header("Completion State Configs")]
        private CompletionStateUIConfig _completedUIConfig;
        [SerializeField]
        private CompletionStateUIConfig _currentUIConfig;
        [SerializeField]
        private CompletionStateUIConfig _futureUIConfig;

        [SerializeField]
        private RewardItem _commodityRewardItemPrefab;
        [SerializeField]
        private RewardItem _vanityRewardItemPrefab;
        /// <summary>
        /// Passport entries are built from this object rather than from a commodity prefab.
        /// </summary>
        [SerializeField]
        private PassportRewardItem _passportRewardItem;

        /// <summary>
        /// The most recently created reward item. ApplyUIConfig tints it, so a creation call must
        /// come before any state is applied.
        /// </summary>
        private RewardItem RewardItem
        {
            get;
            set;
        }

        /// <summary>
        /// True when a completion animation is assigned; AnimateCompletion relies on one being
        /// present.
        /// </summary>
        internal bool HasCompletionAnimation
        {
            get
            {
                return _rewardCompletionAnimation != null;
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        internal string Description
        {
            set
            {
                _descriptionLabel.SafeSetText(value);
            }
        }

        internal string Title
        {
            set
            {
                _titleLabel.SafeSetText(value);
            }
        }

        /// <summary>
        /// Orientation of the reward container, not of the reward item itself.
        /// </summary>
        internal OrientationInfo RewardOrientation
        {
            get
            {
                return _rewardContainer.GetOrientationInfo();
            }
        }

        /// <summary>
        /// Applies the starting state through the same path used for later updates.
        /// </summary>
        internal void Init(
            CollectibleRewardCompletionState state,
            int currentTier,
            int completions)
        {
            UpdateCollectionTiers(state, currentTier, completions);
        }

        internal void UpdateCollectionTiers(
            CollectibleRewardCompletionState newState,
            int currentTier,
            int completions)
        {
            // Example: Current selects _currentUIConfig, so the glow and check mark follow its
            // flags and the reward item takes its tint.
            var completionConfig = GetUIConfigForState(newState);
            ApplyUIConfig(completionConfig);
        }

        private void ApplyUIConfig(CompletionStateUIConfig config)
        {
            _glowObject.SafeSetActive(config.GlowVisible);
            _checkMark.SafeSetActive(config.CheckMarkVisible);
            RewardItem.Tint = config.Tint;
        }

        internal void AnimateCompletion(Action onComplete = null)
        {
            // The animation object is activated before playing, and onComplete, if given, is
            // handed on to Play.
            _rewardCompletionAnimation.gameObject.SetActive(true);
            _rewardCompletionAnimation.Play(onComplete);
        }

        private CompletionStateUIConfig GetUIConfigForState(CollectibleRewardCompletionState state)
        {
            switch (state)
            {
                case CollectibleRewardCompletionState.Completed:
                    return _completedUIConfig;
                case CollectibleRewardCompletionState.Current:
                    return _currentUIConfig;
                case CollectibleRewardCompletionState.Future:
                    return _futureUIConfig;
            }
            // Any other state is logged as an error and yields no config.
            WoFDebug.LogError(String.Format("unsupported completion state: {0}", state));
            return null;
        }

        internal void CreateRewardItem(WheelCommodity item)
        {
            // VanityFrame commodities use the vanity prefab; every other commodity uses the
            // commodity prefab.
            var prefab = item is VanityFrame ? _vanityRewardItemPrefab : _commodityRewardItemPrefab;
            var rewardItem = prefab.InstantiateWithParent(_rewardContainer);
            // The new item's widget depth is raised by 120, the same offset used for passport
            // rewards.
            rewardItem.AddWidgetDepth(120);
            rewardItem.InventoryItem = item;
            // Replaces any previous RewardItem reference, so only the latest item receives tints.
            RewardItem = rewardItem;
        }

        internal void CreatePassportRewardItem(Location location)
         {
            // Same steps as CreateRewardItem, but the item is set up from a location rather than a
            // commodity.
            var rewardItem = _passportRewardItem.InstantiateWithParent(_rewardContainer);
            rewardItem.AddWidgetDepth(120);
            rewardItem.Location = location;
            RewardItem = rewardItem;
         }
    }
}
