/*
 * An add-friend button for the profile with three states: hidden, request-sent, and enabled.
 * Presses of the button are reported through AddFriendButtonPressed. Through
 * IAdjustableProfileButton, the two button sprites can be fitted to a container widget.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class PlayerProfileFriendButtonCell : MonoBehaviour, IAdjustableProfileButton
    {
        #region Private Properties

        [SerializeField]
        private UIButton _addFriendButton = null;

        [SerializeField]
        private UISprite _addButtonSprite = null;

        [SerializeField]
        private UISprite _requestButtonSprite = null;

        [SerializeField]
        private GameObject _requestSentWidget = null;

        #endregion

        #region Events

        public event EventHandler AddFriendButtonPressed;

        #endregion

        #region MonoBehaviour

        void Awake()
        {
            _addFriendButton.RegisterOnClickDelegateIfButtonNotNull(OnAddFriendButtonPressed);
        }

        #endregion
        
        #region InternalCallbacks

        private void OnAddFriendButtonPressed()
        {
            AddFriendButtonPressed.InvokeIfNotNull(this);
        }

        #endregion
        
        #region IAdjustableProfilButton

        /// <summary>
        /// Both the add sprite and the request sprite get the container's size and world position,
        /// so either one fills the same area whichever is visible.
        /// </summary>
        public void AdjustToContainer(UIWidget container)
        {
            _addButtonSprite.width = container.width;
            _addButtonSprite.height = container.height;
            _addButtonSprite.transform.position = container.transform.position;

            _requestButtonSprite.width = container.width;
            _requestButtonSprite.height = container.height;
            _requestButtonSprite.transform.position = container.transform.position;
        }

        public void SetButtonState(ButtonState state)
        {
            // Each listed state sets both objects, so switching between them leaves nothing stale.
            switch (state)
            {
                case ButtonState.Hidden:
                    _requestSentWidget.SafeSetActive(false);
                    _addFriendButton.SafeSetActive(false);
                    break;

                case ButtonState.Disabled:
                    // Disabled swaps the button for the request-sent widget, so the same request
                    // can't be sent twice from here.
                    _requestSentWidget.SafeSetActive(true);
                    _addFriendButton.SafeSetActive(false);
                    break;

                case ButtonState.Enabled:                   
                    _requestSentWidget.SafeSetActive(false);
                    _addFriendButton.SafeSetActive(true);
                    break;
            }
        }


        #endregion
    }
}
