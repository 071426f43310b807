/*
 * Drives the settings screen by copying state from singleton services into a SettingsMenuView and
 * turning the view's button events into service calls. That state covers audio, suggested friends,
 * Facebook and Google Play sign-in, push notifications, subscriptions, the help badge, the user id
 * and the version. ViewDidLoad creates the panel and registers for domain events, ViewWillAppear
 * pushes the current state into the view, and ViewDidAppear attaches the button handlers.
 * ViewWillDisappear detaches those handlers and unregisters from domain events. Domain events
 * reuse the same Update methods, so every path refreshes the view the same way.
 */
using System;
using Cymetec;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using AnalyticsService = MeldeVex.Client.Assets.Scripts.Services.Analytics.AnalyticsService;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using static MeldeVex.Client.Assets.Scripts.Utilities.AndroidHelper;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Settings {
	public class SettingsMenuViewController : ViewController,
	                                          IDomainEventHandler,
	                                          IDomainEventHandler<ApplicationGainedFocusEvent>,
	                                          IDomainEventHandler<ApplicationFastGainedFocusEvent>,
	                                          IDomainEventHandler<UserAvatarChangedEvent>,
	                                          IDomainEventHandler<HomeNumberBadgeUpdatedEvent>,
	                                          IDomainEventHandler<NotificationInfoUpdatedEvent>,
	                                          IDomainEventHandler<UserLoggedInEvent> {
		/// <summary>
		/// Delay passed to WaitAndCallback before Google Play sign-in state is read again after a
		/// focus event.
		/// </summary>
		private const float GooglePlayButtonUpdateDelay = 0.2f;

		/// <summary>
		/// The back button only raises this event; this controller does nothing else to close
		/// itself, so closing is left to whoever subscribes.
		/// </summary>
		internal event EventHandler SettingsMenuClosed;

		private PlayerViewController AvatarVC;

		#region ViewController properties

		/// <summary>
		/// The getter reads AudioManager each time, so the controller keeps no copy that could go
		/// stale. The setter stores the value first and then refreshes the view, so the toggle
		/// always shows the stored value.
		/// </summary>
		private bool SoundEnabled {
			get { return Singleton<AudioManager>.Instance.SoundEnabled; }
			set {
				Singleton<AudioManager>.Instance.SoundEnabled = value;
				UpdateSoundEnabled();
			}
		}

		/// <summary>
		/// Same pattern as SoundEnabled: write to AudioManager, then refresh the music toggle from
		/// the value just stored.
		/// </summary>
		private bool MusicEnabled {
			get { return Singleton<AudioManager>.Instance.MusicEnabled; }
			set {
				Singleton<AudioManager>.Instance.MusicEnabled = value;
				UpdateMusicEnabled();
			}
		}

		/// <summary>
		/// The value lives in SocialChallengeGamesService. Writing it refreshes the
		/// suggested-friends toggle straight away.
		/// </summary>
		private bool SuggestedFriendsEnabled {
			get { return Singleton<SocialChallengeGamesService>.Instance.SuggestedUsersEnabled; }
			set {
				Singleton<SocialChallengeGamesService>.Instance.SuggestedUsersEnabled = value;
				UpdateSuggestedFriendsEnabled();
			}
		}

		public override Services.Rewards.NavigationContentType NavigationContentType {
			get {
				return Services.Rewards.NavigationContentType.ClaimControl;
			}
		}

		#endregion ViewController properties

		public override Services.Rewards.NavigationHeaderStateRequest GetHeaderStateRequest() {
			return new Services.Rewards.NavigationHeaderStateRequest(
				HeaderConfig.Minimized(), false);
		}

		/// <summary>
		/// The panel must exist before Init, because Init receives ControllerPanel. Registering
		/// here lets domain events call the Update methods from load onward.
		/// </summary>
		protected override void ViewDidLoad() {
			AddViewControllerPanel(750, true);
			GetView<SettingsMenuView>().Init(ControllerPanel);
			DomainEvents.RegisterDomainEventHandler(this);
		}

		/// <summary>
		/// Every value is read fresh each time the screen is about to show, so changes made while
		/// it was hidden appear on the next show. The tutorial prompt is hidden first.
		/// </summary>
		protected override void ViewWillAppear() {
			Singleton<TutorialService>.Instance.HidePrompt();

			UpdateUserId();
			UpdateVersionNumber();
			UpdateFacebookLoggedIn(Singleton<FacebookService>.Instance.IsFacebookConnected);
			UpdateGoogleLoggedIn(Singleton<DeviceManagement>.Instance.IsGooglePlayAuthenticated);
			UpdateSoundEnabled();
			UpdateMusicEnabled();
			UpdateSuggestedFriendsEnabled();
			UpdateNotificationsButton();
			UpdateHelpBadge();
			UpdateSubscriptionVisibility();
			CymetecPlatform.Instance.UpdateHelpNotificationCount();
		}

		/// <summary>
		/// Each += here is matched by a -= in ViewWillDisappear, so a repeated appear/disappear
		/// cycle never attaches a handler twice.
		/// </summary>
		protected override void ViewDidAppear() {
			var view = GetView<SettingsMenuView>();

			view.BackButtonPressed += BackButtonPressedHandler;
			view.FacebookPressed += FacebookPressedHandler;
			view.GooglePressed += GooglePressedHandler;
			view.GoogleConnectedPressed += GoogleConnectedPressedHandler;
			view.NotificationsButtonPressed += NotificationsButtonPressedHandler;
			view.SubscriptionButtonPressed += SubscriptionButtonPressedHandler;
			view.MusicPressed += MusicPressedHandler;
			view.SoundPressed += SoundPressedHandler;
			view.HelpPressed += HelpPressedHandler;
			view.SuggestedFriendsPressed += SuggestedFriendsPressedHandler;
		}

		protected override void ViewWillDisappear() {
			DomainEvents.UnregisterDomainEventHandler(this);

			var view = GetView<SettingsMenuView>();

			view.BackButtonPressed -= BackButtonPressedHandler;
			view.FacebookPressed -= FacebookPressedHandler;
			view.GooglePressed -= GooglePressedHandler;
			view.GoogleConnectedPressed -= GoogleConnectedPressedHandler;
			view.NotificationsButtonPressed -= NotificationsButtonPressedHandler;
			view.SubscriptionButtonPressed -= SubscriptionButtonPressedHandler;
			view.MusicPressed -= MusicPressedHandler;
			view.SoundPressed -= SoundPressedHandler;
			view.HelpPressed -= HelpPressedHandler;
			view.SuggestedFriendsPressed -= SuggestedFriendsPressedHandler;
		}

		private void UpdateSoundEnabled() {
			var view = GetView<SettingsMenuView>();

			view.SoundEnabled = SoundEnabled;
		}

		private void UpdateMusicEnabled() {
			var view = GetView<SettingsMenuView>();

			view.MusicEnabled = MusicEnabled;
		}

		private void UpdateFacebookLoggedIn(bool isFacebookConnected) {
			var view = GetView<SettingsMenuView>();

			view.IsFacebookConnected = isFacebookConnected;
		}

		private void UpdateSuggestedFriendsEnabled() {
			var view = GetView<SettingsMenuView>();

			view.SuggestedFriendsEnabled = SuggestedFriendsEnabled;
		}

		/// <summary>
		/// The item is shown only when the store configuration flag is on and SubscriptionsForStore
		/// is not IsNullOrEmpty. If either check fails, the item is hidden.
		/// </summary>
		private void UpdateSubscriptionVisibility() {
			var view = GetView<SettingsMenuView>();
			bool showSubscriptions = StoreConfigurations.Subscriptions.ShowSubscriptionsSettingsMenuItem &&
			                         !Singleton<SubscriptionsService>.Instance.SubscriptionsForStore.IsNullOrEmpty();
			view.SubscriptionEnabled = showSubscriptions;
		}

		private void UpdateGoogleLoggedIn(bool isGoogleConnected) {
			var view = GetView<SettingsMenuView>();

			view.IsGoogleConnected = isGoogleConnected;
		}

		private void UpdateUserId() {
			var user = Singleton<UserService>.Instance.User;
			// With no user yet, the view gets an empty id rather than a null dereference.
			string userid = user != null ? user.Id.ToString() : string.Empty;
			var view = GetView<SettingsMenuView>();

			view.UserId = userid;
		}

		private void UpdateVersionNumber() {
			string version = NativeInfo.GetAppVersion();
			string build = NativeInfo.GetAppBuildNumber();
			var view = GetView<SettingsMenuView>();

			view.SetVersion(version, build);
		}

		/// <summary>
		/// Connected: a logout confirmation is shown, and the view changes only after the user
		/// accepts. Not connected: input is blocked for 0.5 before the Facebook login starts.
		/// </summary>
		private void FacebookPressedHandler(object sender, EventArgs args) {
			if (Singleton<FacebookService>.Instance.IsFacebookConnected) {
				ShowLogoutAlertView("Facebook", () => {
					Singleton<FacebookService>.Instance.Logout();
					UpdateFacebookLoggedIn(false);
				});
			} else {
				// The analytics context is set before the login starts, so the connect is
				// attributed to the settings menu.
				Services.UI.UIService.BlockInputForSecondsAndCallback(0.5f, () => {
					Singleton<AnalyticsService>.Instance.LastFacebookConnectContext =
						ConnectionInfo.FacebookConnectContext.SettingsMenu;
					Singleton<Services.UI.UIService>.Instance.ShowActivityIndicator("Logging You In");
					// The activity indicator is hidden on every return. When there is no error, a
					// declined account switch shows the account as disconnected. For example, if
					// error is null, DeclinedSwitch is false and switchedAccounts is true, the
					// view is left unchanged here.
					Singleton<FacebookService>.Instance.LoginWithFacebook((error, switchedAccounts) => {
						WoFDebug.LeaveBreadcrumb("LoginWithFacebook returned", null);
						Singleton<Services.UI.UIService>.Instance.HideActivityIndicator();
						error.HandleStandardFacebookErrors();
						if (error == null) {
							if (Singleton<UserService>.Instance.SwitchAccountInfo.DeclinedSwitch) {
								UpdateFacebookLoggedIn(false);
							} else if (!switchedAccounts) {
								UpdateFacebookLoggedIn(true);
							}
						}
					});
				});
			}
		}

		/// <summary>
		/// Mirrors the Facebook flow but checks network first. Standard Google Play error handling
		/// runs only for a non-null error.
		/// </summary>
		private void GooglePressedHandler(object sender, EventArgs args) {
			if (Singleton<DeviceManagement>.Instance.IsGooglePlayAuthenticated) {
				ShowLogoutAlertView("Google Play", () => {
					Singleton<DeviceManagement>.Instance.SignOutGooglePlayService();
					UpdateGoogleLoggedIn(false);
				});
			} else {
				// Without connectivity, a generic network error is shown and the method returns
				// before the activity indicator appears.
				if (!NetworkService.HasNetworkConnectivity) {
					Singleton<Services.Alert.AlertService>.Instance.AlertGenericNetworkError(
						Errors.General.NetworkingError);
					return;
				}
				Singleton<Services.UI.UIService>.Instance.ShowActivityIndicator("Logging You In", true, true);
				// Branch order matters: error first, then a declined switch (shown as
				// disconnected), then a switched account (left untouched). Only a plain success
				// marks the account connected.
				AuthHelper.GoogleAuth.Authenticate(true, (error, switchedAccounts) => {
					Singleton<Services.UI.UIService>.Instance.HideActivityIndicator();
					if (error != null) {
						error.HandleStandardGooglePlayErrors();
					} else if (Singleton<UserService>.Instance.SwitchAccountInfo.DeclinedSwitch) {
						UpdateGoogleLoggedIn(false);
					} else if (!switchedAccounts) {
						UpdateGoogleLoggedIn(true);
					}
				});
			}
		}

		private void GoogleConnectedPressedHandler(object sender, EventArgs args) {
			// Opens the achievements screen through Unity's Social API.
			UnityEngine.Social.ShowAchievementsUI();
		}

		private void BackButtonPressedHandler(object sender, EventArgs args) {
			SettingsMenuClosed.InvokeIfNotNull(this);
		}

		private void NotificationsButtonPressedHandler(object sender, EventArgs args) {
			Singleton<NotificationService>.Instance.OpenAppNotificationsSettings();
		}

		private void SubscriptionButtonPressedHandler(object sender, EventArgs args) {
			Singleton<SubscriptionManager>.Instance.ShowManagementPopup(Singleton<SubscriptionsService>.Instance
				.GetActiveUserSubscription());
		}

		/// <summary>
		/// Toggling through the property means the service write and the view refresh always happen
		/// together.
		/// </summary>
		private void MusicPressedHandler(object sender, EventArgs args) {
			MusicEnabled = !MusicEnabled;
		}

		private void SoundPressedHandler(object sender, EventArgs args) {
			SoundEnabled = !SoundEnabled;
		}

		private void HelpPressedHandler(object sender, EventArgs args) {
			Singleton<Services.UI.UIService>.Instance.ShowHelp();
		}

		private void SuggestedFriendsPressedHandler(object sender, EventArgs eventArgs) {
			SuggestedFriendsEnabled = !SuggestedFriendsEnabled;
		}

		/// <summary>
		/// Builds a Decision alert whose message names the account. For example, "Google Play"
		/// gives "Are you sure you want to log out of Google Play?". onAccept runs only when the
		/// Accept button is pressed; any other response does nothing.
		/// </summary>
		private void ShowLogoutAlertView(string accountType, Action onAccept = null) {
			var alert =
				new Components.Alert.AlertModel(Enums.Alerts.AlertType.Decision, "LOGGING OUT",
					string.Format("Are you sure you want to log out of {0}?", accountType)) {
						ViewResourceName = "LogoutAlertView",
						AcceptButtonText = "YES",
						CancelButtonText = "NO"
					};

			Singleton<Services.Alert.AlertService>.Instance.AlertUser(alert, response => {
				if (response.ButtonTypePressed == Enums.Alerts.AlertButtonType.Accept) {
					onAccept.SafeCall();
				}
			}, alertCategory: Enums.Alerts.AlertCategory.Normal);
		}

		private void UpdateHelpBadge() {
			var view = GetView<SettingsMenuView>();

			view.HelpBadgeNumber = CymetecPlatform.Instance.HelpShiftNotificationCount;
		}

		#region IDomainEventHandler

		public void Handle(HomeNumberBadgeUpdatedEvent evt) {
            UpdateHelpBadge();
        }

		public void Handle(UserLoggedInEvent evt) {
			UpdateUserId();
		}

		/// <summary>
		/// Does nothing while AvatarVC is null.
		/// </summary>
		public void Handle(UserAvatarChangedEvent evt) {
			if (AvatarVC != null) {
				AvatarVC.UpdatePlayerAvatarTexture();
			}
		}

		/// <summary>
		/// Both focus events trigger the same delayed re-read of Google Play sign-in state.
		/// </summary>
		public void Handle(ApplicationGainedFocusEvent evt) {
			UpdateGooglePlayButton();
		}

		public void Handle(ApplicationFastGainedFocusEvent evt) {
			UpdateGooglePlayButton();
		}

		public void Handle(NotificationInfoUpdatedEvent evt) {
			UpdateNotificationsButton();
		}

		#endregion IDomainEventHandler

		/// <summary>
		/// IsGooglePlayAuthenticated is read when the delayed callback runs, not when it is
		/// scheduled, so it reflects state after GooglePlayButtonUpdateDelay has passed.
		/// </summary>
		private void UpdateGooglePlayButton() {
			this.WaitAndCallback(GooglePlayButtonUpdateDelay, () => {
				UpdateGoogleLoggedIn(Singleton<DeviceManagement>.Instance.IsGooglePlayAuthenticated);
			});
		}

		private void UpdateNotificationsButton() {
			var view = GetView<SettingsMenuView>();

			// The button is enabled exactly when NotificationInfo reports push as off, and
			// disabled while push is on.
			view.SetNotificationsButtonEnabled(!Singleton<NotificationService>.Instance.NotificationInfo.IsPushEnabled);
		}
	}
}
