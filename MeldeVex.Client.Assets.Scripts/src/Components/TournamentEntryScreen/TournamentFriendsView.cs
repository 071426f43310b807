/*
 * Holds a fixed set of friend profile slots, each with a root object, a button and a rank label,
 * plus a label shown when no friend is listed. The controller reads SupportedPlayers and
 * ProfileRoots to attach one child controller per slot, calls SetPlayer for each filled slot, then
 * sets ActivePlayers to the filled count. Each button raises ProfileButtonPressed with its own
 * slot index.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Components.EventLobby;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    public class TournamentFriendsView : View
    {
        [SerializeField]
        private Transform _emptyListLabel;
        /// <summary>
        /// These three lists are matched by index; ActivePlayers and SetPlayer index buttons and
        /// labels by root index, so each needs at least as many entries as _profileRoots.
        /// </summary>
        [SerializeField]
        private List<GameObject> _profileRoots;
        [SerializeField]
        private List<UIButton> _profileButtons;
        [SerializeField]
        private List<UILabel> _profileLabels;

        internal event EventHandler<ProfileButtonPressedArgs> ProfileButtonPressed;

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return View.HardwareBackButtonSupport.Ignore;
            }
        }

        /// <summary>
        /// The slot count is the number of profile roots.
        /// </summary>
        internal int SupportedPlayers
        {
            get
            {
                return _profileRoots.Count;
            }
        }

        internal List<GameObject> ProfileRoots
        {
            get
            {
                return _profileRoots;
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            // Every slot starts hidden until SetPlayer activates it.
            foreach (var root in _profileRoots)
            {
                root.SafeDeactivate();
            }

            for (int i = 0; i < _profileButtons.Count; i++)
            {
                // A for loop shares a single variable across all iterations, so without this copy
                // every click closure would report _profileButtons.Count instead of its own slot.
                int index = i;
                _profileButtons[i].RegisterOnClickDelegate(() =>
                {
                    OnProfileButtonPressed(index);
                });
            }
        }

        /// <summary>
        /// Buttons at index below the value are shown, the rest hidden with their slots; zero
        /// shows only the empty-list label.
        /// </summary>
        internal int ActivePlayers
        {
            set
            {
                _emptyListLabel.SafeSetActive(value == 0);

                for (int i = 0; i < _profileRoots.Count; i++)
                {
                    _profileButtons[i].SafeSetActive(i < value);
                    if (i >= value)
                    {
                        _profileRoots[i].SafeDeactivate();
                    }
                }
            }
        }

        /// <summary>
        /// Activates the slot but never deactivates it; ActivePlayers hides the unused slots.
        /// </summary>
        internal void SetPlayer(int index, string rankDesc)
        {
            _profileRoots[index].SafeActivate();

            _profileLabels[index].text = rankDesc;
        }

        private void OnProfileButtonPressed(int index)
        {
            // Raises the event with the slot index of the button that was pressed.
            ProfileButtonPressed.InvokeIfNotNull(this, new ProfileButtonPressedArgs(index));
        }
    }
}
