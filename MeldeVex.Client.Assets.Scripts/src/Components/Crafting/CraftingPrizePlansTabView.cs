/*
 * The NGUI view for the prize plans crafting tab. It turns two button clicks into events, plays
 * the tutorial letter reward animation, and shows the crafting gacha count badge. The tutorial
 * animation adds one temporary letter tile per ingredient to the grid, spaced by a configurable
 * delay. It waits until every tile has reported that its animation finished, then destroys those
 * tiles and calls onComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingPrizePlansTabView : CraftingTabView
    {
        [SerializeField]
        private UIButton _viewCollectionButton;
        [SerializeField]
        private UILabel _viewCollectionButtonLabel;
        [SerializeField]
        private UIButton _getMoreLettersButton;
        [SerializeField]
        private UILabel _getMoreLettersButtonLabel;
        [SerializeField]
        private UILabel _craftingGachaCount;
        [SerializeField]
        private LetterTileCell _letterCellPrefab;
        [SerializeField]
        private UIGrid _grid;

        /// <summary>
        /// Seconds between spawning successive tutorial letter tiles. Three ingredients with 0.2
        /// start their animations at 0, 0.2 and 0.4 seconds.
        /// </summary>
        [SerializeField]
        private float _tutorialLetterAnimationDelay;

        /// <summary>
        /// Raised through InvokeIfNotNull, so an event with no subscribers is simply not raised.
        /// </summary>
        internal event EventHandler ViewCollectionButtonPressed;
        internal event EventHandler GetMoreLettersButtonPressed;

        #region Lifecycle

        protected override void OnAwake()
        {
            // Click delegates are registered once in OnAwake.
            _viewCollectionButton.RegisterOnClickDelegate(OnViewCollectionButtonPressed);
            _getMoreLettersButton.RegisterOnClickDelegate(OnGetMoreLettersButtonPressed);
        }

        #endregion

        #region Private Methods

        private void OnViewCollectionButtonPressed()
        {
            ViewCollectionButtonPressed.InvokeIfNotNull(this);
        }

        private void OnGetMoreLettersButtonPressed()
        {
            GetMoreLettersButtonPressed.InvokeIfNotNull(this);
        }

        #endregion

        #region LetterAnimation

        internal void PlayTutorialRewardAnimation(List<Ingredient> ingredients, Action onComplete = null)
        {
            // Runs on this component, so disabling or destroying it stops the sequence before
            // onComplete is called.
            StartCoroutine(Co_PlayTutorialLetterAnimation(ingredients, onComplete));
        }

        private IEnumerator Co_PlayTutorialLetterAnimation(List<Ingredient> ingredients, Action onComplete = null)
        {
            // Each tile receives its own callback from this collector. Co_SetReady below then
            // waits for all of them.
            var cutsceneCallbackCollector = new CoEx.CallbackCollector();
            var tutorialLettersList = new List<GameObject>();

            foreach (var ingredient in ingredients)
            {
                // Spawn letter tile
                var tutorialLetterCell = NGUITools.AddChild(_grid.gameObject, _letterCellPrefab.gameObject).GetComponent<LetterTileCell>();

                // Init letter tile
                tutorialLetterCell.Letter = ingredient.Name;
                tutorialLetterCell.Rarity = ingredient.Rarity;

                // Animate letters to parent grid
                tutorialLetterCell.PlayTutorialRewardAnimation(cutsceneCallbackCollector.AddCallback());

                tutorialLettersList.Add(tutorialLetterCell.gameObject);
                // The delay follows each tile, the last included, before the wait for completion.
                yield return CoEx.Co_WaitForSeconds(_tutorialLetterAnimationDelay);
            }

            // Waits for every tile's animation, not only the last one spawned.
            yield return cutsceneCallbackCollector.Co_SetReady();

            // With an empty ingredient list no tiles are made, and onComplete runs after the
            // collector reports ready.
            if (!tutorialLettersList.IsNullOrEmpty())
            {
                foreach (var letter in tutorialLettersList)
                {
                    Destroy(letter);
                }
            }

            CoEx.SafeCall(onComplete);
        }

        #endregion

        #region Setters

        internal int CraftingGachaCount
        {
            set
            {
                // Zero or negative counts hide the label instead of showing "0".
                if (value > 0)
                {
                    _craftingGachaCount.SafeSetActive(true);
                    _craftingGachaCount.SafeSetText(value.ToString());
                    return;
                }

                _craftingGachaCount.SafeSetActive(false);
            }
        }

        #endregion
    }
}
