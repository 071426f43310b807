/*
 * Fades the child renderers of a scroll panel by writing a shader alpha property from where each
 * renderer sits inside the panel's clip region, ramping from 0 at an edge to 1 across the panel's
 * clip softness. Start caches the renderers whose material has that property, hooks the scroll
 * view's drag start and stop events, and sets alpha once. After that, Update recomputes alpha only
 * while a drag or a spring animation is moving the content. The renderer list is cached, so
 * RefreshRenderersList must be called again when children are added.
 */
using System.Linq;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities.ScrollParticlesSoftFader
{
    public class ScrollParticlesSoftClipper : MonoBehaviour
    {
        [SerializeField] private UIPanel _scrollPanel;
        [SerializeField] private UIScrollView _scrollView;

        private SpringPanel _springPanel;

        [SerializeField] private string _materialAlphaPropertyName = "_AlphaSlider";

        /// <summary>
        /// Looked up lazily from the scroll view and kept once found.
        /// </summary>
        private SpringPanel SpringPanel
        {
            get
            {
                if (_springPanel == null && _scrollView != null)
                {
                    _springPanel = _scrollView.GetComponent<SpringPanel>();
                }

                return _springPanel;
            }
        }

        // Name of shader property that represents alpha
        private string MaterialAlphaPropertyName
        {
            get { return _materialAlphaPropertyName; }
        }

        private bool IsScrollDragging { get; set; }

        // Spring pass can start before touch ended
        private bool IsSpringMoving
        {
            // Counts as moving while the spring component is enabled, so alpha keeps updating
            // after the finger lifts and the content springs back.
            get { return SpringPanel != null && SpringPanel.isActiveAndEnabled; }
        }

        private bool IsScrollMoving
        {
            get { return IsScrollDragging || IsSpringMoving; }
        }

        private Renderer[] EffectRenderers { get; set; }

        private void Reset()
        {
            _scrollPanel = GetComponent<UIPanel>();
            _scrollView = GetComponent<UIScrollView>();
        }

        private void Start()
        {
            RefreshRenderersList();

            if (_scrollView != null)
            {
                // Subscribe to setting changed update flag
                _scrollView.onDragStarted += () => IsScrollDragging = true;
                _scrollView.onStoppedMoving += () => IsScrollDragging = false;
            }

            UpdateRenderersAlpha();
        }

        public void RefreshRenderersList()
        {
            // Passing true also collects inactive children. Reading Renderer.material gives each
            // renderer its own material instance, so alpha set on one renderer does not change the
            // others.
            EffectRenderers = GetComponentsInChildren<Renderer>(true)
                .Where(r => r.material.HasProperty(MaterialAlphaPropertyName))
                .ToArray();
        }

        private void Update()
        {
            if (IsScrollMoving)
            {
                UpdateRenderersAlpha();
            }
        }

        public void UpdateRenderersAlpha()
        {
            // Bottom-left corner of the clip region in panel space, found as the clip centre minus
            // half the size. For example, a centre of (0,0) with size 400x200 gives (-200,-100).
            Vector3 targetOffset = _scrollPanel == null
                ? Vector3.zero
                : new Vector3(
                    _scrollPanel.finalClipRegion.x - _scrollPanel.width*0.5f,
                    _scrollPanel.finalClipRegion.y - _scrollPanel.height*0.5f);

            Vector2 clipSoftness = _scrollPanel == null ? Vector2.zero : _scrollPanel.clipSoftness;

            var visibleRenderers = EffectRenderers.Where(RenderersFilterFunction);

            foreach (var r in visibleRenderers)
            {
                float alpha = GetAlphaForPosition(r.transform.position, targetOffset, clipSoftness);
                SetRendererAlpha(r, alpha);
            }
        }

        private bool RenderersFilterFunction(Renderer renderer)
        {
            return renderer != null && renderer.gameObject.activeInHierarchy && renderer.enabled;
        }

        private void SetRendererAlpha(Renderer renderer, float alpha)
        {
            if (renderer == null)
            {
                return;
            }

            renderer.material.SetFloat(MaterialAlphaPropertyName, alpha);
        }

        private float GetAlphaForPosition(Vector3 position, Vector3 targetOffset, Vector2 clipSoftness)
        {
            if (_scrollPanel == null)
            {
                return 1;
            }

            // Moves the renderer into panel space, then shifts it so the clip region spans
            // 0..width and 0..height.
            Vector3 offsetPos = _scrollPanel.transform.InverseTransformPoint(position) - targetOffset;

            float alphaX = GetAlphaForAxis(offsetPos.x, 0, _scrollPanel.width, clipSoftness.x);
            float alphaY = GetAlphaForAxis(offsetPos.y, 0, _scrollPanel.height, clipSoftness.y);

            // The smaller value wins, so a renderer near any edge fades by its closest edge.
            return Mathf.Min(alphaX, alphaY);
        }

        /// <summary>
        /// Returns 0 on or outside the bounds, a linear ramp inside the softness band, and 1
        /// elsewhere. With width 400 and softness 50, position 25 gives 0.5, 380 gives 0.4 and 200
        /// gives 1. With softness 0, neither ramp branch is taken, so there is no division by zero.
        /// </summary>
        private float GetAlphaForAxis(float targetAxisPos, float minAxisPos, float maxAxisPos, float axisSoftness)
        {
            if (targetAxisPos > minAxisPos && targetAxisPos < maxAxisPos)
            {
                if (targetAxisPos < minAxisPos + axisSoftness)
                {
                    return (targetAxisPos - minAxisPos)/axisSoftness;
                }
                if (targetAxisPos > maxAxisPos - axisSoftness)
                {
                    return (maxAxisPos - targetAxisPos)/axisSoftness;
                }

                return 1;
            }

            return 0;
        }
    }
}
