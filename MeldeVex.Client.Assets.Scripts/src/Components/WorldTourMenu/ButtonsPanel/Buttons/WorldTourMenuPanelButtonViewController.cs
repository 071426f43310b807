/*
 * Drives one World Tour panel button. Subclasses supply the label, icon, level gate and badge
 * count, and this base class pushes them to a WorldTourMenuPanelButtonView. On load it fills in
 * the icon and name and starts an asynchronous banner download. Before each appearance it applies
 * the enabled state, badge and banner text. Between appear and disappear it listens to the view's
 * press and to achievement updates, and it re-raises presses as ButtonPressed with the controller
 * as sender.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Configuration;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public abstract class WorldTourMenuPanelButtonViewController : ViewController,
        IDomainEventHandler<AchievementsUpdatedEvent>
    {
        public abstract string FeatureName { get; }
        public abstract int FeatureLevelGate { get; }
        public abstract string ButtonIconSpriteName { get; }
        public abstract int BadgeCount { get; }

        public event EventHandler ButtonPressed;
        public event EventHandler LayoutUpdated;

        /// <summary>
        /// Set only by Init; until then it holds the enum's default. BannerText and BannerImageUrl
        /// pass it to the banner configuration, so Init must run before the view loads for the
        /// right banner to be fetched.
        /// </summary>
        public WorldTourMenuPanelButtonType ButtonType { get; private set; }

        public Transform ButtonTransform
        {
            get { return GetView<WorldTourMenuPanelButtonView>().ButtonTransform; }
        }

        public virtual bool IsFeatureUnlocked
        {
            // The gate is inclusive: with a gate of 5, level 5 unlocks the feature and level 4
            // does not.
            get { return FeatureLevelGate <= AchievementService.Instance.AchievementData.Level; }
        }

        public string LockedFeatureDescription
        {
            get { return string.Format("Unlock this mode at level {0}", FeatureLevelGate); }
        }

        public virtual string BannerText
        {
            get { return GameConfigurations.WorldTourButtonsPanel.Banners.GetBannerText(ButtonType); }
        }

        public string BannerImageUrl
        {
            get { return GameConfigurations.WorldTourButtonsPanel.Banners.GetBannerImageUrl(ButtonType); }
        }

        protected WorldTourMenuPanelButtonViewController()
        {
        }

        public void Init(WorldTourMenuPanelButtonType buttonType)
        {
            ButtonType = buttonType;
        }

        protected override void ViewDidLoad()
        {
            BaseDepth = 300;
            var view = GetView<WorldTourMenuPanelButtonView>();
            view.ButtonIconSpriteName = ButtonIconSpriteName;
            view.ButtonFeatureName = FeatureName;
            // A null or empty URL skips the download, and the banner background stays as the view
            // had it.
            if (!string.IsNullOrEmpty(BannerImageUrl))
            {
                // The coroutine runs on CoEx.Instance rather than on this controller, so its
                // callback can arrive after the controller is destroyed; BannerLoadComplete checks
                // for that.
                CoEx.Instance.StartCoroutine(ImageService.GetImageFromUrl(BannerImageUrl, BannerLoadComplete));
            }
        }

        private void BannerLoadComplete(Texture2D texture2D)
        {
            // The download may finish after this controller is gone, so the texture is applied
            // only while the controller is still valid.
            if (!this.IsInvalidOrDestroyed())
            {
                var button = GetView<WorldTourMenuPanelButtonView>();
                button.BannerBackgroundTexture = texture2D;
            }
        } 

        protected override void ViewWillAppear()
        {
            UpdateViewState();
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<WorldTourMenuPanelButtonView>();
            // Subscriptions are added here and removed in ViewWillDisappear, so there is one
            // subscription per shown period. Subclasses that add handler interfaces make no
            // registration call of their own; this one, passing this, is the only registration
            // they get.
            view.ButtonPressed += ButtonPressedHandler;
            DomainEvents.RegisterDomainEventHandler(this);
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<WorldTourMenuPanelButtonView>();
            view.ButtonPressed -= ButtonPressedHandler;
            DomainEvents.UnregisterDomainEventHandler(this);
        }

        /// <summary>
        /// Event handlers and async callbacks can call this after teardown, so it asserts and
        /// returns instead of touching a destroyed controller or view.
        /// </summary>
        protected virtual void UpdateViewState()
        {
            if (this.IsInvalidOrDestroyed())
            {
                WoFDebug.Assert(false, "WorldTourMenuPanelButtonViewController: UpdateViewState called but ViewController is gone");
                return;
            }
            var view = GetView<WorldTourMenuPanelButtonView>();
            if (view.IsInvalidOrDestroyed())
            {
                WoFDebug.Assert(false, "WorldTourMenuPanelButtonViewController: UpdateViewState called but View is invalid");
                return;
            }

            // These values are re-read on every call, because subclasses compute IsFeatureUnlocked
            // and BadgeCount from live service state.
            view.IsEnabled = IsFeatureUnlocked;
            view.BadgeCount = BadgeCount;
            view.BannerText = BannerText;
        }

        private void ButtonPressedHandler(object sender, EventArgs args)
        {
            // The event is re-raised with the controller, not the view, as sender, so listeners
            // receive the controller itself.
            ButtonPressed.InvokeIfNotNull(this);
        }

        public abstract void GoToFeature();

        public void Handle(AchievementsUpdatedEvent evt)
        {
            UpdateViewState();
        }

        protected void RequestLayoutUpdate()
        {
            // Lets subclasses tell listeners, with this controller as sender, that the button's
            // layout changed.
            LayoutUpdated.InvokeIfNotNull(this);
        }
    }
}
