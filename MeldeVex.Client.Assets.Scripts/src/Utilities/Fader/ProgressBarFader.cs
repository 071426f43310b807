/*
 * Passes a fade fraction to a UIProgressBar as its value. If a sprite is assigned, it also swaps
 * that sprite's name between normal and filled. Reset fills in the bar from the same object when
 * the component is added or reset.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Fader
{
    public class ProgressBarFader : FaderBase
    {
        [SerializeField] UIProgressBar _progressBar;
        [SerializeField] UISprite _changeableSprite;
        [SerializeField] string _normalSpriteName;
        [SerializeField] string _filledSpriteName;

        void Reset()
        {
            _progressBar = _progressBar ?? GetComponent<UIProgressBar>();
        }
        
        protected override float Value
        {
            set
            {
                if (_progressBar != null)
                {
                    if (_changeableSprite != null)
                    {
                        // Only 1 or more counts as filled, so 0.999 still shows the normal sprite.
                        var newSpriteName = value < 1 ? _normalSpriteName : _filledSpriteName;
                        _changeableSprite.spriteName = newSpriteName;
                    }
                    _progressBar.value = value;
                }
            }
        }
    }
}
