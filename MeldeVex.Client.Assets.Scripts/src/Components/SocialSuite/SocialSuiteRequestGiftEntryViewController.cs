/*
 * Controller for one row of the gift request list. Init must run before the view loads, because
 * ViewDidLoad reads the friend and the disabled flag that Init stores. ViewDidLoad creates the
 * avatar child, sets the name and picks one of three row states from GiftingService and the
 * disabled flag. While visible, the controller listens for the row's toggle button and for
 * EquippedVanityItemsEvent. Each toggle flips the checkmark and notifies the owner through the
 * callback given to Init.
 */
using System;

using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class SocialSuiteRequestGiftEntryViewController : ViewController,
        IDomainEventHandler,
        IDomainEventHandler<EquippedVanityItemsEvent>
    {
        #region Private Properties

        /// <summary>
        /// Created only when null, so it is reused if ViewDidLoad runs again.
        /// </summary>
        private PlayerViewController PlayerVC { get; set; }
        private BasePlayer FriendPlayer { get; set; }
        /// <summary>
        /// Only affects the row when GiftingService still allows a request from this friend.
        /// </summary>
        private bool IsPlayerDisabled { get; set; }
        /// <summary>
        /// Called after each toggle without the new state; the owner reads IsCheckmarkOn to find
        /// it.
        /// </summary>
        private Action OnCheckmarkStateChanged { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Forwards straight to the view; unlike TimerText, the view is not null-checked here.
        /// </summary>
        public bool IsCheckmarkEnabled
        {
            get
            {
                return GetView<SocialSuiteRequestGiftEntryView>().IsCheckmarkEnabled;
            }

            set
            {
                GetView<SocialSuiteRequestGiftEntryView>().IsCheckmarkEnabled = value;
            }
        }
        public bool IsCheckmarkOn
        {
            get
            {
                return GetView<SocialSuiteRequestGiftEntryView>().IsCheckmarkOn;
            }

            set
            {
                GetView<SocialSuiteRequestGiftEntryView>().IsCheckmarkOn = value;
            }
        }

        public int FriendUserId
        {
            get
            {
                return FriendPlayer.UserId;
            }
        }

        /// <summary>
        /// If the view does not exist yet, the value is dropped, since this controller keeps no
        /// copy.
        /// </summary>
        public string TimerText
        {
            set
            {
                var view = GetView<SocialSuiteRequestGiftEntryView>();
                if (view != null)
                {
                    view.TimerText = value;
                }
            }
        }

        /// <summary>
        /// Only stores the values; nothing is shown until ViewDidLoad.
        /// </summary>
        internal void Init(BasePlayer friendPlayer, bool isPlayerDisabled, Action onCheckmarkStateChanged)
        {
            FriendPlayer = friendPlayer;
            IsPlayerDisabled = isPlayerDisabled;
            OnCheckmarkStateChanged = onCheckmarkStateChanged;
		}

        #endregion

        #region View Lifecycle

        protected override void ViewDidLoad()
        {
            SocialSuiteRequestGiftEntryView view = GetView<SocialSuiteRequestGiftEntryView>();

            if (PlayerVC == null)
            {
                PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerViewContainer);
            }

            PlayerVC.Init(
                FriendPlayer, 
                false,
                null,
                false,
                PlayerProfileInfo.OpenContext.MainMenu);
            view.PlayerName = FriendPlayer.TruncatedDisplayName();
            // Defaults are enabled and unchecked; the branches below override them.
            view.IsCheckmarkEnabled = true;
            view.IsCheckmarkOn = false;

            // Three outcomes. Can request and not disabled: toggleable. Can request but disabled:
            // grayed, no button, timer shown. Cannot request: also shows the gift-received label.
            if (Singleton<GiftingService>.Instance.CanRequestGiftFromFriend(FriendPlayer))
            {
                if (IsPlayerDisabled)
                {
                    view.IsCheckmarkEnabled = false;
                    view.IsGrayed = true;
                    view.TimerVisible = true;
                }
            }
            else
            {
                view.IsCheckmarkEnabled = false;
                view.IsGiftReceived = true;
                view.IsGrayed = true;
                view.TimerVisible = true;
            }
        }

        protected override void ViewDidAppear()
        {
            // Paired with the unregister in ViewWillDisappear, so avatar frame updates reach this
            // row only while it is on screen.
            DomainEvents.RegisterDomainEventHandler<EquippedVanityItemsEvent>(this);
            RegisterEvents();
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler<EquippedVanityItemsEvent>(this);
            UnregisterEvents();
        }

        #endregion
        #region Register Events

        private void RegisterEvents()
        {
            SocialSuiteRequestGiftEntryView view = GetView<SocialSuiteRequestGiftEntryView>();
            
            // Only an assertion; the subscription below still dereferences the view.
            WoFDebug.Assert(view != null, "SocialSuiteRequestGiftEntryViewRegisterEvents is being called when the view doesn't exist");
            
            view.ToggleButtonPressed += ToggleCheckmarkHandler;
        }

        private void UnregisterEvents()
        {
            SocialSuiteRequestGiftEntryView view = GetView<SocialSuiteRequestGiftEntryView>();
            view.ToggleButtonPressed -= ToggleCheckmarkHandler;
        }

        #endregion

        #region Domain Event Handlers

        public void Handle(EquippedVanityItemsEvent evt)
        {
            // PlayerVC has no value only before the first ViewDidLoad.
            if (PlayerVC != null)
            {
                PlayerVC.EquippedVanityFrame = evt.EquippedVanityFrame;
            }
        }

        #endregion

        #region Button Actions

        private void ToggleCheckmarkHandler(object sender, EventArgs args)
        {
            SocialSuiteRequestGiftEntryView view = GetView<SocialSuiteRequestGiftEntryView>();

            // Clicks on a row whose checkmark is disabled change nothing and do not invoke the
            // callback.
            if(view.IsCheckmarkEnabled)
            {
                view.IsCheckmarkOn = !view.IsCheckmarkOn;
                CoEx.SafeCall(OnCheckmarkStateChanged);
            }
        }

        #endregion
    }
}
