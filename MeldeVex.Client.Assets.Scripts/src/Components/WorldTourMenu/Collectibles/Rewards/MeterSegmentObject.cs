/*
 * One segment of a meter: a fill sprite with an optional empty sprite, which swap visibility and
 * share width and draw depth. Segments start hidden in Awake, which shows the empty sprite if one
 * exists.
 */
using MeldeVex.Client.Assets.Scripts.Constants;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class MeterSegmentObject : MonoBehaviour
    {
        [SerializeField]
        private UISprite _fill;

        [SerializeField]
        private UISprite _empty;

        public int Width
        {
            get { return _fill.width; }
            // The empty sprite, when present, is kept the same width as the fill so the two line
            // up.
            set
            {
                _fill.width = value;
                if(_empty != null)
                {
                    _empty.width = value;
                }
            }
        }

        public float AspectRatio
        {
            get { return _fill.aspectRatio; }
        }

        private void Awake()
        {
            Show(false);
        }

        /// <summary>
        /// Depth defaults to 120 and is applied to both sprites on every call.
        /// </summary>
        public void Show(bool show, int depth = 120)
        {
            _fill.gameObject.SetActive(show);
            _fill.depth = depth;

            if (_empty != null)
            {
                _empty.gameObject.SetActive(!show);
                _empty.depth = depth;
            }
        }
    }
}
