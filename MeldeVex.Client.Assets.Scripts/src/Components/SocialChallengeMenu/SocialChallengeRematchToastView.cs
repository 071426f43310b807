/*
 * Shows a rematch prompt after a finished game, with the result text, the opponent's name, a paid
 * rematch button and a close button. Init must run first, because it reparents the view, wires
 * both button clicks and sets the rematch cost. Clicks go back out as the CloseButtonPressed and
 * RematchButtonPressed events, which a controller subscribes to.
 */
using UnityEngine;
using MeldeVex.Common;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Models.Store;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeRematchToastView : View
    {
        #pragma warning disable 649
        [SerializeField] private UIButton _closeButton;
        [SerializeField] private PurchaseButton _rematchButton;
        [SerializeField] private UIAnimation _animation;
        [SerializeField] private Transform _playerSpawnContainer;
        [SerializeField] private UILabel _gameResultLabel;
        [SerializeField] private UILabel _opponentLabel;
        #pragma warning restore

        internal event System.EventHandler CloseButtonPressed;
        internal event System.EventHandler RematchButtonPressed;

        internal Transform PlayerSpawnContainer { get { return _playerSpawnContainer; } }
        public override View.HardwareBackButtonSupport HardwareBackButtonResponse { get { return View.HardwareBackButtonSupport.Ignore; } }

        /// <summary>
        /// Reparents this view under the supplied panel and sets its base depth to zero, then wires
        /// the buttons and fills the labels and the cost.
        /// </summary>
        internal void Init(UIPanel panel, bool devicePlayerWon, string opponentName, Cost rematchCost)
        {
            transform.parent = panel.transform;
            BaseDepth = 0;

            _closeButton.RegisterOnClickDelegateIfButtonNotNull(OnCloseButtonPressed);
            _rematchButton.Button.RegisterOnClickDelegateIfButtonNotNull(OnRematchButtonPressed);
            SetGameResultText(devicePlayerWon, opponentName);
            _rematchButton.Cost = rematchCost;
        }

        public override ISkippableIntroOutro IntroOutroAnimation { get { return _animation; } }

        void SetGameResultText(bool won, string opponentName)
        {
            // For example, if won is true and opponentName is "Rival", the label reads "You beat
            // Rival! Go again?". If won is false, it reads "Rival beat you! Try again?".
            _gameResultLabel.text = won ? string.Format("You beat {0}! Go again?", opponentName) : string.Format("{0} beat you! Try again?", opponentName);
            _opponentLabel.text = opponentName;
        }

        void OnCloseButtonPressed()
        {
            CloseButtonPressed.InvokeIfNotNull(this);
        }

        void OnRematchButtonPressed()
        {
            RematchButtonPressed.InvokeIfNotNull(this);
        }
    }
}
