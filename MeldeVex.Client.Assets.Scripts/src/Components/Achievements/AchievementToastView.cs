/*
 * Root view of the achievement toast. It sets its panel depth and turns the close and more button
 * clicks into events. It also answers the hardware back button through the same back event. Intro
 * and outro play through a UIAnimation. Reposition lays out the daily achievement table, then
 * refits the entry envelope and, after a CoEx wait, the vignette background.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements {
    public class AchievementToastView : View {
        [SerializeField]
        private UIButton _closeButton;
        [SerializeField]
        private UIButton _moreButton;

        [SerializeField]
        private UITable _dailyAchievementTable;

        [SerializeField]
        private EnvelopContent _dailyAchievementEnvelopContent;

        [SerializeField]
        private EnvelopContent _vignetteBackgroundEnvelopContent;

        [SerializeField]
        private UIAnimation _uiAnimation;

        internal event EventHandler BackButtonPressed;
        internal event EventHandler MoreButtonPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse {
            get {
                return HardwareBackButtonSupport.Respond;
            }
        }

        internal Transform TableTransform {
            get {
                return _dailyAchievementTable.transform;
            }
        }

        /// <summary>
        /// The close button goes through OnBackButtonPressed, the same path the hardware back
        /// button uses, so both raise BackButtonPressed.
        /// </summary>
        internal void Init() {
            BasePanelDepth = UISettings.BaseDepths.WorldTourMenuDepths.AchievementToastPanelDepth;

            _closeButton.RegisterOnClickDelegateIfButtonNotNull(OnBackButtonPressed);
            _moreButton.RegisterOnClickDelegateIfButtonNotNull(OnMoreButtonPressed);
        }

        /// <summary>
        /// Flags the table for layout and sets what runs afterwards: the achievement envelope is
        /// refit at end of frame, and the vignette is refit only after CoEx.WaitAndCallback fires.
        /// </summary>
        internal void Reposition() {
            _dailyAchievementTable.repositionNow = true;
            // Assigning replaces any earlier callback, so repeated calls leave only one.
            _dailyAchievementTable.onReposition = () => {
                _dailyAchievementEnvelopContent.ExecuteAtEndOfFrame();
                CoEx.WaitAndCallback(this,1, () => {
                    _vignetteBackgroundEnvelopContent.ExecuteAtEndOfFrame();
                });
            };
        }

        public override void OnBackButtonPressed() {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnMoreButtonPressed() {
            MoreButtonPressed.InvokeIfNotNull(this);
        }

        public override void PlayIntroAnimations(Action onComplete) {
            _uiAnimation.PlayIntro(onComplete);
        }

        public override void PlayOutroAnimations(Action onComplete) {
            _uiAnimation.PlayOutro(onComplete);
        }
    }
}
