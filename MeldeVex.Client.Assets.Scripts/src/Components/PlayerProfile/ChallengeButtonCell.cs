/*
 * A tooltip-enabled profile button whose sprite can be resized and moved to cover a container
 * widget. Its visibility and enabled state are driven by a ButtonState value.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Tooltip;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class ChallengeButtonCell : TooltipEnabledButton, IAdjustableProfileButton
    {
        [SerializeField]
        UISprite _buttonSprite;

        /// <summary>
        /// Copies the container's width, height and world position once, so it must be called again
        /// if the container changes.
        /// </summary>
        public void AdjustToContainer (UIWidget container)
        {
            _buttonSprite.width = container.width;
            _buttonSprite.height = container.height;
            _buttonSprite.transform.position = container.transform.position;
        }

        /// <summary>
        /// Hidden only deactivates the button and leaves IsEnabled unchanged. Any value not listed
        /// changes nothing.
        /// </summary>
        public void SetButtonState (ButtonState state)
        {
            switch (state) {
                case ButtonState.Hidden:
                    _button.SafeSetActive(false);
                    break;
                case ButtonState.Disabled:
                    _button.SafeSetActive(true);
                    IsEnabled = false;
                    break;
                case ButtonState.Enabled:
                    _button.SafeSetActive(true);
                    IsEnabled = true;
                    break;
                default:
                    break;
            }
        }
    }
}
