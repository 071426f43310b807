/*
 * The pause screen view, with resume and leave buttons that raise events for its controller. Init
 * wires the buttons, sets the pause-screen depths and shows the leave button only when asked. The
 * hardware back button acts like resume, and the intro and outro animation comes from the
 * serialized animatic collection.
 */
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.PauseGame
{
    using System;
    using Extensions;
    using Extensions.NGUIExtensions;
    using Extensions.CymetecExtensions;
    using UnityEngine;
    using Utilities.Animatics;
    using ViewManagement;
    using MeldeVex.Client.Assets.Scripts.Constants;
    
    public class GamePausedView : View
    {
        [SerializeField]
        private UIButton _resumeButton;

        [SerializeField]
        private UIButton _leaveButton;

        [SerializeField] private AnimaticCollection _animaticCollection;
        
        internal EventHandler ResumeButtonPressed;
        internal EventHandler LeaveButtonPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Respond;
            }
        }

        internal void Init(bool showLeaveButton)
        {
            _resumeButton.RegisterOnClickDelegate(OnResumeButtonPressed);
            _leaveButton.RegisterOnClickDelegate(OnLeaveButtonPressed);
            // The depth values come from the pause-screen entries in UISettings.
            BaseDepth = UISettings.BaseDepths.ShowDepths.PauseScreenDepth;
            BasePanelDepth = UISettings.BaseDepths.ShowDepths.PauseScreenPanelDepth;
            _leaveButton.SafeSetActive(showLeaveButton);
        }

        private void OnResumeButtonPressed()
        {
            ResumeButtonPressed.InvokeIfNotNull(this);
        }

        private void OnLeaveButtonPressed()
        {
            LeaveButtonPressed.InvokeIfNotNull(this);
        }
        
        public override void OnBackButtonPressed()
        {
            // Back is handled as a resume, so it never leaves the game.
            OnResumeButtonPressed();
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            // The serialized collection serves as the skippable intro and outro.
            get { return _animaticCollection; }
        }
    }
}
