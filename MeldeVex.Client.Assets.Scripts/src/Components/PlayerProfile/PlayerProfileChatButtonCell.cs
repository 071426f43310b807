/*
 * A chat button for the profile that reports presses through ChatButtonPressed, can show a
 * notification count on an optional badge, and can be resized to fit a container widget supplied
 * through IAdjustableProfileButton.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class PlayerProfileChatButtonCell : MonoBehaviour, IAdjustableProfileButton
    {
        #region Private Properties

        [SerializeField]
        private UIButton _chatButton = null;

        [SerializeField]
        private UISprite _buttonSprite = null;

        [SerializeField]
        private NotificationBadgeCell _notificationBadge = null;

        #endregion

        #region Events

        public event EventHandler ChatButtonPressed;

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            _chatButton.RegisterOnClickDelegateIfButtonNotNull(OnChatButtonPressed);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// With no badge assigned the call does nothing; otherwise the value and the animation flag
        /// go straight to the badge.
        /// </summary>
        public void SetNotificationDisplayAmount(int value, bool playAnimation = true)
        {
            if (_notificationBadge != null)
            {
                _notificationBadge.SetNotificationDisplayAmount(value, playAnimation);
            }
        }

        #endregion

        #region InternalCallbacks

        private void OnChatButtonPressed()
        {
            ChatButtonPressed.InvokeIfNotNull(this);
        }

        #endregion

        #region IAdjustableProfilButton

        public void AdjustToContainer(UIWidget container)
        {
            // Copies the container's size and world position onto the sprite so the button covers
            // the container exactly.
            _buttonSprite.width = container.width;
            _buttonSprite.height = container.height;
            _buttonSprite.transform.position = container.transform.position;
        }

        public void SetButtonState(ButtonState state)
        {
            // Only Enabled shows the button; Hidden and Disabled both hide it, as this cell has no
            // separate disabled look.
            _chatButton.SafeSetActive(state == ButtonState.Enabled);
        }

        #endregion
    }
}
