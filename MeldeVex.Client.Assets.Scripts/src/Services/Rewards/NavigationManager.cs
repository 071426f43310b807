/*
 * Chooses the header configuration the UI shows, based on the topmost view that claims navigation
 * control. NavigationManager finds that view's controller and subscribes to its header-state
 * event. It pushes the controller's request, or a hidden fallback when there is none, to
 * UIService. An optional override config is layered on every request before it is applied: it can
 * force visibility and apply a button delta.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Rewards {
    /// <summary>
    /// Pairs a header config with whether the UI should animate into it; both are fixed at
    /// construction.
    /// </summary>
    public class NavigationHeaderStateRequest {
        public NavigationHeaderStateRequest(HeaderConfig headerConfig, bool animateTransition = true) {
            HeaderConfig = headerConfig;
            AnimateTransition = animateTransition;
        }

        public bool AnimateTransition { get; private set; }
        public HeaderConfig HeaderConfig { get; private set; }
    }

    public class NavigationOverrideConfig {
        public NavigationOverrideConfig() {
            ButtonConfigSet = new ButtonConfigSet();
        }

        /// <summary>
        /// Takes visibility from config, so this override forces it; the parameterless and params
        /// constructors leave ViewVisibility null, so the requested visibility passes through
        /// unchanged.
        /// </summary>
        public NavigationOverrideConfig(HeaderConfig config) {
            ButtonConfigSet = new ButtonConfigSet(config.ButtonConfigs);
            ViewVisibility = config.ViewVisibility;
        }

        public NavigationOverrideConfig(ButtonConfigSet buttonConfigSet, bool? viewVisibility = null) {
            ButtonConfigSet = new ButtonConfigSet(buttonConfigSet);
            ViewVisibility = viewVisibility;
        }

        public NavigationOverrideConfig(params ButtonConfig[] configs) {
            ButtonConfigSet = new ButtonConfigSet(configs);
        }

        public bool? ViewVisibility { get; set; }
        public ButtonConfigSet ButtonConfigSet { get; set; }

        /// <summary>
        /// Builds a new HeaderConfig from config rather than editing the argument. It replaces
        /// visibility only when one is set, then applies the button set as a delta last.
        /// </summary>
        public HeaderConfig OverrideHeaderConfig(HeaderConfig config) {
            var overriddenConfig = new HeaderConfig(config);
            if (ViewVisibility.HasValue) {
                overriddenConfig.ViewVisibility = ViewVisibility.Value;
            }
            overriddenConfig.ApplyDelta(ButtonConfigSet);
            return overriddenConfig;
        }
    }

    public class NavigationManager {
        public NavigationManager() { }

        /// <summary>
        /// Yields a fresh request on each access: hidden header, with the animation default of
        /// true.
        /// </summary>
        private NavigationHeaderStateRequest FallbackHeaderStateRequest {
            get { return new NavigationHeaderStateRequest(HeaderConfig.Hidden()); }
        }

        public NavigationOverrideConfig OverrideConfig { get; private set; }

        public INavigationContent CurrentControllingContent { get; private set; }

        /// <summary>
        /// Returns the controller of the top ClaimControl view, or null when no such view exists.
        /// </summary>
        private INavigationContent FindTopControllingContent() {
            var topContentView = UIService.Instance.GetTopView(true, view => { return view.NavigationContentType == NavigationContentType.ClaimControl; });
            return topContentView == null ? null : topContentView.ViewController;
        }

        /// <summary>
        /// The early return when nothing changed prevents subscribing the handler twice. The old
        /// content is unsubscribed before switching so it can no longer drive the header. Any
        /// change, including to null, ends in RefreshHeader, which then uses the fallback.
        /// </summary>
        public void RefreshContentAndHeader() {
            var topContent = FindTopControllingContent();
            if (topContent == CurrentControllingContent) {
                Log("already CurrentControllingContent: " + CurrentControllingContent, Color.blue, CurrentControllingContent as ViewController);
                return;
            }

            if (CurrentControllingContent != null) {
                CurrentControllingContent.HeaderStateRequested -= NavigationHeaderRequestedHandler;
            }

            CurrentControllingContent = topContent;
            if (CurrentControllingContent != null) {
                Log("found new CurrentControllingContent! " + CurrentControllingContent, CurrentControllingContent as ViewController);
                CurrentControllingContent.HeaderStateRequested += NavigationHeaderRequestedHandler;
            } else {
                Log("couldn't find CurrentControllingContent!!");
            }

            RefreshHeader();
        }

        public void RefreshHeader() {
            if (CurrentControllingContent != null) {
                var stateRequest = CurrentControllingContent.GetHeaderStateRequest();
                ApplyHeaderState(stateRequest);
            } else {
                Log("using fallback header state request");
                ApplyHeaderState(FallbackHeaderStateRequest);
            }
        }

        /// <summary>
        /// Every request passes through here, including event-driven ones, so an override persists
        /// across content changes until it is cleared.
        /// </summary>
        private void ApplyHeaderState(NavigationHeaderStateRequest stateRequest) {
            var config = stateRequest.HeaderConfig;
            if (OverrideConfig != null) {
                config = OverrideConfig.OverrideHeaderConfig(config);
            }
            UIService.Instance.ConfigureHeaderState(config, stateRequest.AnimateTransition);
        }

        /// <summary>
        /// Only fires for the current content, because RefreshContentAndHeader moves the
        /// subscription.
        /// </summary>
        private void NavigationHeaderRequestedHandler(object sender, NavigationHeaderRequestedArgs args) {
            ApplyHeaderState(args.StateRequest);
        }

        /// <summary>
        /// Defers the refresh through CoEx.WaitAndCallback. Repeated calls each schedule a refresh,
        /// but later ones return early if the top content is unchanged.
        /// </summary>
        public void RefreshRequested() {
            CoEx.WaitAndCallback(CoEx.Instance, 1, () => {
                RefreshContentAndHeader();
            });
        }

        /// <summary>
        /// Reapplies the header at once with the current request; passing null removes any
        /// override.
        /// </summary>
        public void SetOverrideConfig(NavigationOverrideConfig overrideConfig) {
            OverrideConfig = overrideConfig;
            RefreshHeader();
        }

        public void ClearOverrideConfig() {
            SetOverrideConfig(null);
        }

        private void Log(string message, UnityEngine.Object context = null) {
            Log(message, Color.red, context);
        }

        private void Log(string message, Color color, UnityEngine.Object context = null) {
        }
    }

    /// <summary>
    /// Carries the request that content raises; the manager applies it as-is, apart from any
    /// override.
    /// </summary>
    public class NavigationHeaderRequestedArgs : EventArgs {
        public NavigationHeaderRequestedArgs(NavigationHeaderStateRequest stateRequest) {
            StateRequest = stateRequest;
        }

        public NavigationHeaderStateRequest StateRequest { get; private set; }
    }
}
