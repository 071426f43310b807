/*
 * Drives one letter tile cell through a crafting gacha sequence: a face-down fly-out tween from
 * the pack, a face-up reveal chosen by the tile's rarity, and an optional outro. Is2DLetterFlipped
 * is the shared visual switch: it toggles the back, face, rarity marker and label, and sets the
 * container rotation. Awake must run before the first unflip, because unflipping restores the
 * rotation captured there. The skip methods leave the tile in each phase's end state without
 * waiting for the tween or calling a callback.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Crafting;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Common.Enums;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.CraftingGacha
{
    public class LetterTileGachaCell : LetterTileCellBase
    {
        [SerializeField]
        [Header("Gacha letter")]
        private UIWidget _widget;

        [SerializeField]
        private GameObject _letterTileContainer;

        [SerializeField]
        private GameObject _letterTileBack;

        [Header("Animations")]
        [SerializeField]
        private Transform _animationContainer;

        [SerializeField]
        [Header("1. Crafting Gacha fly out animation")]
        private Vector3 _gachaFlyOutRotation;

        [SerializeField]
        [Tooltip("This is the coefficient that is needed to fine tune the automatically adjusted duration. Doesn't apply if adjustment is switched off.")]
        private float _gachaFlyOutVelocity = 0.001f;

        [SerializeField]
        private bool _adjustGachaFlyOutDuration;

        [SerializeField]
        private TweenAnimatic _gachaFlyOutTweenAnimatic;

        [SerializeField]
        [Header("2. Crafting Gacha reveal animation")]
        private SingleAnimation _commonGachaRevealAnimation;

        [SerializeField]
        private SingleAnimation _uncommonGachaRevealAnimation;

        [SerializeField]
        private SingleAnimation _rareGachaRevealAnimation;

        [SerializeField]
        private SingleAnimation _epicGachaRevealAnimation;

        [SerializeField]
        private SingleAnimation _legendaryGachaRevealAnimation;

        [SerializeField]
        private SingleAnimation _exoticGachaRevealAnimation;

        [Header("3. Outro Animation")]
        [SerializeField]
        private AnimaticCollection _outroAnimaticCollection;

        /// <summary>
        /// Backing field for Is2DLetterTileActive. It is read again by the deferred end-of-frame
        /// callback, not only when set.
        /// </summary>
        private bool _is2DLetterTileActive;

        public Rect? WidgetRect
        {
            get
            {
                // Null means the cell has no widget, so callers must handle a missing rect.
                if (_widget == null) return null;

                var widgetPosition = _widget.transform.position;
                var widgetSize = _widget.localSize;

                // The Vector3 position converts to Vector2, dropping z. The rect's corner is the
                // widget's world position and its size is the widget's local size.
                return new Rect(widgetPosition, widgetSize);
            }
        }

        /// <summary>
        /// Vector3.zero until Awake sets it, so unflipping before Awake would turn the container to
        /// zero rotation.
        /// </summary>
        private Vector3 OriginalRotation
        {
            get;
            set;
        }

        public bool Is2DLetterTileActive
        {
            private get
            {
                return _is2DLetterTileActive;
            }
            set
            {
                _is2DLetterTileActive = value;
                _letterTileContainer.SafeSetActive(value);
                if (value)
                {
                    // The flag is read again at end of frame. If it was set false later in the
                    // same frame, RewardFx is left as it is. Setting the flag false never shows
                    // RewardFx again.
                    GameManager.Instance.DeferToEndOfFrame(() =>
                    {
                        if (Is2DLetterTileActive)
                        {
                            RewardFx.SafeSetActive(false);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// True shows the back face and turns the container to the fly-out rotation. False shows
        /// the face and restores the rotation captured in Awake. The rarity sprite only appears for a
        /// rarity other than Common, which has no marker.
        /// </summary>
        public bool Is2DLetterFlipped
        {
            set
            {
                _letterTileBack.SafeSetActive(value);
                LetterTileSprite.SafeSetActive(!value);
                LetterRaritySprite.SafeSetActive(Rarity != IngredientRarity.Common && !value);
                LetterLabel.SafeSetActive(!value);

                _animationContainer.eulerAngles = value ? _gachaFlyOutRotation : OriginalRotation;
            }
        }
        
        /// <summary>
        /// Falls back to the common reveal for Common and any unlisted rarity. The result
        /// can still be null if that rarity's animation is unassigned.
        /// </summary>
        private SingleAnimation CraftingGachaRevealAnimation
        {
            get
            {
                // Starts from the common reveal, so Common and any rarity not listed below keep
                // this value.
                SingleAnimation animation = _commonGachaRevealAnimation;
                switch (Rarity)
                {
                    case IngredientRarity.Uncommon:
                        animation = _uncommonGachaRevealAnimation;
                        break;

                    case IngredientRarity.Rare:
                        animation = _rareGachaRevealAnimation;
                        break;

                    case IngredientRarity.Epic:
                        animation = _epicGachaRevealAnimation;
                        break;

                    case IngredientRarity.Legendary:
                        animation = _legendaryGachaRevealAnimation;
                        break;

                    case IngredientRarity.Exotic:
                        animation = _exoticGachaRevealAnimation;
                        break;

                    case IngredientRarity.Common:
                    default:
                        break;
                }

                return animation;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Captured before any flip, while the container still has its authored rotation.
            OriginalRotation = _animationContainer.eulerAngles;
        }

        /// <summary>
        /// The tile turns face-down and flies from the pack, given in this cell's local space, to
        /// its place. With duration adjustment on, a tile that starts farther away flies longer.
        /// </summary>
        public void PlayCraftingGachaFlyOutAnimation(Vector3 relativePackPosition, Action onComplete)
        {
            Is2DLetterFlipped = true;
            // The start is set before the duration is adjusted, because the adjustment measures
            // from this start to the tween's end.
            _gachaFlyOutTweenAnimatic.SetStartLocalPosition(relativePackPosition);

            if (_adjustGachaFlyOutDuration)
            {
                // Example: with the pack 400 units from the end position and a factor of 0.001,
                // the tween time becomes 0.4.
                AdjustAnimationDuration(_gachaFlyOutTweenAnimatic, relativePackPosition, _gachaFlyOutTweenAnimatic.GetEndLocalPosition(), _gachaFlyOutVelocity);
            }

            _gachaFlyOutTweenAnimatic.Play(onComplete);
        }

        /// <summary>
        /// Shows the face and plays the reveal for the tile's rarity. Without a reveal animation
        /// the tile completes at once.
        /// </summary>
        public void PlayCraftingGachaRevealAnimation(Action onComplete)
        {
            Is2DLetterFlipped = false;

            // The property is evaluated again below; each evaluation reads the current Rarity.
            if (CraftingGachaRevealAnimation != null)
            {
                CraftingGachaRevealAnimation.Play(onComplete);
            }
            else
            {
                // Completion is still reported when there is no reveal, so a caller waiting on the
                // callback carries on.
                onComplete.SafeCall();
            }
        }

        public void SkipCraftingGachaFlyOutAnimation()
        {
            // Only the end-state visuals are set. The tween is neither played nor moved to its
            // end, and no completion callback runs.
            Is2DLetterFlipped = true;
        }

        public void SkipCraftingGachaRevealAnimation()
        {
            Is2DLetterFlipped = false;
            if (CraftingGachaRevealAnimation != null)
            {
                // Jumps the reveal to its last frame. This path passes no completion callback.
                CraftingGachaRevealAnimation.JumpToEnd();
            }
        }

        private void AdjustAnimationDuration(TweenAnimatic animatic, Vector3 startPosition, Vector3 endPosition, float speedFactor)
        {
            var animationDistance = Vector3.Distance(startPosition, endPosition);
            // Duration is distance multiplied by the factor, so it grows linearly with how far the
            // tile flies.
            animatic.SetTime(animationDistance * speedFactor);
        }

        internal void PlayOutroAnimation()
        {
            if(_outroAnimaticCollection != null)
            {
                // Played with a null callback, so nothing is told when the outro ends.
                _outroAnimaticCollection.PlayOutros(null);
            }
        }
    }
}
