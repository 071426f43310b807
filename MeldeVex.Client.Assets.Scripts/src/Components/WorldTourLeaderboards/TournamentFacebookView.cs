/*
 * NGUI view for the tournament friends panel. It shows either a Facebook login incentive or a row
 * of friend profile slots, and reports slot clicks by index. The three serialized lists are
 * parallel, so index i in roots, buttons and labels is one slot. ActivePlayers walks the roots and
 * indexes the buttons, so the buttons list needs at least as many entries as the roots. Slots
 * start deactivated in OnAwake, SetPlayer shows them, and ActivePlayers hides those beyond the
 * count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Components.EventLobby;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using ObjectExtensions = MeldeVex.Client.Assets.Scripts.Extensions.ObjectExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class TournamentFacebookView : FacebookLoginViewBase
    {
        [SerializeField] private LoginButton _facebookButton;
        [SerializeField] private UILabel _descriptionLabel;
        [SerializeField] private UISprite _commodityIcon;
        [SerializeField] private Transform _emptyListLabel;
        [SerializeField] private Transform _incentiveParent;
        [SerializeField] private Transform _friendListParent;

        [SerializeField] private List<GameObject> _profileRoots;
        [SerializeField] private List<UIButton> _profileButtons;
        [SerializeField] private List<UILabel> _profileLabels;

        internal event EventHandler<ProfileButtonPressedArgs> ProfileButtonPressed;

        /// <summary>
        /// The incentive and the friend list are always toggled opposite to each other.
        /// </summary>
        internal bool ShowingIncentive
        {
            set
            {
                _incentiveParent.SafeSetActive(value);
                _friendListParent.SafeSetActive(!value);
            }
        }

        /// <summary>
        /// The number of slots is the roots count, so callers should not show more players than
        /// this.
        /// </summary>
        internal int SupportedPlayers
        {
            get { return _profileRoots.Count; }
        }

        internal List<GameObject> ProfileRoots
        {
            get { return _profileRoots; }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            _facebookButton.Value = LoginButtonType.Facebook;
            _facebookButton.ButtonClickHandler += LoginButtonPressedHandler;

            foreach (GameObject profileRoot in _profileRoots)
            {
                profileRoot.SafeDeactivate();
            }

            for (int i = 0; i < _profileButtons.Count; i++)
            {
                // A per-iteration copy is needed because a for loop variable is shared across
                // closures; without it every button would report _profileButtons.Count.
                int index = i;
                _profileButtons[i].RegisterOnClickDelegate(() => { OnProfileButtonPressed(index); });
            }
        }

        /// <summary>
        /// The setter ignores its value, so Google authentication state has no effect on this view.
        /// </summary>
        internal override bool IsGoogleAuthenticated { set {} }

        internal string CommodityIcon
        {
            set
            {
                // The icon reference is optional and is skipped when not assigned.
                if (_commodityIcon != null)
                {
                    _commodityIcon.spriteName = value;
                }
            }
        }

        internal string LabelText
        {
            set
            {
                _descriptionLabel.SafeSetText(value);
            }
        }

        internal int ActivePlayers
        {
            set
            {
                // Example: value 2 with 4 slots hides the empty label, keeps buttons 0-1, and
                // hides buttons 2-3 and deactivates roots 2-3. Roots 0-1 are left as they are for
                // SetPlayer. Value 0 shows the empty label.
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

        internal void SetLabelActive(bool value)
        {
            _descriptionLabel.SafeSetActive(value);
        }

        internal override void ForceGuest()
        {
            // not implemented
        }

        /// <summary>
        /// The index must be within both the roots and the labels lists.
        /// </summary>
        internal void SetPlayer(int index, string rankDesc)
        {
            _profileRoots[index].SafeActivate();
            _profileLabels[index].text = rankDesc;
        }

        private void OnProfileButtonPressed(int index)
        {
            // Sends the clicked slot's index, captured in OnAwake, to subscribers.
            ObjectExtensions.InvokeIfNotNull(ProfileButtonPressed, this, new ProfileButtonPressedArgs(index));
        }
    }
}
