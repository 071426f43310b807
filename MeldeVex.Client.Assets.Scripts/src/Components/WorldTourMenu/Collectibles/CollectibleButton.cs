/*
 * Drives a single collectible tile. SetupFromCollectible stores the collectible key as the button
 * value and writes the "owned/needed" label, tint, material and progress bar through
 * UpdateQuantity. It then lights one rarity marker and requests a normal or high-definition
 * texture, whose callback sets the final tint. The reveal animation can only fire before the first
 * setup finishes, because IsInitialised is set at the end of SetupFromCollectible. Later refreshes
 * go through UpdateQuantity, SetCompletedState or SetLockedState, and the owning screen starts the
 * intro, skip and reveal animations separately.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Fader;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles {
    public class CollectibleButton : GenericUiButton<string> {
        [SerializeField] private GameObject _scaleParent;

        [SerializeField] private UITexture _collectibleTexture;
        [SerializeField] private UILabel _amountLbl;

        [SerializeField] private GameObject[] _rarityOnMarkers;

        // Used for the 'unowned' material
        [SerializeField] private Material _unownedMaterial;

        // Prop entering the scene
        [SerializeField] private UIAnimation _transitionAnimation;

        // Hidden at first, animates in when they unlock the collectible
        [SerializeField] private UIAnimation _revealAnimation;

        [SerializeField] private SingleAnimation _skipAnimation;

        [SerializeField] private FaderBase _progressBarFader;

        /// <summary>
        /// Last quantity shown. It starts at 0, so the first setup with a positive count can
        /// trigger the reveal.
        /// </summary>
        int Quantity { get; set; }
        bool IsInitialised { get; set; }

        /// <summary>
        /// Scales the inner scale parent rather than the button root, so the owning grid can size
        /// the art without touching the button's own transform.
        /// </summary>
        public Vector3 ButtonParentLocalScale {
            get { return _scaleParent.transform.localScale; }
            set { _scaleParent.transform.localScale = value; }
        }

        public void SetupFromCollectible(Collectible collectible, bool reveal, bool highDef) {
            // The caller chooses the reveal tint, and the reveal animation is suppressed.
            SetupFromCollectible(collectible, collectible.OwnedCount(), reveal, false, highDef);
        }

        public void SetupFromCollectible(Collectible collectible) {
            // Tint follows ownership, with no reveal animation and the low-definition texture.
            SetupFromCollectible(collectible, collectible.OwnedCount(), collectible.IsOwned(), false);
        }

        public void SetupFromCollectible(Collectible collectible, int quantity, bool reveal,
            bool allowRevealAnimation = true, bool highDef = false, bool showProgressBar = false) {
            // CollectibleCollectionCell matches this key when it picks buttons to reveal.
            Value = collectible.Key;

            WoFDebug.Assert(gameObject != null && _amountLbl != null, "Something in the collectible button is null");

            UpdateQuantity(quantity, collectible.GetQuantityNeededForCollection(), allowRevealAnimation);

            SetRarityMarkers(collectible.Rarity);

            if (highDef) {
                // The texture callback may arrive after this method returns, but it always runs
                // after the UpdateQuantity call above. The reveal flag, not the quantity,
                // therefore decides the tint until a later UpdateQuantity.
                LocationAssetHelper.Instance.GetCollectibleTextureHighDef(collectible, (texture => {
                    HandleTextureReady(texture, reveal);
                }));
            }
            else {
                LocationAssetHelper.Instance.GetCollectibleTexture(collectible, (texture => {
                    HandleTextureReady(texture, reveal);
                }));
            }


            _progressBarFader.SafeSetActive(showProgressBar);
            IsInitialised = true;
        }

        public void UpdateQuantity(int quantity, int maxQuantity, bool allowRevealAnimation = true, bool animateProgressBar = false) {
            _amountLbl.text = string.Format("{0}/{1}", quantity, maxQuantity);

            // Plays only on a change from 0 to a positive count before IsInitialised is set, which
            // means during the first setup. Once the button is set up, a first copy only animates
            // through a direct PlayRevealAnimation call.
            if (allowRevealAnimation && !IsInitialised && Quantity == 0 && quantity > 0) {
                PlayRevealAnimation();
            }

            Quantity = quantity;

            // Owned items show untinted with the default material, while a zero quantity uses
            // DisabledColor and the unowned material.
            _collectibleTexture.color = quantity > 0 ? Color.white : DisabledColor;
            _collectibleTexture.material = quantity > 0 ? null : _unownedMaterial;

            // Fill fraction capped to 0..1: 3 of 5 gives 0.6, and 7 of 5 gives 1.
            float n = Mathf.Clamp01(quantity / (float)maxQuantity);

            if (_progressBarFader != null) {
                // An animated update only sets the target, while ForceT applies the value at once.
                if (animateProgressBar) {
                    _progressBarFader.TargetT = n;
                }
                else {
                    _progressBarFader.ForceT(n);
                }
            }
        }

        public void SetCompletedState(Collectible collectible) {
            int quantityToComplete = collectible.GetQuantityNeededForCollection();
            // Shows the full amount, for example 5/5 with a full bar, with no reveal animation.
            UpdateQuantity(quantityToComplete, quantityToComplete, false);
        }

        public void SetLockedState(Collectible collectible) {
            UpdateQuantity(0, collectible.GetQuantityNeededForCollection(), false);
        }
        
        private void HandleTextureReady(Texture texture, bool reveal) {
            // Guards against the texture callback arriving after the button has been destroyed.
            if(this.IsInvalidOrDestroyed()) return;
            // A null texture keeps the previous image, but the tint is still applied.
            if (texture != null) {
                _collectibleTexture.mainTexture = texture;
            }
            
            _collectibleTexture.color = reveal ? Color.white : DisabledColor;
            
        }

        public void PlayRevealAnimation() {
            if (_revealAnimation != null) {
                // Deferred to the end of the frame through GameManager rather than started
                // immediately.
                GameManager.Instance.DeferToEndOfFrame(_revealAnimation.PlayIntro);
            }
        }

        public void PlaySkippedAnimation(Action onComplete) {
            _skipAnimation.PlayIfNotNull(onComplete);
        }

        public void PlayIntroAnimation(Action onComplete = null) {
            if (_transitionAnimation == null) {
                // Without a transition animation the callback still runs, so callers waiting on it
                // carry on.
                onComplete.SafeCall();
                return;
            }

            _transitionAnimation.PlayIntro(onComplete);
        }

        private void SetRarityMarkers(Rarity rarity) {
            
            // Marker i stands for the i-th value of Enum.GetValues, which is ordered by underlying
            // value, and the array size must equal the enum size. With four rarities and the given
            // rarity third in that order, only marker 2 turns on.
            int rarityCount = Enum.GetValues(typeof(Rarity)).Length;
            WoFDebug.AssertFormatted(_rarityOnMarkers.Length == rarityCount, "There should be {0} rarity markers", rarityCount); 
            int indexToEnable = Array.IndexOf(Enum.GetValues(typeof(Rarity)), rarity);

            for (int i = 0; i < _rarityOnMarkers.Length; i++) {
                _rarityOnMarkers[i].SetActive(i == indexToEnable);
            }
        }
    }
}
