/*
 * Reward summary view that sets its depths on wake and wraps its background in its own parent
 * panel. It absorbs the hardware back button and plays its outro only once through HideUI.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class ShowRewardSummaryView : View
    {
        [SerializeField]
        private UIAnimation _uiAnimation;

        [SerializeField]
        private float _delayAfterCommodityRewards;

        [SerializeField]
        private UIWidget _background;

        internal float DelayAfterCommodityRewards
        {
            get { return _delayAfterCommodityRewards; }
        }

        public bool IsHidden { get; private set; }

        protected override void OnAwake()
        {
            BaseDepth = 0;
            BasePanelDepth = 2000;

            // The background gets a parent panel with depth 990, lower than the 2000 base panel
            // depth set just above.
            _background.InsertParentPanel(990);
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Absorb;
            }
        }

        public void HideUI(Action onComplete)
        {
            // After the first call, repeat calls skip the outro and invoke onComplete at once, so
            // callers still get their callback.
            if (IsHidden)
            {
                onComplete.SafeCall();
                return;
            }

            IsHidden = true;
            _uiAnimation.PlayOutro(onComplete);
        }
    }
}
