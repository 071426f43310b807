/*
 * Drives the header shown above the game's screens: player name, level and XP bar, back button and
 * leaderboards widget, plus transforms that tutorials and particle effects use as targets. Init
 * must run first; it parents the view under a base panel, starts from HeaderConfig.Hidden and
 * wires button and progress-bar events. RequestState stores a HeaderConfig, then shows, hides or
 * greys each element, animated or snapped, with input switched off until the collector holding the
 * back button's completion callback reports ready. XP bar visibility is recomputed from
 * ProgressBarVisible and State whenever either changes or the bar cell reports activation or a
 * finished animation.
 */
using System;
using LeanplumSDK;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Fader;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;
using MeldeVex.Common.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
    #region Events

    /// <summary>
    /// Event data carrying a HeaderConfig; the private setter fixes it at construction.
    /// </summary>
    public class ApplyFullStateStartedArgs:EventArgs
    {
        public HeaderConfig NewHeaderConfig{get;private set;}

        public ApplyFullStateStartedArgs(HeaderConfig newHeaderConfig)
        {
            NewHeaderConfig=newHeaderConfig;
        }
    }

    /// <summary>
    /// Carries no data; the event type alone is the message.
    /// </summary>
    public class HomeNumberBadgeUpdatedEvent:IDomainEvent
    {
        public HomeNumberBadgeUpdatedEvent()
        {}
    }

    #endregion
    public class PlayerHeaderView : View
    {
        #region Fields
        [SerializeField]
        private UILabel _playerName;
        [SerializeField]
        private UILabel _playerLevel;
        [SerializeField]
        private Transform _playerContainer;
        [SerializeField]
        private XPProgressBarCell _xpProgressBarCell;
        [SerializeField]
        private FaderBase _progressBarFader;
        [SerializeField]
        private GameObject _xpValueParent;
        [SerializeField]
        private Transform _ticketsNode;
        [SerializeField]
        private Transform _diamondsNode;
        [SerializeField]
        private Transform _inboxNode;
        [SerializeField]
        private Transform _giftboxTransferParticleTarget;
        [SerializeField]
        private Transform _gachaTransferParticleTarget;

        [SerializeField, Header("World Tour Leaderboards")]
        private UIWidget _leaderboardsWidgetContainer;
        [SerializeField, Header("Navigation")]
        private UIButton _backButton;
        [SerializeField]
        private UIButton _progressBarButton;
        [SerializeField,Header("Misc")]
        private UIAnimation _uiAnimation;

        #endregion

        #region Public Properties

        /// <summary>
        /// Backing field for ProgressBarVisible; write through the property so the fader is
        /// refreshed too.
        /// </summary>
        private bool _progressBarVisible;

        public HeaderConfig State { get; private set; }

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                // The hardware back key follows the back button's isEnabled flag, which
                // SetButtonState sets from the requested state: while it is enabled the key
                // passes to the screen beneath, as the button's own press does (GoBack); while
                // it is disabled the header, drawn above the screens, swallows it.
                return (_backButton.isEnabled)
                    ? HardwareBackButtonSupport.Ignore
                    : HardwareBackButtonSupport.Absorb;
            }
        }

        internal string PlayerName
        {
            set { _playerName.text = value; }
        }

        internal Transform XPNode
        {
            get{ return _xpProgressBarCell.XpNode; }
        }

        internal Transform TicketsNode
        {
            get { return _ticketsNode; }
        }

        internal Transform DiamondsNode
        {
            get { return _diamondsNode; }
        }

        internal Transform InboxNode
        {
            get { return _inboxNode; }
        }

        internal UIWidget WorldTourLeaderboardsWidgetContainer
        {
            get { return _leaderboardsWidgetContainer; }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Blocks clicks on the back button, the progress bar button and the leaderboards widget
        /// container while transitions run; every path that clears it must set it back to true.
        /// </summary>
        private bool AllowInput
        {
            set
            {
                _backButton.enabled = value;
                _progressBarButton.enabled = value;
                _leaderboardsWidgetContainer.enabled = value;
            }
        }

        private Coroutine XPUpdateCoroutine { get; set; }
        private bool ForceXPVisibilityForAnimation { get; set; }

        /// <summary>
        /// Setting this recomputes XP bar visibility at once, combining the flag with the
        /// ProgressBar entry of State.
        /// </summary>
        internal bool ProgressBarVisible
        {
            get
            {
                return _progressBarVisible;
            }

            set
            {
                _progressBarVisible = value;
                RefreshXPParentVisibility();
            }
        }

        internal string ProgressMessage
        {
            set { _xpProgressBarCell.ProgressMessage = value; }
        }

        internal bool ProgressMessageVisible
        {
            set { _xpProgressBarCell.ProgressMessageVisible = value; }
        }

        internal bool XPLabelVisible
        {
            set
            {
                _xpValueParent.SetActive(value);
            }
        }

        internal Transform GiftBoxTransferParticleTarget
        {
            get { return _giftboxTransferParticleTarget; }
        }

        internal Transform GachaTransferParticleTarget
        {
            get { return _gachaTransferParticleTarget; }
        }

        #endregion

        #region Events

        internal event EventHandler BackButtonPressed;

        internal event EventHandler ProgressBarButtonPressed;

        internal event EventHandler PlayerHeaderButtonPressed;

        #endregion

        #region Lifecycle

        /// <summary>
        /// Sets State before anything can call RefreshXPParentVisibility, which indexes State and
        /// would fail on null.
        /// </summary>
        internal void Init(UIPanel basePanel)
        {
            transform.parent = basePanel.transform;
            BaseDepth = 1000;

            State = HeaderConfig.Hidden();
            AllowInput = true;

            _backButton.RegisterOnClickDelegate(OnBackButtonPressed);
            _progressBarButton.RegisterOnClickDelegate(OnProgressBarButtonPressed);
            _xpProgressBarCell.ProgressBarActivated += ProgressBarActivatedHandler;
            _xpProgressBarCell.ProgressAnimationFinished+=ProgressAnimationFinishedHandler;
        }

        /// <summary>
        /// Maps a tutorial prompt to the transform to highlight; any other prompt logs an error and
        /// returns null, so callers must handle null.
        /// </summary>
        internal Transform GetTutorialTarget(TutorialPrompt tutorialPrompt)
        {
            switch (tutorialPrompt)
            {
                case TutorialPrompt.OpenedWorldTourLeaderboard:
                    return _leaderboardsWidgetContainer.transform;

                case TutorialPrompt.ReturnFromWorldTourLeaderboard:
                case TutorialPrompt.ReturnFromCollectiblesScreen:
                    return _backButton.transform;

                default:
                    WoFDebug.LogError(String.Format("We don't support this type: {0}, something wrong?",tutorialPrompt));
                    return null;
            }
        }

        #endregion
        /// <summary>
        /// The label is built by concatenation, so level 7 shows "7"; the timed animation from
        /// startXp to endXp, and onComplete, are handed to the bar cell.
        /// </summary>
        internal void RefreshXP(int level, int startXp, int endXp, int currentLevelXp,int nextLevelXp,float duration, Action onComplete = null)
        {
            _playerLevel.text = string.Empty + level;

            _xpProgressBarCell.RefreshXP(level, startXp, endXp, currentLevelXp, nextLevelXp, duration, onComplete);
        }

        private void ProgressBarActivatedHandler(object obj,EventArgs args)
        {
            RefreshXPParentVisibility();
        }

        /// <summary>
        /// The forced-visibility flag is cleared before recomputing, so the fader target reflects
        /// only the bar flag and State.
        /// </summary>
        private void ProgressAnimationFinishedHandler(object obj,EventArgs args)
        {
            ForceXPVisibilityForAnimation=false;
            RefreshXPParentVisibility();
        }

        #region Action Handlers

        /// <summary>
        /// The generic header event is raised before the button-specific one, so listeners of the
        /// generic event always see the press first; no subscribers is fine.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            PlayerHeaderButtonPressed.InvokeIfNotNull(this);
            BackButtonPressed.InvokeIfNotNull(this);
        }
        public void OnProgressBarButtonPressed()
        {
            PlayerHeaderButtonPressed.InvokeIfNotNull(this);
            ProgressBarButtonPressed.InvokeIfNotNull(this);
        }

        #endregion
        /// <summary>
        /// Example: ProgressBarVisible true with State's ProgressBar entry Disabled gives visible;
        /// Hidden gives invisible regardless of the flag.
        /// </summary>
        private void RefreshXPParentVisibility()
        {
            bool shouldBeVisible=ProgressBarVisible && State[ButtonType.ProgressBar] != ButtonState.Hidden;

            // On an inactive object the fader is snapped with ForceT instead of given a target, so
            // the bar is already correct when the header is shown again.
            if (!gameObject.activeInHierarchy)
            {
                _progressBarFader.ForceT(shouldBeVisible?1:0);
            }
            else
            {
                _progressBarFader.TargetBool=shouldBeVisible;
            }
        }

        #region Button Handling

        /// <summary>
        /// State is assigned first so both visibility refreshes read the new config; the first
        /// still uses the old ProgressBarVisible, the setter below then recomputes with the new
        /// one.
        /// </summary>
        internal void RequestState(HeaderConfig config, bool animated, System.Action completionHandler = null)
        {
            State = config;

            RefreshXPParentVisibility();

            // The player container is activated on every request, whatever the config says.
            _playerContainer.gameObject.SetActive(true);
            
            // True only for Disabled or Enabled; Hidden or any other state hides the bar.
            ProgressBarVisible = config[ButtonType.ProgressBar].EqualsAny(ButtonState.Disabled, ButtonState.Enabled);

            ExpandButtonsFromConfig(config, animated, completionHandler);
        }

        /// <summary>
        /// Only the back button's transition feeds the collector; the leaderboards widget is not
        /// waited for.
        /// </summary>
        private void ExpandButtonsFromConfig(HeaderConfig config, bool animated, System.Action completionHandler = null)
        {
            CallbackCollector collector = new CallbackCollector();

            SetButtonState(_backButton, config[ButtonType.Back], animated, collector.AddCallback());
            SetElementState(_leaderboardsWidgetContainer.gameObject, config[ButtonType.Leaderboards], animated);

            // Switched off after the state calls but before SetReady, so even when the back button
            // completes at once, the restore registered below comes after it.
            AllowInput = false;

            collector.SetReady(() =>
            {
                AllowInput = true;
                // The handler is optional and defaults to null, hence SafeCall.
                completionHandler.SafeCall();
            });
        }

        /// <summary>
        /// Visibility comes from SetElementState; isEnabled is false only for Disabled, so Disabled
        /// shows a greyed button and Hidden leaves it enabled but hidden.
        /// </summary>
        private void SetButtonState(UIButton button, ButtonState state, bool animated, Action onComplete = null)
        {
            SetElementState(button.gameObject, state, animated, onComplete);
            button.isEnabled = state != ButtonState.Disabled;
        }

        /// <summary>
        /// Enabled and Disabled both show the element. Each branch either hands onComplete to the
        /// animation or calls it directly, so the collector waiting in ExpandButtonsFromConfig is
        /// not left without the callback.
        /// </summary>
        private void SetElementState(GameObject target, ButtonState state, bool animated, Action onComplete = null)
        {
            bool shouldShow = state.EqualsAny(ButtonState.Enabled, ButtonState.Disabled);
            UIAnimation anim = target.GetComponent<UIAnimation>();

            if (anim != null)
            {
                if (animated)
                {
                    if (shouldShow)
                    {
                        anim.ActivateAndPlayIntro(onComplete);
                    }
                    else if (target.gameObject.activeInHierarchy)
                    {
                        anim.PlayOutroAndDeactivate(onComplete);
                    }
                    else
                    {
                        // Already inactive: there is nothing to play out, so completion is
                        // reported at once.
                        onComplete.SafeCall();
                    }
                }
                else
                {
                    if (shouldShow)
                    {
                        // Stopping first keeps a running intro or outro from carrying on after the
                        // element is snapped to its end pose.
                        anim.Stop();
                        target.gameObject.Activate();
                        anim.SkipToEndIntro();
                    }
                    else if (target.gameObject.activeInHierarchy)
                    {
                        // Skipping to the outro's end before deactivating leaves the element in
                        // its hidden pose for the next intro.
                        anim.SkipToEndOutro();
                        target.gameObject.Deactivate();
                    }

                    onComplete.SafeCall();
                }
            }
            else
            {
                // Elements without a UIAnimation are simply toggled, animated or not.
                target.SetActive(shouldShow);

                onComplete.SafeCall();
            }
        }

        #endregion

        #region Animation Handling

        public override bool BlockInputWhileAnimating
        {
            get { return true; }
        }

        /// <summary>
        /// onComplete must not be null here, since it is invoked directly rather than through
        /// SafeCall; input is restored before it runs.
        /// </summary>
        public override void PlayIntroAnimations(Action onComplete)
        {
            AllowInput = false;

            _uiAnimation.PlayIntro(()=>
            {
                AllowInput=true;
                onComplete();
            });
        }

        /// <summary>
        /// Input stays off after the outro; it comes back only through a later intro or a finished
        /// RequestState.
        /// </summary>
        public override void PlayOutroAnimations(Action onComplete)
        {
            AllowInput = false;

            _uiAnimation.PlayOutro(onComplete);
        }

        #endregion
    }
}
