/*
 * Shows one achievement row for an ordered tier of achievements, with the active entry's title,
 * description, icon, progress bar, prize and either a claim or a watch-ad button. Assigning
 * AchievementTier picks the active entry and fills the row through SetActiveAchievementData. That
 * method sets Status first, because SetProgress and SetPrize read it. Pressing the action button
 * disables it and raises ClaimAchievementHandler with the active achievement. When the owner then
 * calls AchievementRewardsClaimed, the entry is marked complete, the index advances and the row
 * redraws after a short delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Controls;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Achievements;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
    public class ClaimAchievementEventArgs : EventArgs
    {
        public ClaimAchievementEventArgs(Achievement achievement)
        {
            Achievement = achievement;
        }

        public Achievement Achievement { get; private set; }
    }

    public class AchievementEntryView : View
    {
        internal event EventHandler<ClaimAchievementEventArgs> ClaimAchievementHandler;

        [SerializeField]
        private float _completeAlphaPercentage;

        [SerializeField]
        private Transform _achievementCompletedTransform;

        [SerializeField]
        private UILabel _nameLabel;

        [SerializeField]
        private UILabel _description;

        [SerializeField]
        private UIProgressBar _progress;

        [SerializeField]
        private UISprite _achievementSprite;

        [SerializeField]
        private TintButton _claimButton;

        [SerializeField]
        private TintButton _watchButton;

        /// <summary>
        /// Both buttons share one click handler, and enable or disable changes go to whichever
        /// button the watch-ad flag selects at the time of the call.
        /// </summary>
        private TintButton ActionButton { get { return IsWatchIncentAd ? _watchButton : _claimButton; } }

        private bool _isWatchIncentAd;

        private bool IsWatchIncentAd
        {
            get { return _isWatchIncentAd; }
            // Setting the flag also shows the watch button and hides the claim button, or the
            // reverse.
            set { _isWatchIncentAd = value; _watchButton.SafeSetActive(value); _claimButton.SafeSetActive(!value); }
        }

        [SerializeField]
        private UISprite _prizeCommoditySprite;

        [SerializeField]
        private CommodityUITextureAsset _prizeVanityTexture;

        [SerializeField]
        private UILabel _prizeQuantityLabel;

        internal Vector3 RewardStartPosition { get { return _prizeCommoditySprite.transform.position; } }

        internal string Title { set { _nameLabel.text = value; } }

        internal string Description { set { _description.text = value; } }

        internal bool EnableClaimButton { set { ActionButton.isEnabled = value; } }

        private string IconSpriteName
        {
            set { _achievementSprite.spriteName = AchievementMenuSettings.GetSpriteNameForMetadata(value); }
        }

        public Achievement ActiveAchievement { get { return AchievementTier[_activeAchievementIndex]; } }

        private List<Achievement> _achievementTier;
        private int _activeAchievementIndex;

        internal AchievementStatus? Status
        {
            get { return _status; }
            set
            {
                _status = value;
                // The watch-ad button is always enabled. The claim button is enabled only when the
                // status is ReadyForCompletion, so a null status leaves it disabled.
                ActionButton.isEnabled = IsWatchIncentAd || value == AchievementStatus.ReadyForCompletion && value.HasValue;
                // The commodity sprite is used when there is no achievement, no reward, or the
                // first reward is a currency; otherwise the vanity texture is used. For example, a
                // first reward keyed as a vanity frame makes showCommodity false.
                var showCommodity = ActiveAchievement == null || ActiveAchievement.AchievementRewards.IsNullOrEmpty() || ActiveAchievement.AchievementRewards[0].CommodityKey.IsCommodityKeyCurrency();

                // A completed entry shows the completed marker and hides the action button and all
                // prize widgets.
                var isComplete = value == AchievementStatus.Complete && value.HasValue;
                _achievementCompletedTransform.gameObject.SafeSetActive(isComplete);
                ActionButton.SafeSetActive(!isComplete);
                _prizeCommoditySprite.SafeSetActive(!isComplete && showCommodity);
                _prizeVanityTexture.SafeSetActive(!isComplete && !showCommodity);
                _prizeQuantityLabel.SafeSetActive(!isComplete);
            }
        }

        private AchievementStatus? _status;

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        public List<Achievement> AchievementTier
        {
            get { return _achievementTier; }
            set
            {
                _achievementTier = value;
                // The watch-ad flag is read from the entry at the index held before this
                // assignment, and the active index is chosen only on the next line.
                IsWatchIncentAd = _achievementTier[_activeAchievementIndex].Metric.IsWatchIncentAd();
                // The active entry is the first one not Complete, falling back to the last entry
                // when all are Complete. Example: with statuses Complete, Complete,
                // ReadyForCompletion the index is 2, and with three Complete entries it is also 2.
                _activeAchievementIndex = AchievementTier.IndexOf(value.FirstOrDefault(a => a.Status != AchievementStatus.Complete) ?? value.Last());
                SetActiveAchievementData();
            }
        }

        /// <summary>
        /// Hides both prize widgets until a prize is set and wires both buttons to the same press
        /// handler; presses do nothing until this has run.
        /// </summary>
        internal void Init()
        {
            _prizeVanityTexture.SafeDeactivate();
            _prizeCommoditySprite.SafeDeactivate();
            _watchButton.RegisterOnClickDelegateIfButtonNotNull(OnActionButtonPressed);
            _claimButton.RegisterOnClickDelegateIfButtonNotNull(OnActionButtonPressed);
        }

        /// <summary>
        /// Redraws only the bar against the active entry's target quantity and leaves the entry's
        /// stored MetricProgress as it is.
        /// </summary>
        public void UpdateAchievementProgress(long progress)
        {
            SetProgress(ActiveAchievement.ShowProgress, progress, ActiveAchievement.MetricQuantity);
        }

        private void UpdateActiveAchievement(bool visualUpdate)
        {
            // Stops at the last entry, so the index never passes the end; a fully claimed tier
            // keeps showing its last entry.
            if (_activeAchievementIndex + 1 >= AchievementTier.Count) return;
            _activeAchievementIndex++;
            if (visualUpdate) SetActiveAchievementData();
        }

        private void SetActiveAchievementData()
        {
            // Status goes first because SetProgress and SetPrize assert that it has a value and
            // use it to hide widgets for a completed entry.
            Status = ActiveAchievement.Status;
            Title = ActiveAchievement.Title.ToUpper();
            Description = ActiveAchievement.Description;
            IconSpriteName = ActiveAchievement.GetIconName();
            SetProgress(ActiveAchievement.ShowProgress, ActiveAchievement.MetricProgress, ActiveAchievement.MetricQuantity);
            // Without a first reward that carries a quantity, all prize widgets are hidden instead
            // of showing an empty prize.
            if (ActiveAchievement.AchievementRewards.IsNullOrEmpty() || !ActiveAchievement.AchievementRewards[0].Quantity.HasValue)
                GameObjectExtensions.Deactivate(_prizeCommoditySprite.gameObject, _prizeVanityTexture.gameObject, _prizeQuantityLabel.gameObject);
            else
                SetPrize(ActiveAchievement.AchievementRewards[0].Quantity.Value, ActiveAchievement.AchievementRewards[0].CommodityKey);
        }

        private void SetProgress(bool showProgress, long current, long total)
        {
            WoFDebug.Assert(Status.HasValue, "Do not set progress before initializing AchievementStatus!");
            // The bar is hidden for a completed entry or when progress display is off.
            _progress.gameObject.SetActive(Status != AchievementStatus.Complete && showProgress);
            // Fill is the ratio current/total; for example, 3 of 4 gives 0.75.
            if (showProgress) _progress.value = (float) current / (float) total;
        }

        private void SetPrize(int quantity, string commodityKey)
        {
            WoFDebug.Assert(Status.HasValue, "Do not set prize before initializing AchievementStatus!");
            CurrencySymbolType currencySymbol = commodityKey.GetCurrencySymbolTypeForCommodityKey();
            // Money-format commodities get two decimal places and others get one; this value goes
            // to CurrencyFormat along with the commodity's symbol type.
            int decimalPlaces = commodityKey.IsCommodityKeyMoneyFormat() ? 2 : 1;

            // Vanity-frame rewards show a fixed label instead of a formatted quantity.
            _prizeQuantityLabel.text = commodityKey.IsCommodityKeyVanityFrame()
                ? "Resident Frame" : quantity.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, currencySymbol, true, decimalPlaces);

            var showSprite = commodityKey.IsCommodityKeyCurrency();
            _prizeCommoditySprite.SafeSetActive(Status != AchievementStatus.Complete && showSprite);
            _prizeVanityTexture.SafeSetActive(Status != AchievementStatus.Complete && !showSprite);

            if (showSprite)
            {
                _prizeCommoditySprite.spriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(commodityKey);
            }
            else
            {
                // A non-currency prize is looked up in the inventory service and handed to the
                // texture asset to render.
                WheelCommodity vanityFrame = Singleton<InventoryService>.Instance.FindCommodity(commodityKey);
                _prizeVanityTexture.Commodity = vanityFrame;
            }
        }

        private void OnActionButtonPressed()
        {
            // Disabled at once so further presses cannot raise the claim again; it is enabled
            // again only when Status or EnableClaimButton is set.
            ActionButton.isEnabled = false;
            ClaimAchievement(ActiveAchievement);
        }

        private void ClaimAchievement(Achievement achievement)
        {
            ClaimAchievementHandler.InvokeIfNotNull(this, new ClaimAchievementEventArgs(achievement));
        }

        #region View Animations
        internal void AchievementRewardsClaimed()
        {
            // Marks the claimed entry complete and advances the index without redrawing, then
            // redraws after half a second. The row then shows the next entry, or the same last
            // entry now shown as complete.
            ActiveAchievement.Status = AchievementStatus.Complete;
            UpdateActiveAchievement(false);
            this.WaitAndCallback(0.5f, SetActiveAchievementData);
        }
        #endregion
    }
}
