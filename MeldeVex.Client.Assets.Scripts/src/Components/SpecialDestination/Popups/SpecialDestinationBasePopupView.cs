/*
 * Shared base for special-destination popup views. It holds the serialized NGUI widgets, exposes
 * write-only background and title setters, and fills a grid with reward cells. It raises
 * CancelButtonPressed for both the cancel button and the hardware back button. Its intro and outro
 * animation comes from the serialized animatic collection.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public abstract class SpecialDestinationBasePopupView : View
    {
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }

        [SerializeField]
        UIButton _cancelButton;

        [SerializeField]
        UITexture _background;

        [SerializeField]
        UI2DSprite _title;

        [Header("Rewards grid")]
        [SerializeField]
        UIGrid _rewardsGrid;

        [SerializeField]
        SpecialDestinationRewardCell _rewardCellPrefab;

        [SerializeField]
        UIDragScrollView _dragScrollView;

        [Space(10)]
        [SerializeField]
        AnimaticCollection _introOutroAnimator;

        internal event EventHandler CancelButtonPressed;

        internal Texture Background { set { _background.SafeSetTexture(value); } }
        internal Sprite Title { set { _title.SafeSetSpriteOrDeactivate(value); } }

        internal virtual void Init()
        {
            BasePanelDepth = 900;

            // The cancel click is wired here, so until Init runs the cancel button does not raise
            // CancelButtonPressed.
            _cancelButton.RegisterOnClickDelegateIfButtonNotNull(OnBackButtonPressed);
        }

        /// <summary>
        /// Each call instantiates one cell under the grid and labels it with collectionCompletions
        /// run through RankFormat, followed by the word Collection; the controller's SetupRewards
        /// calls RepositionFramesGrid once all cells are added.
        /// </summary>
        internal void CreateRewardItemAndAddToGrid(WheelCommodity commodity, int collectionCompletions)
        {
            WoFDebug.Assert(commodity != null, "Trying to add null commodity reward to popup grid");

            // A missing grid is reported and the cell is skipped instead of being instantiated
            // without a parent.
            if (_rewardsGrid == null)
            {
                WoFDebug.Assert(false, "Trying to add commodity reward to null popup grid");
                return;
            }

            var childGameObject = _rewardCellPrefab.InstantiateWithParent(_rewardsGrid.transform);

            childGameObject.Commodity = commodity;
            childGameObject.Description = string.Format("{0} Collection", collectionCompletions.RankFormat());

            _rewardsGrid.AddChild(childGameObject.transform);
        }

        internal void RepositionFramesGrid()
        {
            // NGUI's UIGrid lays its children out on its next update once repositionNow is set.
            _rewardsGrid.repositionNow = true;
        }

        internal void DeactivateDragScrollView()
        {
            _dragScrollView.SafeDeactivate();
        }

        public override void OnBackButtonPressed()
        {
            CancelButtonPressed.InvokeIfNotNull(this);
        }

        public override ISkippableIntroOutro IntroOutroAnimation { get { return _introOutroAnimator; } }
    }
}
