/*
 * Shows the in-show pause button and raises PauseGamePressed for its controller after a 0.5-second
 * input block; the hardware back button does the same.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.GiveUp
{
    public class PauseGameView : View
    {
        internal event EventHandler PauseGamePressed;

        [SerializeField] private UIButton _pauseGameButton;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        protected override void OnAwake()
        {
            BaseDepth = UISettings.BaseDepths.ShowDepths.PauseGameViewDepth;
            _pauseGameButton.RegisterOnClickDelegate(OnPauseGamePressed);
        }

        public override void OnBackButtonPressed()
        {
            OnPauseGamePressed();
        }

        private void OnPauseGamePressed()
        {
            // Input is blocked for 0.5 seconds, and the event fires only when that block ends.
            UIService.BlockInputForSecondsAndCallback(0.5f, () => PauseGamePressed.InvokeIfNotNull(this));
        }
    }
}
