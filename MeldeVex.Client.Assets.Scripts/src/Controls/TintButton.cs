/*
 * Button that also tints its child widgets white when enabled and disabledColor when disabled.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls
{
    using static Utilities.ScreenUtils;

    public class TintButton : UIButton {

        private UIWidget[] _widgetsToTintWhenDisabled;

        public override bool isEnabled {
            get { return base.isEnabled; }
            set {
                base.isEnabled = value;
                var tintColor = isEnabled ? UnityEngine.Color.white : disabledColor;

                // Widgets are collected once, on the first change, so children added later are not
                // tinted.
                if (_widgetsToTintWhenDisabled == null) {
                    _widgetsToTintWhenDisabled = GetComponentsInChildren<UIWidget>();
                }
            
                UI.SetWidgetListColors(tintColor, _widgetsToTintWhenDisabled);
            }
        }
    }
}
