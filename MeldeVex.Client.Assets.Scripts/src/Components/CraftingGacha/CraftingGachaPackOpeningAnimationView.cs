/*
 * Runs the pack opening sequence for a crafting gacha as an NGUI view. Init builds one letter tile
 * per ingredient and the pack container. CalculateLetterTilePositions then measures how many tiles
 * fit on one screen, and it must finish before the fly-out and reveal coroutines use
 * CountPerScreen and ScreensCount. The tiles fly out of the pack and are then revealed one screen
 * at a time, scrolling between pages. A shared Skip flag lets the remaining animations jump to
 * their end states. Button presses are passed on as events for a controller to handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.CraftingGacha {
  public class CraftingGachaPackOpeningAnimationView : View {
    [SerializeField] AnimaticCollection _animaticCollection;

    [SerializeField, Header("UI")] GameObject _titleLabelContainer;
    [SerializeField] UILabel _titleLabel;
    [SerializeField] UILabel _subtitleLabel;

    [SerializeField] UIButton _fullscreenButton;
    [SerializeField] UIButton _buyAgainButton;
    [SerializeField] UILabel _buyAgainButtonPrizeLabel;
    [SerializeField] UILabel _buyAgainButtonLabel;
    [SerializeField] UIButton _closeButton;
    [SerializeField] GameObject _buttonsContainer;

    [SerializeField] UITable _scrollTable;
    [SerializeField] UIScrollView _scrollView;
    [SerializeField] UIPanel _scrollPanel;
    [SerializeField] GameObject _scrollViewDragCollider;

    [SerializeField, Header("Letters")] LetterTileGachaCell _letterTileCellPrefab;
    [SerializeField] int _letterTileCellDepthOffset;
    [SerializeField] LetterTileGachaCell _scrollViewLetterTileCellPrefab;

    [SerializeField, Header("1. Letters fly out")] float _betweenLettersFlyOutDelay;
    [SerializeField] float _afterLettersFlyOutDelay;

    [SerializeField, Header("2. Letters reveal")] float _afterCommonLetterRevealDelay;
    [SerializeField] float _afterUncommonLetterRevealDelay;
    [SerializeField] float _afterRareLetterRevealDelay;
    [SerializeField] float _afterLegendaryLetterRevealDelay;
    [SerializeField] float _afterEpicLetterRevealDelay;
    [SerializeField] float _afterExoticLetterRevealDelay;
    [SerializeField] float _afterLettersRevealDelay;

    [SerializeField, Header("Pack Container")] Transform _packContainerParent;
    [SerializeField] CraftingGachaPackContainerCell _packContainerCellPrefab;

    internal event EventHandler BuyAgainButtonPressed;
    internal event EventHandler BackButtonPressed;
    internal event EventHandler CloseButtonPressed;
    internal event EventHandler SkipButtonPressed;

    /// <summary>
    /// One cell per ingredient in ingredient order; the indexes here match the child order used by
    /// the fly-out, reveal and scroll logic.
    /// </summary>
    List<LetterTileGachaCell> LetterTileCells { get; set; }
    SkippableCoroutine AnimationsCoroutine { get; set; }
    CraftingGachaPackContainerCell PackContainerCell { get; set; }

    bool NeedShowBuyAgainButton { set { _buyAgainButton.SafeSetActive(value); } }

    internal string TitleLabelText { set { _titleLabel.SafeSetText(value); } }
    internal string SubtitleLabelText { set { _subtitleLabel.SafeSetText(value); } }
    internal UITable ScrollTable { get { return _scrollTable; } }

    bool IsScrollEnabled {
      set { _scrollViewDragCollider.SafeSetActive(value); }
    }

    public override HardwareBackButtonSupport HardwareBackButtonResponse {
      get { return HardwareBackButtonSupport.Respond; }
    }

    public override ISkippableIntroOutro IntroOutroAnimation {
      get { return _animaticCollection; }
    }

    internal bool IsFullscreenButtonEnabled {
      get { return _fullscreenButton.isActiveAndEnabled; }
      set { _fullscreenButton.SafeSetActive(value); }
    }

    string BuyAgainButtonPrizeLabelText {
      set { _buyAgainButtonPrizeLabel.SafeSetText(value); }
    }

    internal string BuyAgainButtonLabelText {
      set { _buyAgainButtonLabel.SafeSetText(value); }
    }

    internal bool EnableMainControls {
      set { 
        _titleLabelContainer.SafeSetActive(value);
        _buttonsContainer.SafeSetActive(value);
      }
    }

    /// <summary>
    /// Number of tiles measured as visible on the first screen; ScreensCount is the tile total
    /// divided by it, rounded up.
    /// </summary>
    int CountPerScreen { get; set; }
    int ScreensCount { get; set; }
    /// <summary>
    /// True from a skip request until the skipped coroutine reports Finished; checked between steps
    /// so later tiles jump to their end state.
    /// </summary>
    bool Skip { get; set; }

    internal void Init(bool needShowBuyAgainButton, int packsCount, int currencyAmount, Texture packTexture, List<Ingredient> ingredients) {
      BasePanelDepth = UISettings.BaseDepths.CraftingGachaDepths.CraftingGachaOpeningMomentBasePanelDepth;

      _buyAgainButton.RegisterOnClickDelegate(OnBuyAgainButtonPressed);
      _fullscreenButton.RegisterOnClickDelegate(OnSkipButtonPressed);
      _closeButton.RegisterOnClickDelegate(OnCloseButtonPressed);
      NeedShowBuyAgainButton = needShowBuyAgainButton;
      // Example: packsCount 3 and currencyAmount 150 give "x3 150", while a single pack gives just
      // "150".
      var prizeDesc = packsCount > 1 ? string.Format("x{0} {1}", packsCount, currencyAmount) : currencyAmount.ToString();
      BuyAgainButtonPrizeLabelText = prizeDesc;

      LetterTileCells = new List<LetterTileGachaCell>();
      for (var i = 0; i < ingredients.Count; i++) {
        var tileCell = _letterTileCellPrefab.InstantiateWithParent(_scrollTable.transform, true);
        tileCell.name += i;
        tileCell.Letter = ingredients[i].Name;
        tileCell.Rarity = ingredients[i].Rarity;
        // Adds i times the offset to each tile's widget depth, so each tile's depth differs from
        // its neighbours by the same step.
        tileCell.AddWidgetDepth(i * _letterTileCellDepthOffset);
        // The 2D tile stays hidden until LetterFlyOutCompleteHandler shows it when that tile's
        // fly-out ends or is skipped.
        tileCell.Is2DLetterTileActive = false;
        LetterTileCells.Add(tileCell);
      }

      PackContainerCell = _packContainerCellPrefab.InstantiateWithParent(_packContainerParent, false);
      PackContainerCell.PackTexture = packTexture;
    }

    internal void CalculateLetterTilePositions(Action onComplete) {
      CalculateLetterTilePositionsInternal(() => {
        // With a single screen the content is centred, the title is anchored to the table,
        // dragging is turned off, and positions are measured again because the layout changed.
        if (ScreensCount < 2) {
          _scrollView.contentPivot = UIWidget.Pivot.Center;
          _titleLabel.bottomAnchor.target = _scrollTable.transform;
          _titleLabel.bottomAnchor.relative = 0;
          IsScrollEnabled = false;
          CalculateLetterTilePositionsInternal(onComplete);
        } else {
          onComplete.SafeCall();
        }
      });
    }

    void CalculateLetterTilePositionsInternal(Action onComplete) {
      // The table is repositioned first and the measuring is deferred to the end of the frame, so
      // the cell transforms are read after the new layout is applied.
      _scrollTable.Reposition();
      GameManager.Instance.DeferToEndOfFrame(() => {
        _scrollView.ResetPosition();
        foreach (var cell in LetterTileCells) {
          var pos = _scrollView.transform.InverseTransformPoint(cell.transform.position);
          // The cell's y in scroll view space is negated, so cells lower down get larger values;
          // those still under the viewport top-edge value count as fitting on one screen.
          var localPos = new Vector3(0, -pos.y);
          var viewportTopEdge = _scrollView.transform.localPosition.y + _scrollPanel.height * 0.5f;
          if (localPos.y < viewportTopEdge) {
            CountPerScreen++;
          }
        }

        // Example: 20 tiles with 8 counted per screen gives Ceiling(2.5) = 3 screens.
        ScreensCount = (int)Math.Ceiling(LetterTileCells.Count / ((float)CountPerScreen));
        onComplete.SafeCall();
      });
    }

    public override void PlayIntroAnimations(Action onComplete) {
      var callbackCollector = new CoEx.CallbackCollector();
      // Both intro callbacks come from one collector, and onComplete is handed to SetReady only
      // after both are added.
      base.PlayIntroAnimations(callbackCollector.AddCallback(null));
      PackContainerCell.PlayIntroAnimations(callbackCollector.AddCallback(null));
      callbackCollector.SetReady(onComplete);
    }

    internal void PlayPackContainerOutroAnimations(Action onComplete = null) {
      // Matches the length of a full staggered first-screen fly-out. Example: 0.1 s between
      // letters, 8 per screen and 0.5 s after gives a 1.3 s delay.
      var delay = _betweenLettersFlyOutDelay * CountPerScreen + _afterLettersFlyOutDelay;

      PackContainerCell.PlayOutroAnimations(delay, onComplete);
    }

    internal void PlayLettersIntroAnimations(Action onComplete) {
      AnimationsCoroutine = this.StartSkippableCoroutine(Co_PlayLettersIntroAnimations(), onComplete);
    }

    /// <summary>
    /// Repeated presses are ignored while Skip is set. Skip clears itself once the running
    /// coroutine finishes, through Co_AnimationSkipCheck.
    /// </summary>
    internal void SkipAnimations() {
      if (!Skip) {
        Skip = true;
        if (AnimationsCoroutine != null) {
          AnimationsCoroutine.Skip();
        }
        StartCoroutine(Co_AnimationSkipCheck());
      }
    }

    IEnumerator Co_AnimationSkipCheck() {
      while (AnimationsCoroutine != null && !AnimationsCoroutine.Finished) {
        yield return null;
      }
      Skip = false;
    }

    IEnumerator Co_PlayLettersIntroAnimations() {
      // Fly-out and reveal run in sequence, each as its own skippable coroutine nested inside the
      // one stored in AnimationsCoroutine.
      yield return this.StartSkippableCoroutine(Co_PlayLetterFlyOutAnimations());
      yield return this.StartSkippableCoroutine(Co_PlayLetterRevealAnimations());
    }

    IEnumerator Co_PlayLetterFlyOutAnimations() {
      for (var i = 0; i < LetterTileCells.Count; i++) {
        // Tiles past the first screen are off view, so they are set to their end state at once
        // with no stagger; the same happens to every tile after a skip.
        if (Skip || i >= CountPerScreen) {
          LetterTileCells[i].SkipCraftingGachaFlyOutAnimation();
          LetterFlyOutCompleteHandler(LetterTileCells[i]);
        } else {
          // The pack position is converted into the tile's local space, so the fly-out starts from
          // the pack.
          var relativePackPosition = LetterTileCells[i].transform.InverseTransformPoint(PackContainerCell.PackContainerPosition);

          LetterTileCells[i].PlayCraftingGachaFlyOutAnimation(relativePackPosition, CreateLetterTileCallback(i, LetterFlyOutCompleteHandler));

          yield return new WaitForSeconds(_betweenLettersFlyOutDelay);
        }
      }
      yield return new WaitForSeconds(_afterLettersFlyOutDelay);
    }

    void LetterFlyOutCompleteHandler(LetterTileGachaCell letter) {
      letter.Is2DLetterTileActive = true;
    }

    /// <summary>
    /// Returns the index whose row, when scrolled to, fills the last screen with real rows instead
    /// of empty space. Example: 4 columns, 8 per screen, 3 screens and 20 tiles give 16 shown
    /// before the last page, 4 left, 1 remaining row, 2 visible rows, offset 4 - (2 - 1) = 3, so
    /// the index is 12 and tiles 12 to 19 are shown.
    /// </summary>
    int GetLastPageScrollItemIndex() {
      var columns = _scrollTable.columns;
      var currentCount = CountPerScreen * (ScreensCount - 1);
      var remainingLetters = LetterTileCells.Count - currentCount;
      int remainingLettersRows = (int)Math.Ceiling(remainingLetters / ((float)columns));

      var visibleRows = (CountPerScreen / columns);
      var currentRows = visibleRows * (ScreensCount - 1);
      var rowsOffset = currentRows - (visibleRows - remainingLettersRows);
      var scrollToItemIndex = columns * rowsOffset;

      return scrollToItemIndex;
    }

    IEnumerator Co_PlayLetterRevealAnimations() {
      var lastPageScrollItemIndex = GetLastPageScrollItemIndex();

      for (int screenIndex = 0; screenIndex < ScreensCount; screenIndex++) {
        var startIndex = screenIndex * CountPerScreen;
        if (!Skip && ScreensCount > 1) {
          // Capped at the last-page index, so the final page does not scroll past the end of the
          // content.
          var scrollToIndex = Mathf.Min(startIndex, lastPageScrollItemIndex);
          // Scrolling is done before the page's reveals so the tiles being revealed are in view;
          // it is skipped when Skip is set or there is only one screen.
          yield return Co_ScrollToTarget(LetterTileCells[scrollToIndex].WidgetRect);
        }

        var remainingTiles = LetterTileCells.Count - startIndex;
        // The last screen may hold fewer tiles than CountPerScreen; with the 20 and 8 example,
        // screen 2 reveals tiles 16 to 19.
        var tilesToAnimate = Mathf.Min(remainingTiles, CountPerScreen);

        yield return this.StartSkippableCoroutine(Co_PlayPartOfLetterRevealAnimations(startIndex, tilesToAnimate));
      }

      // A skip leaves out the per-page scrolling, so this jumps once to the last page so the view
      // does not stay on an earlier page.
      if (Skip && ScreensCount > 1) {
        yield return Co_ScrollToTarget(LetterTileCells[lastPageScrollItemIndex].WidgetRect);
      }

      yield return new WaitForSeconds(_afterLettersRevealDelay);
    }

    IEnumerator Co_ScrollToTarget(Rect? targetRect) {
      // A tile with no rect gives nothing to scroll to, so the scroll step ends without waiting.
      if (!targetRect.HasValue) {
        yield break;
      }

      var rect = targetRect.Value;
      var isScrolling = true;
      Action onComplete = () => {
        isScrolling = false;
      };
      _scrollView.VerticalScrollToTarget(rect, null, onComplete);
      // Polls each frame until the scroll view's completion callback clears the flag.
      while (isScrolling) {
        yield return null;
      }
    }

    IEnumerator Co_PlayPartOfLetterRevealAnimations(int start, int count) {
      var callbackCollector = new CoEx.CallbackCollector();

      for (int i = start; i < start + count; i++) {

        // Checked for each tile, so a skip during a page reveals the rest of that page instantly.
        if (Skip) {
          LetterTileCells[i].SkipCraftingGachaRevealAnimation();
        } else {
          LetterTileCells[i].PlayCraftingGachaRevealAnimation(callbackCollector.AddCallback(null));
          // Each revealed tile sets its own pause before the next one, based on its rarity.
          float delay = GetBetweenLettersRevealDelay(LetterTileCells[i]);
          yield return new WaitForSeconds(delay);
        }
      }
      // Waits until every reveal started on this page has called back, including the ones that
      // were still playing when a skip came.
      yield return callbackCollector.Co_SetReady();
    }

    Action CreateLetterTileCallback(int index, Action<LetterTileGachaCell> onComplete) {
      // The index is read when the callback runs, not when it is made, so the handler gets
      // whichever cell is at that position then.
      return () => {
        onComplete.SafeCall(LetterTileCells[index]);
      };
    }

    float GetBetweenLettersRevealDelay(LetterTileGachaCell letterTileCell) {
      switch(letterTileCell.Rarity) {
        case IngredientRarity.Uncommon:
          return _afterUncommonLetterRevealDelay;
        case IngredientRarity.Rare:
          return _afterRareLetterRevealDelay;
        case IngredientRarity.Legendary:
          return _afterLegendaryLetterRevealDelay;
        case IngredientRarity.Epic:
          return _afterEpicLetterRevealDelay;
        case IngredientRarity.Exotic:
          return _afterExoticLetterRevealDelay;
        // Common, and any rarity not listed above, uses the common delay.
        default:
          return _afterCommonLetterRevealDelay;
      }
    }

    public override void PlayOutroAnimations(Action onComplete) {
      if (!LetterTileCells.IsNullOrEmpty()) {
        foreach (var letterTileCell in LetterTileCells) {
          // Entries are null-checked in case a tile object has already been destroyed.
          if (letterTileCell != null) {
            letterTileCell.PlayOutroAnimation();
          }
        }
      }
      base.PlayOutroAnimations(onComplete);
    }

    void OnBuyAgainButtonPressed() {
      BuyAgainButtonPressed.InvokeIfNotNull(this);
    }

    void OnCloseButtonPressed() {
      CloseButtonPressed.InvokeIfNotNull(this);
    }

    void OnSkipButtonPressed() {
      SkipButtonPressed.InvokeIfNotNull(this);
    }

    /// <summary>
    /// The hardware back button is passed on as an event; the controller decides whether it skips
    /// or closes.
    /// </summary>
    public override void OnBackButtonPressed() {
      BackButtonPressed.InvokeIfNotNull(this);
    }
  }
}
