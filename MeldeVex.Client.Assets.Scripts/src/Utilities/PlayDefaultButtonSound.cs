/*
 * Plays a button sound chosen by ButtonType when NGUI press and click messages reach its object,
 * at the moment chosen by TriggerType. OnPress and OnClick decide whether the trigger matches.
 * CanPlay requires the component and any UIButton to be enabled, and Play maps the type to an
 * effect clip.
 */
namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Components.Audio;
    using MeldeVex.Client.Assets.Scripts.Constants;

    /// <summary>
    /// When attached to any UIButton, this Component plays the proper sound whenever that button is pressed.
    /// </summary>
    public class PlayDefaultButtonSound : MonoBehaviour
    {
        public enum ButtonType
        {
            Normal,
            Keyboard,
            Back,
            Tab
        }

        public enum TriggerType
        {
            //Newer UI buttons use OnPress behaviour which follows to traditional button behaviour below
            OnClick,
            OnPress,
            OnRelease
        }

        [SerializeField]
        private ButtonType _buttonType;
        public ButtonType ButtonSoundType { get { return _buttonType; } set { _buttonType = value; } }

        [SerializeField]
        private TriggerType _triggerType = TriggerType.OnPress;

        /// <summary>
        /// Holds the last press state seen in OnPress mode, so repeated messages with the same
        /// state are ignored.
        /// </summary>
        private bool _isPressed;
        
        //For enabled state check
        UIButton _button;
        void Awake()
        {
            _button = GetComponent<UIButton>();
        }

        bool CanPlay
        {
            get
            {
                if (!enabled) return false;
                // With no UIButton on the object, only this component's own enabled flag matters.
                return _button == null || (_button.isEnabled && _button.enabled);
            }
        }

        void OnPress(bool isPressed)
        {
            if (_triggerType == TriggerType.OnPress)
            {
                // Only OnPress mode deduplicates, so in OnRelease mode every release message can
                // play a sound.
                if (_isPressed == isPressed) return;
                _isPressed = isPressed;
            }

            if (CanPlay)
            {
                // OnPress mode plays on the press-down message and OnRelease mode on the release
                // message, while OnClick mode never plays here.
                if ((isPressed && _triggerType == TriggerType.OnPress) ||
                    (!isPressed && _triggerType == TriggerType.OnRelease))
                    Play();
            }
        }
        
        void OnClick()
        {
            if (CanPlay && _triggerType == TriggerType.OnClick) Play();
        }

        private void Play()
        {
            // Each button type maps to one effect clip, and a value outside the four cases plays
            // nothing.
            switch (ButtonSoundType)
            {
                case ButtonType.Normal:
                    AudioManager.Instance.PlaySound(AudioClipName.Effects.ButtonClick);
                    break;

                case ButtonType.Keyboard:
                    AudioManager.Instance.PlaySound(AudioClipName.Effects.ButtonKeyboard);
                    break;

                case ButtonType.Back:
                    AudioManager.Instance.PlaySound(AudioClipName.Effects.ButtonBack);
                    break;

                case ButtonType.Tab:
                    AudioManager.Instance.PlaySound(AudioClipName.Effects.ButtonTab);
                    break;
            }
        }
    }
}
