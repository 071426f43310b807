/*
 * Keeps every child renderer drawn just in front of or behind a UIWidget. It does this by setting
 * their material render queue to the widget's draw call queue plus or minus one, checked each time
 * this object is about to render. For example, a queue of 3000 gives 3001 for FRONT and 2999 for
 * BACK.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
    public class RenderQueueModifier : MonoBehaviour
    {
        public enum RenderType
        {
            FRONT,
            BACK
        }

        public UIWidget m_target;
        public RenderType m_type;

        private Renderer[] _renderers;
        private int        _lastQueue;

        void Start()
        {
            CollectRenderers();
        }

        void CollectRenderers()
        {
            _renderers = GetComponentsInChildren<Renderer>();
        }

        public void ResetRenderers()
        {
            _renderers = null;
            _lastQueue = 0;
        }

        void OnWillRenderObject()
        {
            if (m_target == null || m_target.drawCall == null) return;

            if (_renderers == null)
            {
                CollectRenderers();
            }

            int queue = m_target.drawCall.renderQueue;
            queue    += (m_type == RenderType.FRONT) ? 1 : -1;
            // Writes only when the queue changes; ResetRenderers sets _lastQueue to 0 to force a
            // rewrite.
            if (_lastQueue != queue)
            {
                _lastQueue = queue;
                for (int ii = 0; ii < _renderers.Length; ++ii)
                {
                    _renderers[ii].material.renderQueue = _lastQueue;
                }
            }
        }
    }
}
