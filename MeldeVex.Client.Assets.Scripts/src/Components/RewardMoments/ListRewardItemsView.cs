/*
 * Base view for reward screens that list prize items in a table. Init builds GeneralRewardViewItem
 * instances from the prizes, shows or hides the continue button and background, and wires the
 * button; later SetPrizes calls can update items in place by commodity key or append new ones.
 * Each item's animatics join this view's collection, so intros and outros animate every item
 * together. The continue and back buttons both raise ContinueButtonPressed for the controller.
 */
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Game;

using Cymetec = MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

using System;
using Collections = System.Collections.Generic;
using static MeldeVex.Client.Assets.Scripts.ViewManagement.View;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public abstract class ListRewardItemsView : RewardView
    {
        /// <summary>
        /// Lists longer than this are consolidated before items are built.
        /// </summary>
        private const int MaxPrizesToShow = 3;

        [UnityEngine.SerializeField] UILabel _rewardHeaderLabel;
        [UnityEngine.SerializeField] GeneralRewardViewItem _rewardItemPrefab;
        [UnityEngine.SerializeField] UITable _rewardItemTable;

        [UnityEngine.SerializeField] protected UIButton _continueButton;
        [UnityEngine.SerializeField] AnimaticCollection _animaticCollection;
        [UnityEngine.SerializeField] UITable _contentTable;

        [UnityEngine.SerializeField] UIWidget _background;
        [UnityEngine.SerializeField] protected UnityEngine.GameObject _collectionHeader;
        [UnityEngine.SerializeField] protected UnityEngine.GameObject _milestoneHeader;
        [UnityEngine.SerializeField] protected UnityEngine.GameObject _showRewardsHeader;

        [UnityEngine.SerializeField] UIWidget _alphaContainer;
        /// <summary>
        /// Exposed through DelayForAutoDismiss as the wait a controller uses before continuing on
        /// its own.
        /// </summary>
        [UnityEngine.SerializeField] float _delayForAutoDismiss;

        internal float DelayForAutoDismiss {
            get {
                return _delayForAutoDismiss;
            }
        }

        /// <summary>
        /// Items in creation order; ShootParticle indexes into this list by reward index.
        /// </summary>
        Collections.List< GeneralRewardViewItem > RewardItems { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get {
                return HardwareBackButtonSupport.Respond;
            }
        }
        
        internal bool EnableContinueButton {
            set { 
                _continueButton.isEnabled = value;
            }
        }

        internal void Init(Collections.List<Prize> prizes, bool showContinueButton, int? backgroundPanelLayer, bool hideBackground)
        {
            // Reset on each Init, so TryUpdateRewardItem only sees items created since.
            RewardItems = new Collections.List<GeneralRewardViewItem>();

            SetPrizes(prizes, true);
            this._contentTable.SafeReposition();
            _continueButton.SafeSetActive(showContinueButton);
            _continueButton.RegisterOnClickDelegateIfButtonNotNull(OnContinueButtonPressed);

            // hideBackground wins over backgroundPanelLayer; the layer is applied only when the
            // background stays visible and a value is given.
            if (hideBackground) {
                this._background.SafeDeactivate();
            } else if (backgroundPanelLayer != null) {
                this._background.InsertParentPanel(backgroundPanelLayer.Value);
            }
        }

        protected void SetPrizes(Collections.List<Prize> prizes, bool forceUpdate)
        {
            if (prizes.IsNullOrEmpty()) return;

            // Copied because AdjustPrizesCount clears and refills the list, which must not change
            // the caller's list.
            prizes = new Collections.List<Prize>(prizes);
            AdjustPrizesCount(prizes);

            foreach (var prize in prizes)
            {
                // With forceUpdate, every prize gets a new item even when one with the same key
                // exists.
                if (forceUpdate || !TryUpdateRewardItem(prize)) {
                    GeneralRewardViewItem item = CreateRewardViewItem(prize);
                    
                    RewardItems.Add(item);
                    
                    // Adding the item's animatics lets PlayIntros and PlayOutros animate it with
                    // the rest of the view.
                    _animaticCollection.AddSubCollection(item.AnimaticCollection);
                }
            }
            
            // The table is repositioned once, after all items are added.
            _rewardItemTable.Reposition();
        }

        /// <summary>
        /// Matches on commodity key and updates only the first match; it returns false when no item
        /// has the key, so the caller creates one.
        /// </summary>
        bool TryUpdateRewardItem(Prize prize)
        {
            foreach (var rewardItem in RewardItems)
            {
                if (prize.CommodityKey == rewardItem.CommodityKey) {
                    rewardItem.SetPrize(prize, true);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Consolidation replaces the contents of the given list, so the items are built from the
        /// consolidated prizes. More than three prizes only logs an error.
        /// </summary>
        void AdjustPrizesCount(Collections.List<Prize> prizes) 
        {
            if (prizes.Count > MaxPrizesToShow) {
                var consolidated = new Collections.List<Prize>(RewardsHelper.ConsolidatePrizeList(prizes));
                prizes.Clear();
                prizes.AddRange(consolidated);
                
                if (prizes.Count > MaxPrizesToShow) {
                    
                    WoFDebug.LogError("There are too many prizes to safely show");
                }
            }
            
            if (prizes.IsNullOrEmpty()) {
                this._rewardHeaderLabel.SafeDeactivate();
            }
        }

        GeneralRewardViewItem CreateRewardViewItem(Prize prize) {
            var item = this._rewardItemPrefab.InstantiateWithParent(
                this._rewardItemTable.transform, false);
            // The local transform is reset after parenting and before SetPrize fills the item.
            item.transform.ResetLocalTransform(true, true, true);
            item.SetPrize(prize, true);

            return item;
        }

        void Continue() {
            // Both the continue button and the hardware back button end here; the event is raised
            // with this view as sender.
            ContinueButtonPressed.InvokeIfNotNull(this);
        }

        void OnContinueButtonPressed() 
        {
            Continue();
        }

        public override void OnBackButtonPressed() 
        {
            Continue();
        }
        
        public override void PlayIntroAnimations(Action onComplete)
        {
            // Content stays invisible for one second, then the table is repositioned before alpha
            // returns to 1, so the layout is settled before anything shows.
            _alphaContainer.alpha = 0;
            
            CoEx.WaitAndCallback(this, 1, () => {
                
                this._contentTable.SafeReposition();
                _alphaContainer.alpha = 1;
                _animaticCollection.PlayIntros(onComplete);
            });
        }

        public override void PlayOutroAnimations(Action onComplete)
        {
            this._animaticCollection.PlayOutros(onComplete);
        }
        
        internal event EventHandler ContinueButtonPressed;

        internal override void ShootParticle(WheelCommodity item, int rewardIndex, UnityEngine.Vector3 target, Action onTransferParticleFinished)
        {
            // rewardIndex must be a valid index into RewardItems; the particle starts from that
            // item's active icon.
            ParticleStartPosition = RewardItems[rewardIndex].GetIconPosition();
            
            // cached item position used as SpawnPoint while transfering
            base.ShootParticle(item, rewardIndex, target, onTransferParticleFinished);            
        }
    }
}
