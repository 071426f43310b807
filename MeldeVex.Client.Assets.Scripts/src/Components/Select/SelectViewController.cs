/*
 * Drives the in-game select menu (solve, spin, vowel, pass and hint buttons) on top of a
 * SelectView. Button presses from the view first wait for the tutorial prompt to hide, then go
 * through DispatchButtonEvent. It raises SelectMenuButtonPressed only when the matching
 * ButtonStates flag allows it, and answers the disabled hint and vowel buttons with a Pat prompt
 * instead. The out-of-letter and hint flags are kept in fields so they can be pushed to the view
 * again each time it becomes visible. Domain event handling is registered from ViewWillAppear
 * until ViewWillDisappear, so the hint counter and reset only follow events in that window.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Hints;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PatSays;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;

namespace MeldeVex.Client.Assets.Scripts.Components.Select {
  public class SelectViewController : ViewController,
    IDomainEventHandler,
    IDomainEventHandler<InventoryItemUpdatedEvent>,
    IDomainEventHandler<CategoryChangedEvent> {
    /// <summary>
    /// Last values given to the matching public properties; they are kept here so
    /// ViewWillBecomeVisible can push them to the view again after HideAllButtons.
    /// </summary>
    private bool _showOutOfConsonants;
    private bool _showOutOfVowels;
    private bool _hintUsesRemaining;

    public event EventHandler<SelectMenuButtonPressedArgs> SelectMenuButtonPressed;
    public event EventHandler BecameVisible;

    protected override bool LookForOrphanViewInScene {
      get { return true; }
    }

    public SelectButtonStates ButtonStates { get; set; }

    public Transform HintButtonTransform {
      get { return GetView<SelectView>().HintButtonTransform; }
    }

    private bool NeedShowHintsTrialTutorial {
      get { return Singleton<ShowService>.Instance.NeedShowHintsTrialTutorial; }
    }

    private bool InPreShow {
      get { return Singleton<TutorialService>.Instance.InPreShow; }
    }

    public bool ShowOutOfConsonants {
      get { return _showOutOfConsonants; }
      set {
        _showOutOfConsonants = value;
        // The field is set at once so the getter returns the new value straight away, while the
        // view update waits in ExecuteWhenLoaded and is skipped if no SelectView is found.
        ExecuteWhenLoaded(() => {
          var view = GetView<SelectView>();
          if (view != null) {
            view.ShowOutOfConsonants = value;
          }
        });
      }
    }

    public bool ShowOutOfVowels {
      get { return _showOutOfVowels; }
      set {
        _showOutOfVowels = value;
        ExecuteWhenLoaded(() => {
          var view = GetView<SelectView>();
          if (view != null) {
            view.ShowOutOfVowels = value;
          }
        });
      }
    }

    public bool HintUsesRemaining {
      get { return _hintUsesRemaining; }
      set {
        _hintUsesRemaining = value;
        ExecuteWhenLoaded(() => {
          var view = GetView<SelectView>();
          if (view != null) {
            // && binds tighter than ||, so this is (value && !InPreShow) ||
            // NeedShowHintsTrialTutorial; for example, value true during pre-show gives false
            // unless the hints trial tutorial is pending, which always gives true.
            view.HintUsesRemaining = value && !InPreShow || NeedShowHintsTrialTutorial;
          }
        });
      }
    }
    private PatSaysViewController PatSaysVC { get; set; }

    /// <summary>
    /// Set from outside and read only by ShowHintDisabledPrompt and the VowelDisabled case to pick
    /// which message Pat shows.
    /// </summary>
    public bool HintUsesRemainingInRound { private get; set; }
    public bool IsEnoughMoneyForVowel { private get; set; }

    protected override void ViewDidLoad() {
      ButtonStates = SelectButtonStates.None;
      ShowOutOfConsonants = false;
      ShowOutOfVowels = false;
      // Hints start as usable; the setter then folds in the pre-show and trial tutorial state
      // before it reaches the view.
      HintUsesRemaining = true;
      UpdateHintCounter();
    }

    protected override void ViewWillAppear() {
      DomainEvents.RegisterDomainEventHandler(this);
    }

    protected override void ViewWillBecomeVisible() {
      var view = GetView<SelectView>();
      view.HideAllButtons();
      // Self-assignments re-run the setters, so the cached flags are applied again to the buttons
      // that HideAllButtons just reset.
      ShowOutOfConsonants = ShowOutOfConsonants;
      ShowOutOfVowels = ShowOutOfVowels;
      HintUsesRemaining = HintUsesRemaining;
    }

    protected override void ViewDidBecomeVisible() {
      var view = GetView<SelectView>();
      // Subscribed only while visible; ViewWillBecomeInvisible removes it again, so presses during
      // transitions are not handled.
      view.SelectButtonPressed += SelectButtonPressedHandler;
    }

    protected override void ViewWillBecomeInvisible() {
      var view = GetView<SelectView>();
      view.SelectButtonPressed -= SelectButtonPressedHandler;
      // Closes a Pat prompt that is still open so it does not outlive the menu; the prompt's own
      // close callback nulls the field when it ends first.
      if (PatSaysVC != null) {
        Singleton<ViewManager>.Instance.RemoveViewController(PatSaysVC);
        PatSaysVC = null;
      }
    }

    protected override void ViewWillDisappear() {
      DomainEvents.UnregisterDomainEventHandler(this);
    }



    private void SelectButtonPressedHandler(object sender, SelectButtonPressedArgs e) {
      // The action is deferred until the tutorial prompt has finished hiding, so a press always
      // clears the prompt before the menu reacts.
      Singleton<TutorialService>.Instance.HidePrompt(() => { DispatchButtonEvent(e.SelectOption); });
    }

    /// <summary>
    /// Each real option is forwarded only if its ButtonStates flag is set, otherwise the press is
    /// ignored; the two Disabled options never raise the event and only show a Pat prompt.
    /// </summary>
    public void DispatchButtonEvent(SelectOption option) {
      switch (option) {
        case SelectOption.Solve:
          if (ButtonStates.SolveAvailable) {
            RaiseButtonPressedEvent(option);
          }
          break;
        case SelectOption.Spin:
          if (ButtonStates.SpinAvailable) {
            RaiseButtonPressedEvent(option);
          }
          break;
        case SelectOption.Vowel:
          if (ButtonStates.VowelAvailable) {
            // The first vowel bought marks the CanAffordVowels tutorial prompt as done, so it is
            // not shown again.
            if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.CanAffordVowels)) {
              Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.CanAffordVowels);
            }

            RaiseButtonPressedEvent(option);
          }
          break;
        case SelectOption.Pass:
          if (ButtonStates.PassAvailable) {
            RaiseButtonPressedEvent(option);
          }
          break;
        case SelectOption.Hint:
          if (ButtonStates.HintAvailable) {
            RaiseButtonPressedEvent(option);
          }
          break;
        case SelectOption.HintDisabled:
          if (ButtonStates.HintAvailable) {
            ShowHintDisabledPrompt();
          }
          break;
        case SelectOption.VowelDisabled:
          // No prompt when vowels are out, since that state has its own display; the message is
          // chosen by money: not enough money wins, otherwise the one-vowel-per-turn limit is
          // assumed.
          if (ButtonStates.VowelAvailable && !ShowOutOfVowels) {
            PatSaysVC = PatSaysViewController.ShowPatSays(PatAssetHelper.PatSpriteType.Shrug,
              !IsEnoughMoneyForVowel
                ? "Not enough money to buy a vowel!"
                : "Only one vowel per turn!",
              () => { PatSaysVC = null; });
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.BonusTickred);
          }
          break;
      }
    }

    /// <summary>
    /// Checks run in priority order: pre-show, then the per-round limit, then the per-turn limit;
    /// if none applies, message stays null and no prompt is shown.
    /// </summary>
    private void ShowHintDisabledPrompt() {
      string message = null;
      if (InPreShow) {
        message = "Hints will be available in your next show.\nThey let you reveal a letter on the board";
      }
      else if (!HintUsesRemainingInRound) {
        message = CreateHintDisabledPromptString(GameConfigurations.Hints.MaxHintsPerStandardRound,
          "hint".Pluralize(GameConfigurations.Hints.MaxHintsPerStandardRound, "hints"), "show");
      }
      else if (!HintUsesRemaining) {
        message = CreateHintDisabledPromptString(GameConfigurations.Hints.MaxHintsPerTurn,
          "hint".Pluralize(GameConfigurations.Hints.MaxHintsPerTurn, "hints"), "turn");
      }
      if (!message.NullOrEmpty()) {
        PatSaysVC = PatSaysViewController.ShowPatSays(PatAssetHelper.PatSpriteType.Shrug, message,
          () => { PatSaysVC = null; });
      }
    }

    /// <summary>
    /// For example, hintsCount 3, hint "hints" and roundType "show" give "Only 3 hints per show!".
    /// </summary>
    private static string CreateHintDisabledPromptString(int hintsCount, string hint, string roundType) {
      return string.Format("Only {0} {1} per {2}!", hintsCount, hint, roundType);
    }

    private void RaiseButtonPressedEvent(SelectOption result) {
      SelectMenuButtonPressed.InvokeIfNotNull(this, new SelectMenuButtonPressedArgs(result));
    }

    /// <summary>
    /// All work is deferred until loaded; button states and the hint counter are refreshed on every
    /// call, shown or hidden.
    /// </summary>
    public override void SetViewIsVisible(bool visible, bool animated, Action onComplete = null) {
      ExecuteWhenLoaded(() => {
        var view = GetView<SelectView>();
        if (visible && BecameVisible != null) {
          BecameVisible(this, null);
        }
        view.SetButtonStates(ButtonStates, visible);
        UpdateHintCounter();
        // When showing a view that is already visible, only the intro animations replay; other
        // cases go to the base class.
        if (IsViewVisible && visible) {
          view.PlayIntroAnimations(() => {
            // ViewDidBecomeVisible adds this handler again, so it is removed first to keep a
            // single subscription; removing a handler that is not attached does nothing.
            view.SelectButtonPressed -= SelectButtonPressedHandler;
            ViewDidBecomeVisible();
            onComplete.SafeCall();
          });
        }
        else {
          base.SetViewIsVisible(visible, animated, onComplete);
        }
      });
    }

    private void UpdateHintCounter() {
      // During the hints trial tutorial the counter is forced to 1, whatever the inventory holds.
      int hintsQuantity = NeedShowHintsTrialTutorial ? 1 : HintsHelper.HintsQuantity;
      SelectView view = GetView<SelectView>();
      view.HintsRemaining = hintsQuantity;
      // The add-hints button appears only when no hints remain and pre-show is over, e.g. a
      // quantity of 0 outside pre-show enables it.
      view.HintAddButtonEnable = hintsQuantity <= 0 && !InPreShow;
    }

    public void Handle(InventoryItemUpdatedEvent evt) {
      // Only updates to the hints commodity refresh the counter; other inventory changes are
      // ignored.
      if (evt.CommodityKey == "Hints") {
        UpdateHintCounter();
      }
    }

    public void Handle(CategoryChangedEvent evt) {
      SelectView view = GetView<SelectView>();
      view.Reset();
    }
  }
}
