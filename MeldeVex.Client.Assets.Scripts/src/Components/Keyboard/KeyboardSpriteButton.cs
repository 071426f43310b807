/*
 * Keyboard key button holding a character value; assigning the value swaps in solve or delete
 * artwork. Touch events from the attached UIEventTrigger drive press highlighting across keys, so
 * a finger can slide over the keyboard. Drag-over and drag-out toggle the pressed and normal
 * states, and releasing over a different key forwards the click to that key. All press handling is
 * gated on the flag set through SetEnabled.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Controls.Generic;

namespace MeldeVex.Client.Assets.Scripts.Components.Keyboard
{
    [RequireComponent(typeof (UIEventTrigger), typeof (Collider))]
    public class KeyboardSpriteButton : GenericSpriteButton<char>
    {
        public static string SolveButtonSpriteName = "keyboard_button_solve";
        public static string DeleteButtonSpriteName = "keyboard_button_backspace";
        public static string DeleteButtonBGName = "keyboard_delete";
        public static string DeleteButtonBGPressedName = "keyboard_delete_pressed";
        public static string DeleteButtonBGDisabledName = "keyboard_delete_disabled";

        private UIEventTrigger EventTrigger { get; set; }
        /// <summary>
        /// False until SetEnabled is first called, so drag and click handling stay inert until
        /// then.
        /// </summary>
        private bool IsEnabled { get; set; }

        public override char Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;
                SetIcon(base.Value);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            EventTrigger = GetComponent<UIEventTrigger>();
            // The delegate finds its handler by name, so the string must keep matching the
            // OnRelease method.
            EventTrigger.onRelease.Add(new EventDelegate(this, "OnRelease"));
        }

        public override void SetEnabled(bool isEnabled)
        {
            IsEnabled = isEnabled;
            base.SetEnabled(isEnabled);
        }

        /// <summary>
        /// Characters other than delete and solve leave the sprite unchanged; only delete also
        /// swaps the pressed and disabled backgrounds.
        /// </summary>
        private void SetIcon(char other)
        {
            if (other.Equals(KeyboardModel.DELETE_CHAR))
            {
                SetSpriteName(DeleteButtonSpriteName);
                _button.disabledSprite = DeleteButtonBGDisabledName;
                _button.pressedSprite = DeleteButtonBGPressedName;
            }
            else if (other.Equals(KeyboardModel.SOLVE_CHAR))
            {
                SetSpriteName(SolveButtonSpriteName);
            }
        }

        protected override void OnRelease()
        {
            base.OnRelease();
            // Releasing over another key sends that key OnClick. DontRequireReceiver avoids an
            // error when the hovered object has no such handler.
            if (UICamera.hoveredObject != null && UICamera.hoveredObject != gameObject)
            {
                UICamera.hoveredObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }

        protected override void OnDragOver()
        {
            if (IsEnabled)
            {
                _button.SetState(UIButtonColor.State.Pressed, true);
                base.OnDragOver();
            }
        }

        protected override void OnDragOut()
        {
            if (IsEnabled)
            {
                _button.SetState(UIButtonColor.State.Normal, true);
                base.OnDragOut();
            }
        }

        public override void OnClick()
        {
            if (IsEnabled)
            {
                // Clears the pressed highlight that drag-over left before passing the click on.
                _button.SetState(UIButtonColor.State.Normal, true);
                base.OnClick();
            }
        }
    }
}
