/*
 * Shows either a block or an unblock button depending on IsBlocked, and passes each press on as
 * its own event with this cell as the sender.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class PlayerProfileBlockButtonCell : MonoBehaviour
    {
        #region Pivate Properties

        [SerializeField]
        private UIButton _blockButton = null;

        [SerializeField]
        private UIButton _unblockButton = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// Write-only; exactly one of the two buttons ends up active for any value.
        /// </summary>
        public bool IsBlocked 
        {
            set
            {
                _blockButton.SafeSetActive(!value);
                _unblockButton.SafeSetActive(value);
            }
        }

        #endregion

        #region Events

        public event EventHandler BlockButtonPressed;

        public event EventHandler UnblockButtonPressed;

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// Clicks are wired in Awake, so the events can fire as soon as the component has awoken.
        /// </summary>
        private void Awake()
        {
            _blockButton.RegisterOnClickDelegateIfButtonNotNull(OnBlockButtonPressed);
            _unblockButton.RegisterOnClickDelegateIfButtonNotNull(OnUnblockButtonPressed);
        }

        #endregion

        #region InternalCallbacks

        private void OnBlockButtonPressed()
        {
            BlockButtonPressed.InvokeIfNotNull(this);
        }

        private void OnUnblockButtonPressed()
        {
            UnblockButtonPressed.InvokeIfNotNull(this);
        }

        #endregion
    }
}
