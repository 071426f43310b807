/*
 * Central UI access point for the client. It is a singleton that, when built, finds the scene's 3D
 * camera, UI camera, 3D root and UI root. It then creates, tracks and removes single-instance
 * overlay views through ViewManager. Each overlay (activity indicator, screen transition, login,
 * collectible description, FPS counter, settings menu, player header) is held in a field that is
 * non-null while that view exists. World-space cameras share one stack, whose top is the camera in
 * use. OnUpdate feeds the Escape key to GoBack, which picks the top view by panel and widget
 * depth, and store, inbox, tournament and help requests are forwarded to their services.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cymetec;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Contexts.ActivityIndicator;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Settings;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Common.Models.Achievements;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;
using MeldeVex.Client.Assets.Scripts.Components.Achievements;
using WoFCommon = MeldeVex.Common.Models;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using WoFGameModels = MeldeVex.Common.Models.Game;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Models.Common;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.DebugTools;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;

namespace MeldeVex.Client.Assets.Scripts.Services.UI
{
	public class UIService : Singleton<UIService>
	{
		public enum ScreenTransitionType
		{
			Default,
			Launch
		}

		/// <summary>
		/// Raised when the player header finishes applying a requested state;
		/// ApplyFullStateCompletedHandler forwards it, passing this service.
		/// </summary>
		public event EventHandler ApplyPlayerHeaderStateCompleted;
		/// <summary>
		/// Raised when the player header starts applying a requested state;
		/// ApplyFullStateStartedHandler forwards it with null and the header's own args.
		/// </summary>
		public event EventHandler<ApplyFullStateStartedArgs> ApplyPlayerHeaderStateStarted;

		/// <summary>
		/// How to make a 3D camera:
		/// 1) From menu, create --> camera
		/// 2) reposition and set as child of "3D Root" (important for getting clicks)
		/// 3) Set the culling mask appropriately
		/// 4) Set the depth to be less than UI camera, such as -10
		/// 5) disable the camera (it gets activated in code)
		/// </summary>

		// Main World Space Camera
		// NOTE: this will be a regular UnityEngine camera that is a child of a Widget
		// This can be set via SetWorldSpaceCamera()
		// For example, the loading view will set the scene camera as the world space camera
		// The loading view will be responsible for resetting the world space camera to be the 3D camera
		private Stack<Camera> WorldSpaceCameras { get; set; }
		/// <summary>
		/// Created once in the constructor; override configs and refresh requests are handed to it.
		/// </summary>
		private NavigationManager NavigationManager { get; set; }
		/// <summary>
		/// Non-null only while an activity indicator exists. ShowActivityIndicator skips while it
		/// is set, and HideActivityIndicator clears it before removal starts.
		/// </summary>
		private ActivityIndicatorViewController ActivityIndicatorVC { get; set; }
		/// <summary>
		/// Set from StartScreenTransition until EndScreenTransition's removal callback runs. While
		/// it is set, OnUpdate drops back presses unless an alert is open, and further starts
		/// return at once.
		/// </summary>
		private ScreenTransitionViewController ScreenTransitionVC { get; set; }
		/// <summary>
		/// Top of the camera stack; Stack.Peek throws InvalidOperationException if the stack is
		/// empty.
		/// </summary>
		public Camera WorldSpaceCamera                              { get { return this.WorldSpaceCameras.Peek(); } }
		/// <summary>
		/// The camera found as "3D Camera" at construction; it is pushed first and so sits at the
		/// bottom of WorldSpaceCameras.
		/// </summary>
		public Camera WorldSpace3DCamera                            { get; private set; }
		public GameObject WorldSpace3DCameraRoot                    { get; private set; }
		public UIRoot UIRoot                                        { get; private set; }
		public Camera UiCamera                                      { get; private set; }
		public Transform UIRootTransform                            { get; private set; }
		/// <summary>
		/// Created lazily by ConfigurePlayerHeaderVC on first use and never cleared in this class,
		/// so once made the same header serves every later call.
		/// </summary>
		private PlayerHeaderViewController PlayerVC                 { get; set; }
		private AchievementUnlockedViewController AchievementUnlockedVC {get; set;}
		private Queue<Achievement> AchievementsToToast              { get; set; }
		/// <summary>
		/// Non-null between ShowLoginScreen and the login view's dismiss callback.
		/// </summary>
		private LoginScreenViewController LoginScreenVC 			{ get; set; }
		private CollectibleDescriptionViewController CollectibleDescriptionVC { get; set; }
		/// <summary>
		/// IsSettingsMenuOpen reports whether this is non-null; it is set on create and cleared on
		/// close.
		/// </summary>
		private SettingsMenuViewController SettingsMenuViewController { get; set; }

		private FPSViewController FPSVC                             { get; set; }

		/// <summary>
		/// Reads the listener of the object assigned to UICamera.genericEventHandler, which the
		/// constructor sets to the UI camera's game object.
		/// </summary>
		public UIEventListener UIGenericEventHandler
		{
			get { return UICamera.genericEventHandler.GetEventListener(); }
		}

		public bool IsStoreOpen                     { get { return StoreManager.Instance.IsStoreOpen; } }
		public bool IsOutOfTicketPopupVisible       { get { return StoreManager.Instance.IsOutOfTicketPopupVisible; } }
		/// <summary>
		/// False both before the header is first created and while it exists but is hidden.
		/// </summary>
		public bool IsPlayerHeaderVisible           { get { return this.PlayerVC != null && this.PlayerVC.IsViewVisible; } }
		/// <summary>
		/// True from CreateAndShowSettingsMenu until CloseSettingsMenu, whether or not the menu's
		/// transition has finished.
		/// </summary>
		public bool IsSettingsMenuOpen              { get { return this.SettingsMenuViewController != null; } }
		public bool IsFastPlayLeaderboardsPopupOpen { get { return TournamentService.Instance.IsFastPlayLeaderboardsPopupOpen; } }
		public bool IsInboxScreenOpen               { get { return InboxService.Instance.IsOpen; } }

		// obsolete constructors will cause the build to fail (nice!)
		[Obsolete("Use instance property to access singleton", true)]
		public UIService()
		{
			// The stack must exist before the push below, since WorldSpaceCamera reads it with
			// Peek.
			this.WorldSpaceCameras = new Stack<Camera>();

			// find UI, 3D, and world space cameras from Scene
			GameObject camera = GameObject.Find("3D Camera");
			// Scene objects must be named exactly "3D Camera", "UI Camera", "_3D Root" and "_UI
			// Root". GameObject.Find returns null for a missing name, so a missing camera or UI
			// root ends in a NullReferenceException at the following member access.
			WoFDebug.Assert(camera != null, "@>@>@>@>@>@> camera 3D Camera not found!");
			Camera worldSpaceCamera = camera.GetComponent<Camera>();
			WoFDebug.Assert(worldSpaceCamera != null, "@>@>@>@>@>@> object 3D Camera does not have a camera!");
			WoFDebug.LogFormatted("@>@>@>@>@>@> initializing world space camera: {0}:{1}(active: {2})", camera, worldSpaceCamera, worldSpaceCamera.gameObject.activeSelf);
			this.WorldSpace3DCamera = worldSpaceCamera;
			// The 3D camera becomes the base of the stack. RemoveWorldSpaceCamera must never pop
			// it, because its Peek right after the pop would then throw on the empty stack.
			this.WorldSpaceCameras.Push(worldSpaceCamera);

			this.UiCamera = GameObject.Find("UI Camera").GetComponent<Camera>();
			this.WorldSpace3DCameraRoot = GameObject.Find("_3D Root");

			this.UIRoot = GameObject.Find("_UI Root").GetComponent<UIRoot>();
			this.UIRootTransform = this.UIRoot.transform;

			//Achievement Toasts
			this.AchievementsToToast = new Queue<Achievement>();

			//Pop screen handling navigation
			this.NavigationManager = new NavigationManager();

			//Monitor UI Input events
			UICamera.genericEventHandler = this.UiCamera.gameObject;
		}

		/// <summary>
		/// Camera.rect uses normalized viewport units, so width and height are fractions of the
		/// screen while x and y stay put. For example, (1, 0.5) keeps the origin and limits the UI
		/// camera to half the screen height.
		/// </summary>
		public void SetUIViewPortSize(float width, float height)
		{
			this.UiCamera.rect = new Rect(this.UiCamera.rect.x, this.UiCamera.rect.y, width, height);
		}

		/// <summary>
		/// Per-frame input hook that treats Escape as the hardware back button; it must be called
		/// from an outside update loop.
		/// </summary>
		public void OnUpdate()
		{
			// While a screen transition is up, back presses are dropped unless an alert is open.
			// When an alert is open, the press still goes on to GoBack.
			if (this.ScreenTransitionVC != null && !AlertService.Instance.IsAlertOpen)
			{
				return;
			}

			// RequestInputPermission guards against repeated taps; when it refuses, the key press
			// is not stored for later.
			if (Input.GetKeyDown(KeyCode.Escape) && PreventUiButtonMultiTapping.RequestInputPermission())
			{
				this.GoBack();
			}
		}

		public void GoBack()
		{
			// Takes the highest visible view that responds to the back button at all. Views set to
			// Ignore are passed over, so a lower view can receive the press; if no view qualifies,
			// nothing happens.
			View backView = this.GetTopView(true, view => view.HardwareBackButtonResponse != View.HardwareBackButtonSupport.Ignore);

			if (backView != null)
			{
				backView.HardwareBackButtonPressed();
			}
		}

		/// <summary>
		/// Scans every View under the UI camera and keeps the one with the greatest panel depth,
		/// breaking ties by widget depth. With requireIsVisible false, inactive objects are
		/// included too. The skip test uses strict greater-than, so a later view with equal depths
		/// replaces an earlier one: A (panel 10, widget 5) then B (10, 5) yields B, while C (9,
		/// 100) loses to both. Returns null when nothing passes the predicate.
		/// </summary>
		public View GetTopView(bool requireIsVisible = true, Predicate<View> predicate = null)
		{
			IEnumerable<View> views = requireIsVisible ?
				this.UiCamera.GetComponentsInChildren<View>().Where(view => view.IsVisible) :
				this.UiCamera.GetComponentsInChildren<View>(true);

			View topView = null;
			int? maxPanelDepth = null;
			int? maxViewDepth = null;
			foreach (var view in views)
			{
				if (predicate != null && !predicate.Invoke(view))
				{
					continue;
				}

				UIWidget viewWidget = view.GetComponent<UIWidget>();
				// A view without a widget reads panel depth from its own UIPanel and widget depth
				// from BaseDepth. A missing panel either way falls back to BasePanelDepth.
				UIPanel viewPanel = viewWidget == null ? view.GetComponent<UIPanel>() : viewWidget.panel;
				int panelDepth = viewPanel != null ? viewPanel.depth : view.BasePanelDepth;
				int viewDepth = viewWidget != null ? viewWidget.depth : view.BaseDepth;

				// if we know about max values
				if (maxPanelDepth != null && maxViewDepth != null)
				{
					// if the new panel has a lower depth AND this is not the upper-most view panel
					// and it isn't part of the same view panel that has a greater widget depth
					if (maxPanelDepth > panelDepth ||
					    maxPanelDepth == panelDepth &&
						maxViewDepth > viewDepth)
					{
						continue;
					}
				}

				// update max values and select view
				maxPanelDepth = panelDepth;
				maxViewDepth = viewDepth;
				topView = view;
			}

			return topView;
		}

		/// <summary>
		/// Tears down the overlays in a fixed order. The store closes without the big transition
		/// and the settings menu without animation. The header is then hidden (this creates it if
		/// none exists yet), the indicator removed, and any transition ended with readability
		/// enforced.
		/// </summary>
		public void CloseAllChildViews()
		{
			this.CloseStore(false);
			this.CloseTicketPopup();
			this.CloseInbox();
			this.CloseSettingsMenu(false);
			this.HidePlayerHeader();
			this.HideActivityIndicator();
			this.EndScreenTransition(null, true);
		}

		/// <summary>
		/// Only one indicator exists at a time. A call while one is up is skipped entirely, so its
		/// message, blocking flag and showImmediately are not applied.
		/// </summary>
		public void ShowActivityIndicator(string message, bool blockUserInput = true, bool showImmediately = false)
		{
			if (this.ActivityIndicatorVC != null)
			{
				WoFDebug.Log("Skipping show activity indicator");
				return;
			}
			WoFDebug.Log("Showing activity indicator");
			this.ActivityIndicatorVC = ViewControllerExtensions.InstantiateUiViewController<ActivityIndicatorViewController>();
			// ShowImmediately is set before the controller is added and shown, so the view has the
			// value from the start.
			this.ActivityIndicatorVC.ShowImmediately = showImmediately;
			ViewManager.Instance.AddViewController(this.ActivityIndicatorVC);
			
			this.ActivityIndicatorVC.Show(message, blockUserInput);
		}

		/// <summary>
		/// With no indicator, onComplete runs at once. Otherwise the field is cleared before
		/// removal starts, so a ShowActivityIndicator made during the removal creates a fresh
		/// indicator instead of being skipped. In that case onComplete waits for ViewManager to
		/// finish removing the old one.
		/// </summary>
		public void HideActivityIndicator(Action onComplete = null)
		{
			if (this.ActivityIndicatorVC == null)
			{
				WoFDebug.Log("Skipping hide activity indicator");
				CoEx.SafeCall(onComplete);
				return;
			}

			WoFDebug.Log("Hiding activity indicator");
			ActivityIndicatorViewController activityIndicatorVC = this.ActivityIndicatorVC;
			this.ActivityIndicatorVC = null;
			ViewManager.Instance.RemoveViewController(activityIndicatorVC, onComplete);
		}

		/// <param name="onComplete">Callback invoked when transition off completes.</param>
		public void StartScreenTransition(Action onComplete = null, ScreenTransitionType transitionType = ScreenTransitionType.Default, bool animateIntro = true, bool enableTips = true)
		{
			// we don't want to transition more than once.
			WoFDebug.Log("Start screen transition");
			// A second start while one exists runs onComplete immediately and leaves the running
			// transition as it is. The new type, intro and tip arguments are ignored.
			if (this.ScreenTransitionVC != null)
			{
				CoEx.SafeCall(onComplete);
				return;
			}

			string prefabName = null;
			switch (transitionType)
			{
			case ScreenTransitionType.Default:
				prefabName = null;  // this will instantiate the default prefab
				break;
			case ScreenTransitionType.Launch:
				// The Launch type loads this named prefab instead of the default one.
				prefabName = "LaunchScreenTransitionView";
				break;
			}

			this.ScreenTransitionVC = ViewControllerExtensions.InstantiateUiViewController<ScreenTransitionViewController>(prefabName, false);
			// The tip flag is set before the view loads, as its ViewDidLoad reads it.
			this.ScreenTransitionVC.EnableTip = enableTips;
			ViewManager.Instance.AddViewController(this.ScreenTransitionVC);

			// onComplete is handed to SetViewIsVisible rather than called here, so it runs when
			// the view reports that its show has finished.
			this.ScreenTransitionVC.SetViewIsVisible(true, animateIntro, onComplete);
		}

		/// <param name="onComplete">Callback invoked when transition off completes.</param>
		public void EndScreenTransition(Action onComplete = null, bool enforceReadability = true)
		{
			WoFDebug.Log("End screen transition");

			// we can't end a sssion that doesn't exist.
			if (this.ScreenTransitionVC == null)
			{
				CoEx.SafeCall(onComplete);
				return;
			}
			// The readability flag is set on the outgoing view before its removal starts, so the
			// value is in place during removal.
			this.ScreenTransitionVC.EnforceReadability = enforceReadability;
			ScreenTransitionViewController unshownView = this.ScreenTransitionVC;
			// The field is cleared only in the removal callback. Until removal finishes,
			// StartScreenTransition still sees a transition and returns early, and OnUpdate keeps
			// dropping back presses.
			ViewManager.Instance.RemoveViewController(unshownView, () =>
			{
				this.ScreenTransitionVC = null;
				CoEx.SafeCall(onComplete);
			});
		}
		
		/// <summary>
		/// Goes through ConfigureHeaderState, so it first creates the header if none exists, then
		/// requests the hidden state with animation.
		/// </summary>
		public void HidePlayerHeader()
		{
			this.ConfigureHeaderState(HeaderConfig.Hidden());
		}

		/// <summary>
		/// When already connected, onComplete gets a null error and false. Otherwise the callback
		/// is passed to the Facebook service's incentive alert.
		/// </summary>
		public void CheckAndShowFacebookLoginScreen(Action<TorneVik.Common.Error, bool> onComplete = null)
		{
			if(!FacebookService.Instance.IsFacebookConnected)
			{
				// Call the service method
				FacebookService.Instance.ShowFBIncentivizeAlert(callback: onComplete);
			}
			else
			{
				CoEx.SafeCall(onComplete, null, false);
			}
		}

		/// <summary>
		/// One login screen at a time is expected. The dismiss callback, given to the view through
		/// Init, removes the view, clears the field and then runs onComplete. It reads
		/// LoginScreenVC when it runs, not when it is built.
		/// </summary>
		public void ShowLoginScreen(Action onComplete = null, bool showGoogleLoginButton = false)
		{
			WoFDebug.Assert(this.LoginScreenVC == null, "Login Screen already exists.");
			this.LoginScreenVC = ViewControllerExtensions.InstantiateUiViewController<LoginScreenViewController>();
			Action dismissLoginViewCallback = () =>
			{
				ViewManager.Instance.RemoveViewController(LoginScreenVC);

				this.LoginScreenVC = null;
				CoEx.SafeCall(onComplete);
			};

			this.LoginScreenVC.Init(dismissLoginViewCallback, showGoogleLoginButton);
			ViewManager.Instance.AddViewController(this.LoginScreenVC);
		}

		/// <summary>
		/// Opens at most one description view. A call while one is shown, or a key that does not
		/// resolve to a Collectible, does nothing.
		/// </summary>
		public void ShowCollectibleDescriptionView(string commodityKey, CollectibleRewardCompletionState collectionState)
		{
			if (CollectibleDescriptionVC != null)
			{
				return;
			}
			var collectible = InventoryService.Instance.FindCommodity(commodityKey) as Models.Commodities.Collectible;

			if (collectible == null)
			{
				return;
			}
			var isOwned = true;

			// The owned state depends on the reward state: Completed is always owned, Future
			// never, and Current asks the collectible. Any other state keeps the initial true.
			switch (collectionState)
			{
				case CollectibleRewardCompletionState.Completed:
					isOwned = true;
					break;

				case CollectibleRewardCompletionState.Current:
					isOwned = collectible.IsOwned();
					break;

				case CollectibleRewardCompletionState.Future:
					isOwned = false;
					break;
			}
			this.CollectibleDescriptionVC = ViewControllerExtensions.InstantiateUiViewController<CollectibleDescriptionViewController>();
			// The view's DismissView hook points back to this service, so closing from inside the
			// view also clears the field.
			this.CollectibleDescriptionVC.DismissView = DismissCollectibleDescriptionView;
			this.CollectibleDescriptionVC.Init(collectible, isOwned);
			ViewManager.Instance.AddViewController(this.CollectibleDescriptionVC);
		}

		/// <summary>
		/// A second call finds the field null and returns, so repeated dismisses do nothing.
		/// </summary>
		public void DismissCollectibleDescriptionView()
		{
			if (CollectibleDescriptionVC == null)
			{
				return;
			}
			ViewManager.Instance.RemoveViewController(CollectibleDescriptionVC);
			CollectibleDescriptionVC = null;
		}

		/// <summary>
		/// Gets the current state of the player's header display
		/// </summary>
		/// <value>The state of the current player header.</value>
		public HeaderConfig CurrentPlayerHeaderState
		{
			// Reading this property creates and adds the header if it does not exist yet. The
			// header's current config is wrapped in a new HeaderConfig.
			get
			{
				if (this.PlayerVC == null)
				{
					this.ConfigurePlayerHeaderVC();
				}
				
				return new HeaderConfig(this.PlayerVC.CurrentHeaderConfig);
			}
		}

		private void ApplyFullStateCompletedHandler(object sender, EventArgs args)
		{
			this.ApplyPlayerHeaderStateCompleted.InvokeIfNotNull(this);
		}

		private void ApplyFullStateStartedHandler(object sender, ApplyFullStateStartedArgs e)
		{
			this.ApplyPlayerHeaderStateStarted.InvokeIfNotNull(null, e);
		}

		/// <summary>
		/// Creates, registers and subscribes in that order. The null check keeps the handlers from
		/// being attached twice, which would raise each forwarded event twice.
		/// </summary>
		private void ConfigurePlayerHeaderVC()
		{
			if (this.PlayerVC == null)
			{
				// Attach the player view
				this.PlayerVC = ViewControllerExtensions.InstantiateUiViewController<PlayerHeaderViewController>();
				ViewManager.Instance.AddViewController(this.PlayerVC);

				// Connect headerstate event handlers
				this.PlayerVC.ApplyFullStateCompleted += this.ApplyFullStateCompletedHandler;
				this.PlayerVC.ApplyFullStateStarted += this.ApplyFullStateStartedHandler;
			}
		}

		public void UpdatePlayerHeader()
		{
			if (this.PlayerVC == null)
			{
				this.ConfigurePlayerHeaderVC();
			}
			this.PlayerVC.UpdateDisplay();
		}

		/// <summary>
		/// Every header state change, including HidePlayerHeader, goes through RequestFullState; it
		/// is animated unless the caller passes false.
		/// </summary>
		public void ConfigureHeaderState(HeaderConfig config, bool animated = true)
		{
			if (this.PlayerVC == null)
			{
				this.ConfigurePlayerHeaderVC();
			}
			this.PlayerVC.RequestFullState(config, animated);
		}

		[Obsolete("You probably shouldn't be using this.")]
		public void SetNavigationManagerOverrideConfig(NavigationOverrideConfig overrideConfig)
		{
			this.NavigationManager.SetOverrideConfig(overrideConfig);
		}

		/// <summary>
		/// Unlike the update methods, this one does not create the header; with none, onComplete
		/// runs at once.
		/// </summary>
		public void AnimatePlayerHeaderRefreshFromAchievementsData(Action onComplete)
		{
			if (this.PlayerVC == null)
			{
				CoEx.SafeCall(onComplete);
				return;
			}
			this.PlayerVC.RefreshFromAchievementsData(true, onComplete);
		}

		/// <summary>
		/// Returns null when no header exists, so callers must handle a missing target.
		/// </summary>
		public Transform GetPlayerHeaderTutorialTarget(WoFCommon.Tutorial.TutorialPrompt tutorialPrompt)
		{
			return this.PlayerVC != null ? this.PlayerVC.GetTutorialTarget(tutorialPrompt) : null;
		}


		/// <summary>
		/// Hiding keeps the FPS controller rather than removing it, so showing it again reuses the
		/// same one. Hiding before one exists does nothing.
		/// </summary>
		public void ShowFPS(bool show)
		{
			if (show && this.FPSVC == null)
			{
				this.FPSVC = ViewControllerExtensions.InstantiateUiViewController<FPSViewController>();
				ViewManager.Instance.AddViewController(this.FPSVC);
			}
			if (this.FPSVC != null)
			{
				this.FPSVC.SetViewIsVisible(show, false);
			}
		}

		/// <summary>
		/// Expects the header to exist already, since this method does not create it; with none,
		/// the call after the assert dereferences null.
		/// </summary>
		public OrientationInfo GetPlayerHeaderWidgetOrientationForCommodityKey(string commodityKey, bool useIconOrientation = true)
		{
			WoFDebug.Assert(this.PlayerVC != null, "PlayerVC is null");
			return this.PlayerVC.GetWidgetOrientationForCommodityKey(commodityKey, useIconOrientation);
		}

		public void AnimatePlayerHeaderCurrencyChange(string commodityKey, int previousQuantity)
		{
			// This never creates the header; with none, nothing is animated.
			if (this.PlayerVC != null)
			{
				this.PlayerVC.AnimateCurrencyChange(commodityKey, previousQuantity);
			}
		}

		/// <summary>
		/// Write-only pass-through to the header. With no header the value is dropped, not kept for
		/// a header created later.
		/// </summary>
		public bool SuppressPlayerHeaderInventoryUpdateListeners
		{
			set
			{
				if (this.PlayerVC != null)
				{
					this.PlayerVC.SuppressInventoryUpdateListeners = value;
				}
			}
		}

		/// <summary>
		/// Same pass-through rule as the listener flag above: without a header, the value is not
		/// stored.
		/// </summary>
		public bool SuppressPlayerHeaderInventoryUpdateCall
		{
			set
			{
				if (this.PlayerVC != null)
				{
					this.PlayerVC.SuppressInventoryUpdateCall = value;
				}
			}
		}

		public void ToastAchievementBanner(Achievement achievement)
		{
		}

		/// <summary>
		/// Pushes a camera on top: the current top is deactivated and the new one activated, so of
		/// the stacked cameras only the latest pushed is left active. Pushing the camera already on
		/// top deactivates and then reactivates it, leaving it active.
		/// </summary>
		public void SetWorldSpaceCamera(Camera camera)
		{
			WoFDebug.Log("@>@>@>@>@>@>@> pushing world space camera: " + camera.transform.PathInScene());
			this.WorldSpaceCameras.Peek().gameObject.SetActive(false);
			camera.gameObject.SetActive(true);
			this.WorldSpaceCameras.Push(camera);
		}

		/// <summary>
		/// Pops whatever is on top whether or not it equals camera, deactivates it, and activates
		/// the camera now on top. The argument is only compared for the assert and used in the log.
		/// </summary>
		public void RemoveWorldSpaceCamera(Camera camera)
		{
			WoFDebug.Log("@>@>@>@>@>@>@> popping world space camera: " + camera.transform.PathInScene());
			WoFDebug.Assert(this.WorldSpaceCameras.Peek() == camera, "WHOA! Attempting to pop a camera that's not on top - there might be something wrong with execution order. Top camera is " + this.WorldSpaceCameras.Peek().transform.PathInScene());

			this.WorldSpaceCameras.Pop().gameObject.SetActive(false);
			this.WorldSpaceCameras.Peek().gameObject.SetActive(true);

			WoFDebug.LogFormatted("@>@>@>@>@>@>@> next camera on top: {0}(active: {1}", this.WorldSpaceCameras.Peek().transform.PathInScene(), this.WorldSpaceCameras.Peek().gameObject.activeSelf);
		}

		/// <summary>
		/// Returns the stack as a list in pop order: the top camera first and the 3D camera last.
		/// </summary>
		internal List<Camera> __ListWorldSpaceCameras()
		{
			return this.WorldSpaceCameras.ToList();
		}

		private void AchievementUnlockCompleteHandler(object sender, EventArgs args)
		{
			ViewManager.Instance.RemoveViewController(this.AchievementUnlockedVC, () =>
			{
				this.AchievementUnlockedVC = null;
				if (this.AchievementsToToast.Count > 0)
				{
					this.ToastAchievementBanner(this.AchievementsToToast.Dequeue());
				}
			});
		}

		//Show
		public void OpenStore(StoreEnterInfo.StoreEnterContext openContext, MeldeVex.Client.Assets.Scripts.Constants.StoreSettings.StoreTabCategory category = MeldeVex.Client.Assets.Scripts.Constants.StoreSettings.StoreTabCategory.Diamonds)
		{
			// Forwards to StoreManager; the Diamonds tab opens unless the caller picks another.
			StoreManager.Instance.OpenStore(openContext, category);
		}

		//Close
		public void CloseStore(bool bigTransition = true)
		{
			// bigTransition is passed straight to StoreManager; CloseAllChildViews passes false.
			StoreManager.Instance.CloseStore(bigTransition);
		}

		public void CloseInbox()
		{
			InboxService.Instance.HideInboxScreen();
		}

		public void CloseTicketPopup()
		{
			StoreManager.Instance.QuitOutOfTicketPopup();
		}

		//API
		public void ConfirmPurchase(Components.Store.ConfirmPurchase.PurchaseInfo purchaseInfo, System.Action<Components.Store.ConfirmPurchase.PurchaseInfo.PriceOption> onComplete)
		{
			StoreManager.Instance.ConfirmPurchase(purchaseInfo, onComplete);
		}


		/// <summary>
		/// Wraps a plain cost as a normal-adjustment purchase tagged with the BonusRoundReplay
		/// trigger source, for every caller. onComplete gets true when confirmation returns a price
		/// option and false when it returns null.
		/// </summary>
		public void AttemptPurchase(Cost cost, Action<bool> onComplete)
		{
			MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase.PurchaseInfo purchaseInfo =
				new Components.Store.ConfirmPurchase.PurchaseInfo(cost, Components.Store.ConfirmPurchase.PurchaseInfo.CurrencyAdjustmentType.Normal,
			                                                  Components.Store.ConfirmPurchase.PurchaseInfo.StoreTriggerSource.BonusRoundReplay);
			ConfirmPurchase(purchaseInfo, (Components.Store.ConfirmPurchase.PurchaseInfo.PriceOption result) =>
			{
				CoEx.SafeCall(onComplete, result != null);
			});
		}

		public void ShowOutOfTicketPopup(MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase.PurchaseInfo.StoreTriggerSource storeTriggerSource = MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase.PurchaseInfo.StoreTriggerSource.Unknown)
		{
			StoreManager.Instance.ShowOutOfTicketPopup(storeTriggerSource: storeTriggerSource);
		}

		public void ShowCannotAffordPopup(MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase.PurchaseInfo.PriceOption priceOption, System.Action<MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase.PurchaseInfo.PriceOption> onComplete = null)
		{
			StoreManager.Instance.ShowCouldNotAffordMessage(priceOption, onComplete);
		}

		/// <summary>
		/// Block user from interacting with UI for a designated amount of time.
		/// </summary>
		/// <param name="time">Time.</param>
		public static void BlockInputForSecondsAndCallback(float time, Action callback)
		{
			// The activity indicator serves as the input block. If one is already up, that
			// indicator is kept and is the one hidden when the wait of time seconds ends. The
			// callback runs only after the indicator's removal completes.
			UIService.Instance.ShowActivityIndicator("Loading");
			CoEx.WaitAndCallback(CoEx.Instance, time, () =>
			{
				UIService.Instance.HideActivityIndicator(() =>
				{
					CoEx.SafeCall(callback);
				});
			});
		}

		/// <summary>
		/// Every path first waits 0.5 seconds behind the activity indicator, then refreshes help
		/// metadata before opening help. With a faqId, Key becomes the id string and Value picks
		/// page or section, so (42, Section) calls ShowFAQSection("42"); a FaqType other than Page
		/// or Section opens nothing. Without a faqId, the general help screen opens.
		/// </summary>
		public void ShowHelp(KeyValuePair<int, HelpShiftSettings.FaqType>? faqId = null)
		{
			BlockInputForSecondsAndCallback(0.5f, () =>
			{
				// All help shift calls MUST go through this call. Otherwise, Unity will crash due to duplicate static handle objects
				SetHelpShiftInfo();

				if (faqId.HasValue)
				{
					string helpStringId = faqId.Value.Key.ToString();
					switch (faqId.Value.Value)
					{
						case HelpShiftSettings.FaqType.Page:
							CymetecPlatform.Instance.ShowFAQ(helpStringId);
							break;
						case HelpShiftSettings.FaqType.Section:
							CymetecPlatform.Instance.ShowFAQSection(helpStringId);
							break;
					}
				}
				else
				{
					CymetecPlatform.Instance.ShowHelp();
				}
			});
		}

		private void SetHelpShiftInfo()
		{
			// For a logged-out user no metadata or tags are sent, and help opens without them.
			if (UserService.Instance.IsLoggedIn)
			{
				DeviceUserDto user = UserService.Instance.User;
				InventoryService inventoryService = InventoryService.Instance;
				AchievementResponse achievementResponse = AchievementService.Instance.AchievementData;
				WoFDebug.Assert(user != null && achievementResponse != null, "Since user already logged in, these data should not be null");

				// Each entry is sent as one metadata pair. Level comes from achievement data and
				// the currency counts from the inventory service, all read at call time.
				Dictionary<string, string> convertedCustomInfo = new Dictionary<string, string>
				{
					{ HelpShiftSettings.DeviceToken,   CymetecPlatform.Instance.DeviceToken },
					{ HelpShiftSettings.App,           HelpShiftSettings.AppName },
					{ HelpShiftSettings.AppVersion,    NativeInfo.GetAppVersion() },
					{ HelpShiftSettings.Platform,      NativeInfo.GetPlatform() },
					{ HelpShiftSettings.DeviceManufacturer, NativeInfo.GetDeviceBrand() },
					{ HelpShiftSettings.UserName,      user.DisplayName },
					{ HelpShiftSettings.UserId,        user.Id.ToString() },
					{ HelpShiftSettings.DollarsCount,  inventoryService.DollarQuantity.ToString() },
					{ HelpShiftSettings.DiamondsCount, inventoryService.DiamondQuantity.ToString() },
					{ HelpShiftSettings.TicketCount,   inventoryService.TicketQuantity.ToString() },
					{ HelpShiftSettings.Level,         achievementResponse.Level.ToString() },
					{ HelpShiftSettings.Email,         user.Email }
				};

				// The app version string is a tag that is always added. The Facebook tag is added
				// when connected and removed when not, so it follows the current connection state.
				Dictionary<string, bool> tags = new Dictionary<string, bool>
				{
					{ NativeInfo.GetAppVersion(), true },
					{ HelpShiftSettings.FacebookConnection, FacebookService.Instance.IsFacebookConnected }
				};

				foreach (KeyValuePair<string, string> customInfoPair in convertedCustomInfo)
				{
					CymetecPlatform.Instance.AddCustomHelpMetadata(customInfoPair.Key, customInfoPair.Value);
				}

				foreach (KeyValuePair<string, bool> tagPair in tags)
				{
					// help shift dashboard investigation panel ignores all input string in upper case, must set it lower case
					// NOTE: this bug is reported to vendor
					string lowerCase  = tagPair.Key.ToLower();
					if (tagPair.Value)
					{
						CymetecPlatform.Instance.AddCustomHelpTag(lowerCase);
					}
					else
					{
						CymetecPlatform.Instance.RemoveCustomHelpTag(lowerCase);
					}
				}
			}
		}

		public void PromptQuitGame()
		{
			// Only the Accept button quits; any other response does nothing further.
			AlertModel alert = new AlertModel(AlertType.Decision, "QUIT GAME", "Are you sure you would like to exit the game?")
			{
				AcceptButtonText = "YES",
				CancelButtonText = "NO"
			};

			AlertService.Instance.AlertUser(alert, response =>
			{
				if (response.ButtonTypePressed == AlertButtonType.Accept)
				{
					AppManager.Instance.QuitGame();
				}
			});
		}

		/// <summary>
		/// Show rewards for level up.
		/// </summary>
		/// <param name="oldLevel">Old level.</param>
		/// <param name="newLevel">New level.</param>
		/// <param name="rewards">Rewards comprised of groups of "identical" rewards (one group per level between old and new inclusive)</param>
		/// <param name="onComplete">On complete.</param>
		public void ShowLevelUpRewards(int oldLevel, int newLevel, List<List<AchievementReward>> rewards, Action onComplete)
		{
			// Wraps the per-level reward groups in LevelUpPrizes before handing them to the
			// level-up view.
			LevelUpPrizes prizes = new LevelUpPrizes(rewards);
			this.ShowRewardsForLevelUp(oldLevel, newLevel, prizes, onComplete);
		}

		/// <summary>
		/// Show rewards for tournament milestone.
		/// </summary>
		/// <param name="prizesWon">Prizes won.</param>
		/// <param name="onComplete">On complete.</param>
		public void ShowMilestoneAchievedRewards(List<WoFCommon.Tournaments.PrizeTiers.PrizeTier> prizesWon, Action onComplete)
		{
			// Flattens all tiers into one list in tier order, copying key and quantity into new
			// Prize objects. For example, tiers holding 2 and 1 prizes give 3 entries shown under
			// the Milestone header.
			List<WoFGameModels.Prize> uiPrizes = new List<WoFGameModels.Prize>();
			foreach	(WoFCommon.Tournaments.PrizeTiers.PrizeTier prizeTier in prizesWon)
			{
				foreach	(WoFGameModels.Prize prize in prizeTier.Prizes)
				{
					uiPrizes.Add(new WoFGameModels.Prize(prize.CommodityKey, prize.Quantity));
				}
			}
			this.ShowRewards(GeneralRewardView.HeaderType.Milestone, uiPrizes, onComplete);
		}

		/// <summary>
		/// Shows the rewards of a completed souvenir collection under the "COLLECTION COMPLETED!"
		/// header. The claim itself is left to onClaimButtonPressed (the server claim adjusts the
		/// inventory, so callers pass suppressAdjustInventoryLocally = true); the view continues only
		/// when that claim reports success. A location with no reward entry shows an empty list.
		/// </summary>
		public void ShowCollectionCompleteRewards(WoFCommon.CollectiblePrizes.CollectibleRewardCollection rewardCollection, WoFCommon.Locations.LocationKey locationKey, Action onComplete,
			bool suppressAdjustInventoryLocally = false, Action<Action<bool>> onClaimButtonPressed = null)
		{
			var prizes = new List<WoFGameModels.Prize>();
			if (rewardCollection != null && rewardCollection.Rewards != null)
			{
				foreach (var reward in rewardCollection.Rewards)
				{
					prizes.Add(new WoFGameModels.Prize(reward.CommodityKey, reward.Quantity));
				}
			}
			// locationKey is used only in this log line.
			WoFDebug.LogFormatted("Collection complete rewards for {0}: {1} prize(s)", locationKey, prizes.Count);
			this.ShowRewards(GeneralRewardView.HeaderType.CollectionComplete, prizes, onComplete, suppressAdjustInventoryLocally, onClaimButtonPressed);
		}

		/// <summary>
		/// Show rewards for level up.
		/// </summary>
		/// <param name="oldLevel">Old level.</param>
		/// <param name="newLevel">New level.</param>
		/// <param name="prizes">Prizes.</param>
		/// <param name="onComplete">On complete.</param>
		private void ShowRewardsForLevelUp(int oldLevel, int newLevel, LevelUpPrizes prizes, Action onComplete)
		{
			// The intro fireworks sound chains into the looping sound when it finishes. The loop
			// is stopped only after the view's removal completes, just before onComplete.
			LevelUpRewardViewController rewardVC = ViewControllerExtensions.InstantiateUiViewController<LevelUpRewardViewController>();
			ViewManager.Instance.AddViewController(rewardVC);
			AudioManager.Instance.PlaySound(AudioClipName.Effects.LevelupFireworksIntro, onFinished: (AudioReference audioRef) =>
			{
				AudioManager.Instance.PlaySound(AudioClipName.Effects.LevelupFireworksLoop, loop: true);
			});

			rewardVC.Init(oldLevel, newLevel, prizes, () =>
			{
				ViewManager.Instance.RemoveViewController(rewardVC, () =>
				{
					AudioManager.Instance.StopSound(AudioClipName.Effects.LevelupFireworksLoop);
					CoEx.SafeCall(onComplete);
				});
			});
		}
		
		/// <summary>
		/// Show general rewards.
		/// </summary>
		/// <param name="headerType">Header type.</param>
		/// <param name="prizes">Prizes.</param>
		/// <param name="onComplete">On complete.</param>
		private void ShowRewards(GeneralRewardView.HeaderType headerType, List<WoFGameModels.Prize> prizes, Action onComplete, bool suppressAdjustInventoryLocally = false, Action<Action<bool>> onClaimButtonPressed = null)
		{
			// Init's callback removes the view and hands onComplete to that removal, so onComplete
			// runs once the view is gone.
			GeneralRewardViewController rewardVC = ViewControllerExtensions.InstantiateUiViewController<GeneralRewardViewController>(null, false);
			ViewManager.Instance.AddViewController(rewardVC);
			// exiting detects a callback made synchronously inside Init. The view is made visible
			// only after Init returns.
			bool exiting = false;
			rewardVC.Init(headerType, prizes, () =>
			{
				// Callbacks are mutually exclusive
				exiting = true;
				ViewManager.Instance.RemoveViewController(rewardVC, onComplete);
			}, suppressAdjustInventoryLocally: suppressAdjustInventoryLocally, onClaimButtonPressed: onClaimButtonPressed);
			WoFDebug.Assert(!exiting, "Reward view controller called back immediately");
			rewardVC.SetViewIsVisible(true, true);
		}

		public void NavigationRefreshRequired()
		{
			this.NavigationManager.RefreshRequested();
		}

		/// <summary>
		/// Create, and show the settings menu.
		/// </summary>
		public void CreateAndShowSettingsMenu()
		{
			// The menu is brought in with a ViewManager transition, and its own close event is
			// routed to SettingsMenuClosedHandler.
			this.SettingsMenuViewController = ViewControllerExtensions.InstantiateUiViewController<SettingsMenuViewController>();
			ViewManager.Instance.TransitionToViewController(this.SettingsMenuViewController);
			this.SettingsMenuViewController.SettingsMenuClosed += this.SettingsMenuClosedHandler;
		}

		/// <summary>
		/// Close the settings menu view.
		/// </summary>
		public void CloseSettingsMenu(bool willAnimateTransition = true)
		{
			if (this.SettingsMenuViewController != null)
			{
				// Unsubscribing first keeps the menu's close event from calling back into this
				// method while the menu is being taken down.
				this.SettingsMenuViewController.SettingsMenuClosed -= this.SettingsMenuClosedHandler;

				// The animated path schedules removal for after the transition, then calls
				// TransitionToViewController with no target. The other path removes the menu at
				// once. Either way the field is cleared immediately, so IsSettingsMenuOpen turns
				// false before any animation ends.
				if (willAnimateTransition)
				{
					ViewManager.Instance.RemoveViewControllerPostTransition(this.SettingsMenuViewController);
					ViewManager.Instance.TransitionToViewController();
				}
				else
				{
					ViewManager.Instance.RemoveViewController(this.SettingsMenuViewController);
				}
				this.SettingsMenuViewController = null;
			}

			// Runs even when no menu was open, so every call refreshes the help notification
			// count.
			CymetecPlatform.Instance.UpdateHelpNotificationCount();
		}

		private void SettingsMenuClosedHandler(object sender, EventArgs args)
		{
			// A close raised by the menu itself always takes the animated path.
			this.CloseSettingsMenu(willAnimateTransition: true);
		}

		public void OpenFastPlayLeaderboardsPopup(string roomId, DepartureMethod departureMethod, Action<int> goToFastTournament, bool bigTransition = false)
		{
			// Forwards to TournamentService, which owns the popup state that
			// IsFastPlayLeaderboardsPopupOpen reads.
			TournamentService.Instance.OpenFastPlayLeaderboardsPopup(roomId, departureMethod, goToFastTournament, bigTransition);
		}

		public void CloseFastPlayLeaderboardsPopup()
		{
			TournamentService.Instance.CloseFastPlayLeaderboardsPopup();
		}
	}
}
