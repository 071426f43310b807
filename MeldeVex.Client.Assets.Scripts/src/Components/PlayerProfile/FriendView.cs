/*
 * View for a single friend entry. It shows the friend's name and supplies the transform where the
 * controller attaches the avatar. It ignores hardware back, so the owning screen handles it.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class FriendView : View
    {
        [SerializeField]
        private Transform _playerAvatarTransform;

        [SerializeField]
        private UILabel _playerName;

        #region View Overrides

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse { get { return View.HardwareBackButtonSupport.Ignore; } }

        #endregion

        #region Properties

        /// <summary>
        /// FriendViewController parents the PlayerViewController avatar under this transform.
        /// </summary>
        internal Transform PlayerAvatarPosition { get { return _playerAvatarTransform; } }

        internal string PlayerName { set { _playerName.SafeSetText(value); } }

        #endregion

    }
}
