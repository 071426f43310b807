/*
 * Blinking cursor marker placed on a board tile: it starts hidden, and blinking toggles its
 * background renderer in a coroutine loop until Hide stops every coroutine on the component.
 */
using UnityEngine;

using System.Collections;

namespace MeldeVex.Client.Assets.Scripts.Components.Board
{
    public class CursorTile : MonoBehaviour
    {
        [SerializeField]
        private Renderer _backgroundRenderer;
        [SerializeField]
        private float _offLength = 0.35f;
        [SerializeField]
        private float _onLength = 0.35f;

        private void Awake()
        {
            Hide();
        }

        public void Hide()
        {
            // Stopping coroutines first ends any blink loop, which would otherwise switch the
            // renderer back on.
            StopAllCoroutines();
            SetVisible(false);
        }

        public void MoveToTile(BoardTile tile)
        {
            transform.position = tile.transform.position;
        }

        public void BlinkAtTile(BoardTile tile)
        {
            MoveToTile(tile);

            StartBlinking();
        }

        public void StartBlinking()
        {
            // Stops any earlier loop so at most one blink runs; with both lengths at 0.35 seconds,
            // one on-off cycle lasts 0.7 seconds.
            StopAllCoroutines();
            
            StartCoroutine(Co_Blink());
        }

        IEnumerator Co_Blink()
        {
            while (true)
            {
                SetVisible(true);
                yield return new WaitForSeconds(_onLength);
                SetVisible(false);
                yield return new WaitForSeconds(_offLength);
            }
        }

        void SetVisible(bool visible)
        {
            _backgroundRenderer.transform.localPosition = Vector3.zero;
            _backgroundRenderer.enabled = visible;
        }
    }
}
