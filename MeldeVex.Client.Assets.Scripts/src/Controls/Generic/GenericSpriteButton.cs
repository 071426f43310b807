/*
 * A button whose icon sprite is resized to a fixed fraction of its background, 0.7 by default,
 * whenever the button is resized.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls.Generic {
    using UnityEngine;

    public class GenericSpriteButton<T> : GenericUiButton<T> {
        [SerializeField]
        private UISprite _sprite;

        [SerializeField]
        private float _spriteSizeRelativeToBackground = 0.7f;

        public virtual void SetSpriteName(string name) {
            _sprite.spriteName = name;
        }

        public override void Resize(int w, int h) {
            base.Resize(w, h);

            _sprite.SetDimensions(Mathf.RoundToInt(w * _spriteSizeRelativeToBackground), Mathf.RoundToInt(h * _spriteSizeRelativeToBackground));
        }
    }
}
