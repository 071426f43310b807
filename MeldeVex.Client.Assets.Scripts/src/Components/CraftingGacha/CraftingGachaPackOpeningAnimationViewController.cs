/*
 * Drives the pack opening view and keeps the ingredients, pack data and dismiss callback given to
 * Init until the view loads. Once the view appears, the controller waits for the tile layout to be
 * measured, then starts the pack outro and the letter animations, with the fullscreen button
 * acting as skip. When the letters finish, the controls switch to close and buy again. Every exit
 * path goes through Dismiss, which unsubscribes all four handlers and reports whether the player
 * chose to buy again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Enums;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.CraftingGacha {
  public class CraftingGachaPackOpeningAnimationViewController : ViewController {
    Action<bool> OnDismiss { get; set; }
    List<Ingredient> Ingredients { get; set; }
    int PacksCount { get; set; }
    int DiamondsCount { get; set; }
    Texture PackTexture { get; set; }
    bool NeedShowBuyAgainButton { get; set; }

    /// <summary>
    /// Must be called before the view loads, because ViewDidLoad reads every value stored here.
    /// </summary>
    public void Init(bool needShowBuyAgainButton, int packsCount, int diamondsCount, Texture packTexture,
      IEnumerable<Ingredient> ingredients, Action<bool> onDismiss) {
      OnDismiss = onDismiss;
      // Copies the ingredients into a new list so the shuffle below does not reorder the caller's
      // sequence; this also fixes the order the letters appear in.
      Ingredients = ingredients.ToList();
      Ingredients.Shuffle();
      PacksCount = packsCount;
      DiamondsCount = diamondsCount;
      PackTexture = packTexture;
      NeedShowBuyAgainButton = needShowBuyAgainButton;
    }

    protected override void ViewDidLoad() {
      AddViewControllerPanel(UISettings.BaseDepths.CraftingGachaDepths.CraftingGachaOpeningMomentBasePanelDepth, true);
      var view = GetView<CraftingGachaPackOpeningAnimationView>();
      view.Init(NeedShowBuyAgainButton, PacksCount, DiamondsCount, PackTexture, Ingredients);
      view.BuyAgainButtonLabelText = StoreConfigurations.CraftingGacha.OpenAnimation.BuyAgainButtonText;
      view.TitleLabelText = StoreConfigurations.Crafting.Gacha.StorePackOpeningMomentTitle;
      view.SubtitleLabelText = StoreConfigurations.Crafting.Gacha.StorePackOpeningMomentSubtitle;
    }

    protected override void ViewDidAppear() {
      var view = GetView<CraftingGachaPackOpeningAnimationView>();
      view.CalculateLetterTilePositions(() => {
        // Started without waiting on it; its own delay lines it up with the letter fly-out that
        // starts next.
        view.PlayPackContainerOutroAnimations();
        view.IsFullscreenButtonEnabled = true;
        view.SkipButtonPressed += SkipButtonPressedHandler;
        view.BackButtonPressed += BackButtonPressedHandler;

        // Close and buy again are subscribed only after the letters finish, so those buttons
        // cannot end the sequence early.
        view.PlayLettersIntroAnimations(() => {
          view.IsFullscreenButtonEnabled = false;
          view.EnableMainControls = true;
          view.CloseButtonPressed += CloseButtonPressedHandler;
          view.BuyAgainButtonPressed += BuyAgainButtonPressedHandler;
        });
      });
    }

    void BuyAgainButtonPressedHandler(object sender, EventArgs args) {
      Dismiss(true);
    }

    void BackButtonPressedHandler(object sender, EventArgs args) {
      var view = GetView<CraftingGachaPackOpeningAnimationView>();
      // The fullscreen button stays enabled only while the letters are animating, so back acts as
      // skip then and as close afterwards.
      if (view.IsFullscreenButtonEnabled) {
        SkipButtonPressedHandler(sender, args);
      } else {
        CloseButtonPressedHandler(sender, args);
      }
    }

    void SkipButtonPressedHandler(object sender, EventArgs eventArgs) {
      var view = GetView<CraftingGachaPackOpeningAnimationView>();
      view.SkipAnimations();
    }

    void CloseButtonPressedHandler(object sender, EventArgs e) {
      Dismiss(false);
    }

    /// <summary>
    /// Unsubscribes every handler, including ones that may never have been subscribed, so no
    /// handler runs again after dismissal; the controls are hidden before the callback runs.
    /// </summary>
    void Dismiss(bool buyAgain) {
      var view = GetView<CraftingGachaPackOpeningAnimationView>();
      view.BuyAgainButtonPressed -= BuyAgainButtonPressedHandler;
      view.BackButtonPressed -= BackButtonPressedHandler;
      view.CloseButtonPressed -= CloseButtonPressedHandler;
      view.SkipButtonPressed -= SkipButtonPressedHandler;
      view.EnableMainControls = false;
      OnDismiss.SafeCall(buyAgain);
    }
  }
}
