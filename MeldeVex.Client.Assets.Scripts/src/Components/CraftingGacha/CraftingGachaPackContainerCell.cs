/*
 * Drives the pack visual inside the opening animation. It exposes the container's world position,
 * accepts the pack texture, and plays intro and outro animatics through an AnimaticCollection. The
 * outro can first rescale the listed tween animatics to a duration the caller gives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using static MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.AnimationExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;

namespace MeldeVex.Client.Assets.Scripts.Components.CraftingGacha
{
    public class CraftingGachaPackContainerCell : MonoBehaviour
    {

        #region Internal data

        [SerializeField] private Transform _packContainer;
        [SerializeField] private UITexture _packTexture;

        [SerializeField] private AnimaticCollection _animaticCollection;
        [Header("Outro tween animatics")]
        [SerializeField] private List<TweenAnimatic> _outroTweeenAnimatics;
        [SerializeField] private bool _adjustOutroTweenAnimaticsDuration;
        [Tooltip("This is the coefficient that is needed to fine tune the automatically adjusted duration. Doesn't apply if adjustment is switched off.")]
        [SerializeField] private float _outroTweenAnimaticsDurationMultiplier = 1f;

        #endregion

        #region Animations

        /// <summary>
        /// World-space position, read from Transform.position.
        /// </summary>
        internal Vector3 PackContainerPosition { get { return _packContainer.position; } }

        /// <summary>
        /// A null texture is ignored and the current texture is kept.
        /// </summary>
        internal Texture PackTexture { set { if (value != null) { _packTexture.SafeSetTexture(value); } } }

        internal void PlayIntroAnimations(Action onComplete = null)
        {
            _animaticCollection.PlayIntros(onComplete);
        }

        internal void PlayOutroAnimations(float duration, Action onComplete = null)
        {
            if (_adjustOutroTweenAnimaticsDuration)
            {
                foreach (var animatic in _outroTweeenAnimatics)
                {
                    // Each tween gets duration × multiplier; for example, 0.8 s × 1.5 gives 1.2 s.
                    // This is set before PlayOutros starts them.
                    animatic.SetTime(duration * _outroTweenAnimaticsDurationMultiplier);
                }
            }
            _animaticCollection.PlayOutros(onComplete);
        }
        #endregion
    }
}
