/*
 * Shows a toast of player rows, each with a name label and a play button that may carry an entry
 * cost, plus close and more buttons. Init wires every button, hides all rows and stores the entry
 * cost, so it must come before SetPlayer. Each SetPlayer call reveals one row and moves the header
 * to the last row in the unbroken run of active rows from the top. Play presses are raised with
 * that row's index in PlayButtonPressedEventArgs.
 */
using UnityEngine;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class PlayButtonPressedEventArgs : EventArgs
    {
        public PlayButtonPressedEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }

    public class SocialChallengeToastView : View
    {
        #pragma warning disable 649
        [SerializeField] private List<Transform> _playerProfileSpawnContainers;
        [SerializeField] private List<GameObject> _playerContainers;
        [SerializeField] private List<UILabel> _opponentNames;
        [SerializeField] private List<PurchaseButton> _purchaseButtons;
        [SerializeField] private UIButton _closeButton;
        [SerializeField] private UIButton _moreButton;
        [SerializeField] private Transform _headerContainer;
        #pragma warning restore

        internal event EventHandler CloseButtonPressed;
        internal event EventHandler MoreButtonPressed;
        internal event EventHandler<PlayButtonPressedEventArgs> PlayButtonPressed;

        internal List<Transform> PlayerProfileSpawnContainers { get { return _playerProfileSpawnContainers; } }
        /// <summary>
        /// Capacity comes from the spawn container list. SetPlayer indexes into the label, row and
        /// button lists, so each index must be valid in all of them.
        /// </summary>
        internal int SupportedPlayers { get { return _playerProfileSpawnContainers.Count; } }
        Cost EntryCost { get; set; }

        internal void Init(Cost entryCost)
        {
            RegisterEvents();
            BaseDepth = 800;

            for (int i = 0; i < _playerContainers.Count; ++i)
            {
                _playerContainers[i].SafeDeactivate();
            }

            EntryCost = entryCost;
        }

        // Turns after displaying the player on the toast
        internal void SetPlayer(int index, string matchText, bool ticket)
        {
            _opponentNames[index].text = matchText;
            _opponentNames[index].SafeActivate();

            _playerContainers[index].SafeActivate();
            // Without a ticket, the button's cost is set to null instead of the stored entry cost.
            _purchaseButtons[index].Cost = ticket ? EntryCost : null;

            UpdateHeaderPosition();
        }

        // Moves the header to the active position of the player item
        private void UpdateHeaderPosition()
        {
            GameObject latestActivePlayerContainer = null;
            // The scan stops at the first inactive row, so rows are meant to be filled from index
            // 0 upward. If rows 0 and 1 are active and row 2 is inactive, the header lines up with
            // row 1. If only row 1 is active, no row is found and an error is logged.
            foreach (var container in _playerContainers)
            {
                if (!container.activeSelf)
                {
                    break;
                }
                latestActivePlayerContainer = container;
            }

            if (_headerContainer == null || latestActivePlayerContainer == null)
            {
                WoFDebug.LogError("Somehow got to friend game toast with no player/game info");
                return;
            }

            var headerPos = _headerContainer.transform.localPosition;
            // Only the y coordinate changes; the header keeps its own x and z.
            _headerContainer.transform.localPosition = new Vector3(headerPos.x, latestActivePlayerContainer.transform.localPosition.y, headerPos.z);
        }

        void RegisterEvents()
        {
            _closeButton.RegisterOnClickDelegate(OnCloseButtonPressed);
            _moreButton.RegisterOnClickDelegate(OnMoreButtonPressed);

            for (int i = 0; i < _purchaseButtons.Count; ++i)
            {
                var button = _purchaseButtons[i];
                // Each delegate captures its own copy of the index. The for-loop variable i is
                // shared across iterations, so capturing it directly would give every button the
                // final loop count.
                int callbackPlayerIndex = i;
                button.Button.RegisterOnClickDelegateIfButtonNotNull(delegate { OnPlayButtonPressed(callbackPlayerIndex); });
            }
        }

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse { get { return View.HardwareBackButtonSupport.Ignore; } }
        /// <summary>
        /// Fetched with GetComponent on every access from this object, rather than from a
        /// serialized field.
        /// </summary>
        public override ISkippableIntroOutro IntroOutroAnimation { get { return GetComponent<UIAnimation>(); } }

        void OnCloseButtonPressed()
        {
            CloseButtonPressed.InvokeIfNotNull(this);
        }

        void OnMoreButtonPressed()
        {
            MoreButtonPressed.InvokeIfNotNull(this);
        }

        void OnPlayButtonPressed(int index)
        {
            PlayButtonPressed.InvokeIfNotNull(this, new PlayButtonPressedEventArgs(index));
        }
    }
}
