/*
 * Shows one prize plan: a row of letter tiles, a matching row of owned-count tooltips, a redeem
 * button and an optional timer. The ingredient list has one entry per letter the recipe needs. The
 * first fill creates the cells, and later fills reuse them by index. A tile is tinted when the
 * player owns no copy left for that position. The intro animation plays on the tinted tiles one by
 * one and can be skipped. Letter and redeem presses are passed on through this view's events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Common.Models.Crafting;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingPrizePlanView : BaseCraftingPrizePlanView
    {
        #region Events

        internal event EventHandler<LetterPressedEventArgs> LetterButtonPressed;
        internal event EventHandler RedeemButtonPressed;

        #endregion

        #region Variables

        [SerializeField]
        private float _letterAnimationDelay;

        [SerializeField]
        private float _afterLetterDelay;

        [SerializeField]
        private UIWidget _tooltipsContainer;
        
        [SerializeField]
        private UIGrid _tooltipsGrid;
        
        [SerializeField]
        private UIWidget _lettersContainer;
        
        [SerializeField]
        private UIGrid _lettersGrid;
        
        [SerializeField]
        private UIButton _redeemButton;

        [SerializeField]
        private TooltipTileCell _tooltipTileCellPrefab;

        [SerializeField]
        private LetterTileCell _letterTileCellPrefab;

        [SerializeField]
        private GameObject _timerLabelObject;

        [SerializeField]
        private UILabel _timerLabel;

        #endregion

        #region Properties

        /// <summary>
        /// Null until the first non-empty fill. Entries stay index-aligned with TooltipTileCells.
        /// </summary>
        private List<LetterTileCell> LetterTileCells { get; set; }

        private List<TooltipTileCell> TooltipTileCells { get; set; }

        private SkippableCoroutine IntroCoroutine { get; set; }

        internal bool SetTooltipsActive
        {
            set { _tooltipsContainer.SafeSetActive(value); }
        }

        /// <summary>
        /// Disabling keeps the button visible but not clickable. Active, by contrast, shows or
        /// hides it.
        /// </summary>
        private bool RedeemButtonEnabled
        {
            set { _redeemButton.SafeIsEnabled(value); }
        }

        internal bool RedeemButtonActive
        {
            set { _redeemButton.SafeSetActive(value); }
        }

        internal Transform RedeemButtonTransform
        {
            get { return _redeemButton.transform; }
        }

        #endregion

        #region Methods

        internal void Init(PrizePlanDto prizePlan, List<Ingredient> ingredients, bool isReadyForRedeeming)
        {
            FillGridWithIngredients(ingredients);

            // The grid is filled before the base Init receives the recipe title, description and
            // plan.
            Init(prizePlan.Recipe.Title, prizePlan.Recipe.Description, prizePlan);

            RedeemButtonActive = true;
            RedeemButtonEnabled = isReadyForRedeeming;
            
            // Registration happens on every Init call.
            _redeemButton.RegisterOnClickDelegateIfButtonNotNull(OnRedeemButtonPressed);
        }

        private void FillGridWithIngredients(List<Ingredient> ingredients)
        {
            // A null or empty list leaves any existing cells unchanged and skips the grid
            // reposition.
            if (ingredients.IsNullOrEmpty())
            {
                return;
            }

            // Created fresh on every fill. It counts how many tiles each ingredient has already
            // taken, so the tint is judged per occurrence.
            var usedLetterCounts = new Dictionary<Ingredient, int>();

            if (LetterTileCells == null)
            {
                LetterTileCells = new List<LetterTileCell>();
                TooltipTileCells = new List<TooltipTileCell>();

                foreach (var ingredient in ingredients)
                {
                    var ownedCount = ingredient.OwnedCount();
                    var letterTileCell = _letterTileCellPrefab.InstantiateWithParent(_lettersGrid.transform);
                    letterTileCell.LetterPressed += LetterPressedHandler;
                    SetupIngredientCell(letterTileCell, ingredient, ownedCount, usedLetterCounts);
                    // The container depths are added so the cells are layered relative to their
                    // containers.
                    letterTileCell.AddWidgetDepth(_lettersContainer.depth);
                    _lettersGrid.AddChild(letterTileCell.transform);
                    LetterTileCells.Add(letterTileCell);

                    var tooltipTileCell = _tooltipTileCellPrefab.InstantiateWithParent(_tooltipsGrid.transform);
                    tooltipTileCell.Count = ownedCount;
                    var depth = _tooltipsContainer.depth;
                    tooltipTileCell.AddPanelDepth(depth);
                    tooltipTileCell.AddWidgetDepth(depth);
                    _tooltipsGrid.AddChild(tooltipTileCell.transform);
                    TooltipTileCells.Add(tooltipTileCell);
                }
            }
            else
            {
                // Update existing cells
                for (var i = 0; i < LetterTileCells.Count; i++)
                {
                    // Existing cells are updated by index, so later lists must have at least as
                    // many entries as the first one. Any extra entries are ignored.
                    var ingredient = ingredients[i];
                    var ownedCount = ingredient.OwnedCount();
                    SetupIngredientCell(LetterTileCells[i], ingredient, ownedCount, usedLetterCounts);
                    TooltipTileCells[i].Count = ownedCount;
                }
            }
            _lettersGrid.Reposition();
        }

        private void SetupIngredientCell(LetterTileCell cell, Ingredient ingredient, int ownedCount, IDictionary<Ingredient, int> usedLetterCounts)
        {
            var numUsedForLetter = usedLetterCounts.GetOrAdd(ingredient, i => 0);

            cell.Letter = ingredient.Name;
            cell.Rarity = ingredient.Rarity;
            // For example, owning 1 copy of a letter that appears twice: the first tile sees 0
            // used and stays plain, and the second sees 1 used and is tinted.
            cell.Tinted = ownedCount <= numUsedForLetter;
            usedLetterCounts[ingredient]++;
        }

        private void LetterPressedHandler(object sender, LetterPressedEventArgs args)
        {
            LetterButtonPressed.InvokeIfNotNull(sender, args);
        }

        private void OnRedeemButtonPressed()
        {
            RedeemButtonPressed.InvokeIfNotNull(this);
        }

        internal string TimeRemaining
        {
            set
            {
                // A null value hides the timer object.
                _timerLabelObject.SetActive(value != null);
                _timerLabel.SafeSetText(value);
            }
        }

        internal void PlayLetterAnimations(Action onComplete = null)
        {
            // The coroutine is kept so SkipToEndIntro can skip it. The cells must already exist
            // from a non-empty Init.
            IntroCoroutine = SkippableCoroutineHelper.StartSkippableCoroutine(this, Co_PlayLetterAnimations(onComplete), null);
        }

        private IEnumerator Co_PlayLetterAnimations(Action onComplete = null)
        {
            // Only tinted tiles animate and add a delay. For example, 5 tiles with 2 tinted wait
            // two letter delays plus the final delay.
            foreach (var letter in LetterTileCells)
            {
                if (letter.IsTinted)
                {
                    letter.LetterAnimation.Play(false);
                    yield return new WaitForSeconds(_letterAnimationDelay);
                }
            }

            yield return new WaitForSeconds(_afterLetterDelay);

            onComplete.SafeCall();
        }

        public override void SkipToEndIntro()
        {
            // Does nothing if the intro was never started.
            if (IntroCoroutine != null)
            {
                IntroCoroutine.Skip();
            }
        }

        #endregion
    }
}
