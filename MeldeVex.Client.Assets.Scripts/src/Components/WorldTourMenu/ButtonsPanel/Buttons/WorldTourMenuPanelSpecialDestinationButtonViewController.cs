/*
 * Drives the special-destination button on the world tour menu. It asks for the current special
 * location's icon asynchronously, and shows the button only while a location exists, is not
 * expired, is unlocked by level and its icon has arrived. UpdateViewState ties the parts together:
 * it starts the icon load, switches the GameObject on or off, and restarts a countdown. Each tick
 * of the countdown writes the remaining time to the view, and expiry hides the button with an
 * animation. The icon's arrival calls UpdateViewState again, and a manifest reload asks for the
 * icon again, but only between ViewDidAppear and ViewWillDisappear.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.DownloadableContent;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelSpecialDestinationButtonViewController : WorldTourMenuPanelButtonViewController
    {
        /// <summary>
        /// Countdown for the location's remaining time; it is null whenever no countdown is
        /// running, and CleanupTimer relies on that.
        /// </summary>
        private DayLeftTimer Timer { get; set; }
        /// <summary>
        /// Guards the asynchronous icon request: Loading stops UpdateViewState from sending a
        /// second request while one is pending, and only Loaded lets the button become active.
        /// </summary>
        private LoadingState IconLoadingState { get; set; }
        private enum LoadingState
        {
            NotLoaded,
            Loading,
            Loaded
        }


        #region WorldTourMenuPanelButtonViewController implementation

        public override string FeatureName
        {
            get { return "Special Destination"; }
        }

        public override int FeatureLevelGate
        {
           // With no special location the gate is 0.
           get
           {
               SpecialLocation specialLocation = Singleton<SpecialDestinationManager>.Instance.SpecialLocation;
               return specialLocation == null ? 0 : specialLocation.LevelRequirement;
           }          
        }

        public override string ButtonIconSpriteName
        {
            // We will be showing the location icon on top of this button requesting the AssetBundle
            // based on the SpecialLocation requested by the server when they load the app.
            // If you change this, you will need to change GetSpecialLocationIcon so that it loads the icon it needs
            get { return null; }
        }

        public override int BadgeCount
        {
            get { return 0; }
        }

        public override void GoToFeature()
        {
            // Any tutorial prompt is hidden before the state change so it does not stay over the
            // next menu.
            Singleton<TutorialService>.Instance.HidePrompt();
            GameManager.Instance.RequestState("SpecialDestinationMenu");
        }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Starts the icon request as soon as the view exists, instead of waiting for the first
            // state update.
            LoadLocationIcon();
        }

        protected override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // Subscribed here and removed in ViewWillDisappear; keeping this pair matched stops
            // the handler from being attached twice when the view appears again.
            Singleton<AssetBundleManager>.Instance.CollectionManager.ManifestReloadedEvent += ManifestReloadedEventHandler;
        }

        protected override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            // do cleanup 
            Singleton<AssetBundleManager>.Instance.CollectionManager.ManifestReloadedEvent -= ManifestReloadedEventHandler;
            // Stops the countdown so its ticks no longer write to the view while it is hidden.
            CleanupTimer();
        }

        protected override void UpdateViewState()
        {
            SpecialLocation specialLocation = Singleton<SpecialDestinationManager>.Instance.SpecialLocation;

            // if the icon hasn't been loaded yet, attempt to load it.
            if (specialLocation != null && IconLoadingState == LoadingState.NotLoaded)
            {
                LoadLocationIcon();
            }

            // toggle off / on button if there is a location and is not expired
            bool activeState = specialLocation != null && 
                               !specialLocation.IsExpired && 
                                IsFeatureUnlocked &&
                                IconLoadingState == LoadingState.Loaded;
            
            // Not animated here, so the GameObject switches at once and a layout update is
            // requested on every call.
            SetButtonActive(activeState, false);
            
            if (activeState)
            {
                base.UpdateViewState();

                // SetupTimer discards any previous timer first, so calling this on every update
                // restarts the countdown from the location's current TimeLeft instead of stacking
                // timers.
                SetupTimer(specialLocation.TimeLeft);
                
                // Completions are counted by the location's key, and the same count is passed as
                // both tier and completions.
                int completions = Singleton<CollectionRewardsHelper>.Instance.GetNumberCompletions(specialLocation.Key);
                
                SetupCollectionCompletions(completions, completions);
            }
            else
            {
                // Covers every hidden case: no location, expired, locked, or icon not loaded.
                CleanupTimer();
            }
        }
        #endregion

        #region Location Icon / Objects
        
        private void LoadLocationIcon()
        {
            // Set before the request so that an UpdateViewState arriving in the meantime sees
            // Loading and does not ask again.
            IconLoadingState = LoadingState.Loading;
            Singleton<SpecialDestinationManager>.Instance.GetSpecialLocationIcon(LocationIconTextureLoaded);
        }

        private void LocationIconTextureLoaded( Texture asset )
        {
            var view = GetView<WorldTourMenuPanelSpecialDestinationButtonView>();

            // If the view has been destroyed or the texture is null, the state drops back to
            // NotLoaded so the next UpdateViewState asks again.
            if (!view.IsInvalidOrDestroyed() && asset != null)
            {
                // Set before calling UpdateViewState so that call sees Loaded and can switch the
                // button on; setting it afterwards would leave the button hidden.
                IconLoadingState = LoadingState.Loaded;
                view.InstantiateLocationIcon(asset);
                UpdateViewState();

                // The effect is requested only after a successful icon load, and its result is
                // dropped if the view is gone by then.
                LoadLocationIconFx();
            }
            else
            {
                IconLoadingState = LoadingState.NotLoaded;
            }
        }
        private void LoadLocationIconFx()
        {
            Singleton<SpecialDestinationManager>.Instance.GetSpecialLocationFx(LocationFxLoaded);
        }
        private void LocationFxLoaded( GameObject asset )
        {
            var view = GetView<WorldTourMenuPanelSpecialDestinationButtonView>();
            
            if (!view.IsInvalidOrDestroyed() && asset != null)
            {
                view.InstantiateLocationFx(asset);
            }
        }
        #endregion


        #region Progress Fill Charm
        private void SetupCollectionCompletions(int currentTier, int completions)
        {
            var view = GetView<WorldTourMenuPanelSpecialDestinationButtonView>();
            view.SetCollectionCompletionTier(currentTier, completions);
        }
        #endregion
        #region Timers

        private void SetupTimer( TimeSpan timeRemaining )
        {
            // The old timer's handlers are removed before it is replaced, so only one timer
            // updates the view.
            CleanupTimer();

            Timer = new WeekLeftTimer();
            Timer.TimerTick += TimerTickHandler;
            Timer.TimerExpired += TimerExpiredHandler;

            Timer.Start( timeRemaining );
        }
        
        private void CleanupTimer()
        {
            if (Timer != null)
            {
                // Handlers are detached first, so nothing from this timer reaches the controller
                // after cleanup.
                Timer.TimerTick -= TimerTickHandler;
                Timer.TimerExpired -= TimerExpiredHandler;

                Timer.Reset();
                Timer = null;
            }
        }
        private void SetButtonActive( bool active, bool animated )
        {
            // The animated path switches the GameObject and requests layout only after the
            // visibility animation ends; the other path does both at once.
            if (animated)
            {
                SetViewIsVisible( active, true, () =>
                {
                    // deactivate this GameObject
                    // For some reason, this button is enabled when pins are not set, thus causing errors in Unity.
                    // Setting it to inactive removes much of the noise
                    this.SafeSetActive(active);
                    RequestLayoutUpdate();
                } );
            }
            else
            {
                this.SafeSetActive( active );
                RequestLayoutUpdate();
            }
        }
        #endregion

        #region Callbacks
        private void TimerTickHandler( object sender, EventArgs eventArgs )
        {
            var view = GetView<WorldTourMenuPanelSpecialDestinationButtonView>();

            // A destroyed view stops its own timer so later ticks do not keep running into it.
            if (view.IsInvalidOrDestroyed())
            {
                CleanupTimer();
                return;
            }

            view.Timer = Timer.FormattedTimeRemaining();
        }
        private void TimerExpiredHandler( object sender, EventArgs eventArgs )
        {
            // The timer is dropped first, then the button fades out and is deactivated once the
            // animation ends.
            CleanupTimer();
            SetButtonActive( false, true );
        }
        /// <summary>
        /// Reloads even when the icon is already Loaded; LoadLocationIcon sets the state back to
        /// Loading, so the next UpdateViewState keeps the button hidden until the new icon arrives.
        /// </summary>
        private void ManifestReloadedEventHandler( object sender, EventArgs eventArgs )
        {
            // location icon could have updated
            LoadLocationIcon();
        }
        #endregion
    }
}
