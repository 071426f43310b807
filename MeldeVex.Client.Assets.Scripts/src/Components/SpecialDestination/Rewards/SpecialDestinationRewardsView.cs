/*
 * Specializes the swipeable rewards panel for special destinations. Init fixes the base widget and
 * panel depths, raises the collection-tiers cell and registers each grid child that carries a
 * SpecialDestinationRewardsEntryViewController as a page. The remaining members expose the grid
 * cell width and the clip panel's x offset, width and x softness, ignore the hardware back button,
 * and supply the animatic collection as the intro and outro animation.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.SwipeableRewardsPanel;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;


namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Rewards
{
    public class SpecialDestinationRewardsView : SwipeableRewardsViewBase
    {
        [UnityEngine.SerializeField]
        private UIPanel _visibleAreaPanel;
        [UnityEngine.SerializeField]
        private AnimaticCollection _animaticCollection;
        
        #region public interface
        internal override void Init(Action<int> onPageChanged)
        {
            base.Init(onPageChanged);
            // 552 is also the depth offset each entry view adds to its reward item; the panel
            // depth sits 2 below it.
            BaseDepth = 552;
            BasePanelDepth = 550;
            CollectionTiersCell.AddWidgetDepth(552);

            // Pages are added in the grid's child order; children without an entry controller are
            // skipped.
            for (int i = 0; i < Grid.transform.childCount; ++i)
            {
                UnityEngine.Transform child = Grid.transform.GetChild(i);
                SpecialDestinationRewardsEntryViewController entry = child.GetComponent<SpecialDestinationRewardsEntryViewController>();
                if (entry != null)
                {
                    PageContainer.Add(entry);
                }
            }
        }
        #endregion
        public float GridCellWidth
        {
            get
            {
                return Grid.cellWidth;
            }
        }

        public float VisibleAreaOffset
        {
            get
            {
                return _visibleAreaPanel.clipOffset.x;
            }
        }

        public float VisibleAreaWidth
        {
            get
            {
                return _visibleAreaPanel.baseClipRegion.z;
            }
        }

        public float VisibleAreaSoftness
        {
            get
            {
                return _visibleAreaPanel.clipSoftness.x;
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                return _animaticCollection;
            }
        }
    }
}
