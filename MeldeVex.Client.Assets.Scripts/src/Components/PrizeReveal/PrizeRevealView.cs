/*
 * View for a prize reveal: write-only properties let its controller set the prize texture, the
 * caption, the box style and an optional letter tile. PlayIntroAnimations plays the attached UI
 * animation and hands it the caller's completion.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Crafting;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PrizeReveal
{
    public class PrizeRevealView : View
    {
        [SerializeField]
        private MeshRenderer _prizeRenderer = null;
        [SerializeField]
        private UnityEngine.Transform _letterParent = null;
        [SerializeField]
        private LetterTileCell _letterTileCellPrefab = null;
        [SerializeField]
        private UIAnimation _animation = null;
        [SerializeField]
        private TextMesh _textMesh = null;
        [SerializeField]
        private GameObject _commonPrizeBoxBase = null;
        [SerializeField]
        private GameObject _buffPrizeBoxBase = null;

        /// <summary>
        /// Hardware back presses are ignored while this view is shown.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        internal MeldeVex.Client.Assets.Scripts.Models.Commodities.Ingredient Letter
        {
            // Each non-null value instantiates a new tile under the letter parent, given the
            // ingredient's name and rarity; null adds nothing.
            set
            {
                if(value != null)
                {                   
                    LetterTileCell letterTileCell = _letterTileCellPrefab.InstantiateWithParent<LetterTileCell>(_letterParent);
                    letterTileCell.Letter = value.Name;
                    letterTileCell.Rarity = value.Rarity;
                }
            }
        }

        internal bool IsBuffPrize
        {
            // Exactly one of the two box bases is active: true shows the buff base, false the
            // common one.
            set
            {
                _commonPrizeBoxBase.SafeSetActive(!value);
                _buffPrizeBoxBase.SafeSetActive(value);
            }
        }

        /// <summary>
        /// Reading Renderer.material gives this renderer its own material instance, so the texture
        /// change does not reach other renderers sharing that material.
        /// </summary>
        internal Texture PrizeTexture { set { _prizeRenderer.material.mainTexture = value; } }
        internal string Text { set { _textMesh.text = value; } }


        public override void PlayIntroAnimations(Action onComplete)
        {
            _animation.PlayAll(onComplete);
        }
    }
}
