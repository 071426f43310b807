/*
 * Wraps one select-menu button: a main UIButton, a separate button shown only while disabled, a
 * label, and widgets that are tinted when disabled. SetState switches input on the main button's
 * collider and, unless quiet, also updates how the disabled state looks. Click delegates are
 * passed on to either the main button or the disabled button.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Select
{
    public class SelectButton : MonoBehaviour
    {

        #region Inspector Variables

        [SerializeField]
        private UIWidget[] _widgetsToTintWhenDisabled;
        [SerializeField]
        private UISprite _buttonHighlight;
        [SerializeField]
        private UISprite _buttonIcon;
        [SerializeField]
        private UIButton _button;
        [SerializeField]
        private UILabel _buttonLabel;
        [SerializeField]
        private UIButton _disabledButton;


        #endregion Inspector Variables

        #region Properties

        public string Label
        {
            set { _buttonLabel.SafeSetText(value); }
        }

        #endregion Properties

        #region Instance Methods

        public void SetState(bool isEnabled, bool quiet = false)
        {
            // The collider is set even when quiet is true, so input can be blocked or allowed
            // without changing the look; SelectView relies on this while it locks the menu.
            _button.GetComponent<Collider>().enabled = isEnabled;
            if (quiet)
                return;

            _button.isEnabled = isEnabled;
            _disabledButton.SafeSetActive(!isEnabled);
            // Enabled buttons use white and disabled ones use UISettings.DefaultDisabledColor; the
            // tint list is optional and is skipped when null.
            var color = isEnabled ? Color.white : UISettings.DefaultDisabledColor;
            if (_widgetsToTintWhenDisabled != null)
                ScreenUtils.UI.SetWidgetListColors(color, _widgetsToTintWhenDisabled);
        }

        public void RegisterOnClickDelegate(EventDelegate.Callback callback)
        {
            _button.RegisterOnClickDelegate(callback);
        }

        public void UnregisterOnClickDelegate(EventDelegate.Callback callback)
        {
            _button.UnregisterOnClickDelegate(callback);
        }

        /// <summary>
        /// Clicks on the disabled button still report a press for a disabled action; SelectView
        /// does this for the vowel and hint buttons.
        /// </summary>
        public void RegisterOnDisabledClickDelegate(EventDelegate.Callback callback)
        {
            _disabledButton.RegisterOnClickDelegateIfButtonNotNull(callback);
        }

        public void UnregisterOnDisabledClickDelegate(EventDelegate.Callback callback)
        {
            _disabledButton.UnregisterOnClickDelegateIfButtonNotNull(callback);
        }

        #endregion Instance Methods
    }
}
