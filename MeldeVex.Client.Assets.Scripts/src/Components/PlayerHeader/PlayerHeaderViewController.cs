/*
 * Drives the top header bar: when the view loads it builds four child widgets under anchor nodes
 * in the view, wires their button events each time the header appears, and maps a HeaderConfig
 * onto button enablement, child visibility and the view's own animated state. The XP bar is fed
 * from AchievementService data in one of two ways: it is set at once, or a coroutine animates it
 * level by level and waits on the view's completion callback between levels. CurrentXPDisplayed is
 * the state both paths share, and it decides whether a later refresh may animate. The controller
 * also reports where on screen each commodity's widget sits, so effects can travel toward it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cymetec;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Tooltip;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Client.Services;
using TorneVik.Common;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
    /// <summary>
    /// Controller for the top header bar. It owns the ticket, diamond, inbox and leaderboard
    /// widgets as children and applies HeaderConfig states. It listens to achievement, user-info, login
    /// and tutorial events only while it is on screen.
    /// </summary>
    public class PlayerHeaderViewController : ViewController,
        IDomainEventHandler,
        IDomainEventHandler<AchievementsUpdatedEvent>,
        IDomainEventHandler<UserInfoUpdatedEvent>,
        IDomainEventHandler<UserLoggedInEvent>,
        IDomainEventHandler<TutorialsForceCompletedEvent>
    {
        #region Backing variables

        /// <summary>
        /// Kept apart from the view so the requested visibility survives while the view is missing;
        /// ViewWillAppear pushes it to the view again.
        /// </summary>
        private bool _progressBarVisible;

        #endregion

        #region Properties

        /// <summary>
        /// Raised from the completion callback that ApplyConfigState passes to the view's
        /// RequestState, with this controller as sender.
        /// </summary>
        public event EventHandler ApplyFullStateCompleted;
        /// <summary>
        /// Raised first in ApplyConfigState, before any child or view change, with a null sender
        /// and the config being applied.
        /// </summary>
        public event EventHandler<ApplyFullStateStartedArgs> ApplyFullStateStarted;

        private WorldTourLeaderboardsHeaderWidgetViewController WorldTourLeaderboardsHeaderWidgetVC { get; set; }
        private InventoryCounterViewController DiamondCounterVC { get; set; }
        private TicketCounterViewController TicketCounterVC { get; set; }
        private InboxButtonViewController InboxButtonVC { get; set; }

        /// <summary>
        /// The XP value the bar was last told to reach. AnimateLevelDisplay starts from it and
        /// skips animating when it is above the real XP.
        /// </summary>
        private int CurrentXPDisplayed { get; set; }

        /// <summary>
        /// Set to the hidden config in ViewDidLoad, so it has a value before the first
        /// RequestFullState. After that it holds a new HeaderConfig built from each requested one.
        /// </summary>
        public HeaderConfig CurrentHeaderConfig { get; private set; }

        public bool ProgressBarVisible
        {
            get { return _progressBarVisible; }
            set
            {
                // The value is stored even when the view is absent; it is forwarded only when a
                // view exists.
                _progressBarVisible = value;
                PlayerHeaderView headerView = GetView<PlayerHeaderView>();
                if (headerView != null)
                {
                    headerView.ProgressBarVisible = _progressBarVisible;
                }
            }
        }

        /// <summary>
        /// Write-only. The same flag goes to both the diamond and ticket counters, so ViewDidLoad
        /// must have created both before this is set.
        /// </summary>
        public bool SuppressInventoryUpdateListeners
        {
            set
            {
                DiamondCounterVC.SuppressInventoryUpdateEventHandler = value;
                TicketCounterVC.SuppressInventoryUpdateEventHandler = value;
            }
        }

        /// <summary>
        /// Write-only, and it affects the ticket counter alone.
        /// </summary>
        public bool SuppressInventoryUpdateCall
        {
            set
            {
                TicketCounterVC.SuppressInventoryUpdateCall = value;
            }
        }

        #endregion

        protected override void ViewDidLoad()
        {
            // Hidden is the starting state until a caller requests another one through
            // RequestFullState.
            CurrentHeaderConfig = HeaderConfig.Hidden();

            PlayerHeaderView view = GetView<PlayerHeaderView>();
            WoFDebug.Assert(view != null);
            ResizeChildren = true;
            view.PlayerHeaderButtonPressed += PlayerHeaderButtonPressedHandler;
            view.BackButtonPressed += BackButtonPressedHandler;
            view.ProgressBarButtonPressed += ProgressBarButtonPressedHandler;

            // tickets
            TicketCounterVC = ViewControllerExtensions.InstantiateUiViewController<TicketCounterViewController>();
            this.AddChild(TicketCounterVC, view.TicketsNode);

            // diamonds
            DiamondCounterVC = ViewControllerExtensions.InstantiateUiViewController<InventoryCounterViewController>("DiamondCounterView");
            this.AddChild(DiamondCounterVC, view.DiamondsNode);
            // Only the diamond counter gets the short currency format; the ticket counter keeps
            // its default.
            DiamondCounterVC.ShortCurrency = true;

            // Inbox
            InboxButtonVC = ViewControllerExtensions.InstantiateUiViewController<InboxButtonViewController>();
            this.AddChild(InboxButtonVC, view.InboxNode);

            // world tour leaderboards
            WorldTourLeaderboardsHeaderWidgetVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsHeaderWidgetViewController>();
            this.AddChild(WorldTourLeaderboardsHeaderWidgetVC, view.WorldTourLeaderboardsWidgetContainer.transform);
            // This button is wired once for the whole loaded lifetime, unlike the counters and
            // inbox, which are wired on each appearance; ViewDidUnload removes both handlers.
            // Handlers run in the order they were added, so the menu-control event is raised
            // before the leaderboard handler runs.
            WorldTourLeaderboardsHeaderWidgetVC.WorldTourLeaderboardsButtonPressed += PlayerHeaderButtonPressedHandler;
            WorldTourLeaderboardsHeaderWidgetVC.WorldTourLeaderboardsButtonPressed += WorldTourLeaderboardsButtonPressedHandler;

            // The controller panel must exist before view.Init, which receives it.
            AddViewControllerPanel();

            view.Init(ControllerPanel);
        }

        protected override void ViewWillAppear()
        {
            // Paired with the unregister in ViewDidDisappear, so domain events reach this
            // controller only between appearing and disappearing.
            DomainEvents.RegisterDomainEventHandler(this);

            // Children are matched by type rather than by field. TicketCounterVC matches too,
            // because AnimateCurrencyChange stores it in an InventoryCounterViewController
            // variable, so both counters get the purchase handlers.
            foreach (ViewController child in Children)
            {
                InventoryCounterViewController invCounterVC = child as InventoryCounterViewController;
                if (invCounterVC == null)
                {
                    continue;
                }

                // Added in this order so the menu-control event is raised before the
                // commodity-specific action.
                invCounterVC.CommodityPurchaseButtonPressed += PlayerHeaderButtonPressedHandler;
                invCounterVC.CommodityPurchaseButtonPressed += CommodityPurchaseButtonHandler;
            }

            if (InboxButtonVC != null)
            {
                // Same ordering as the counters: the generic handler runs before the
                // inbox-specific one.
                InboxButtonVC.ButtonPressed += PlayerHeaderButtonPressedHandler;
                InboxButtonVC.ButtonPressed += InboxButtonPressedHandler;
            }

            // The name is set on every appearance; while the header is shown, the user-info and
            // login events keep it current.
            GetView<PlayerHeaderView>().PlayerName = Singleton<UserService>.Instance.User.GetDisplayName();
            CalculateLevelDisplayImmediate();
            
            // The handler is attached before the count is requested, so a reply raised during
            // UpdateHelpNotificationCount still reaches it.
            CymetecPlatform.Instance.OnHelpNotificationCountReceived += HelpNotificationCountReceivedHandler;
            CymetecPlatform.Instance.UpdateHelpNotificationCount();

            // must be done after CalculateLevelDisplayImmediate so that it can still override the progress bar visibility
            ProgressBarVisible = ProgressBarVisible;
        }

        /// <summary>
        /// Removes each subscription made in ViewWillAppear, so repeated show and hide cycles don't
        /// stack duplicate handlers on the children or the platform.
        /// </summary>
        protected override void ViewDidDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler(this);

            foreach (ViewController child in Children)
            {
                InventoryCounterViewController invCounterVC = child as InventoryCounterViewController;
                if (invCounterVC == null)
                {
                    continue;
                }

                invCounterVC.CommodityPurchaseButtonPressed -= PlayerHeaderButtonPressedHandler;
                invCounterVC.CommodityPurchaseButtonPressed -= CommodityPurchaseButtonHandler;
            }

            if (InboxButtonVC != null)
            {
                InboxButtonVC.ButtonPressed -= PlayerHeaderButtonPressedHandler;
                InboxButtonVC.ButtonPressed -= InboxButtonPressedHandler;
            }
  
            CymetecPlatform.Instance.OnHelpNotificationCountReceived -= HelpNotificationCountReceivedHandler;
        }

        protected override void ViewDidUnload()
        {
            // Undoes the view subscriptions made in ViewDidLoad. The leaderboard widget's handlers
            // are removed before the widget is handed to the ViewManager for removal.
            PlayerHeaderView view = GetView<PlayerHeaderView>();
            view.PlayerHeaderButtonPressed -= PlayerHeaderButtonPressedHandler;
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.ProgressBarButtonPressed -= ProgressBarButtonPressedHandler;

            if (WorldTourLeaderboardsHeaderWidgetVC != null)
            {
                WorldTourLeaderboardsHeaderWidgetVC.WorldTourLeaderboardsButtonPressed -= PlayerHeaderButtonPressedHandler;
                WorldTourLeaderboardsHeaderWidgetVC.WorldTourLeaderboardsButtonPressed -= WorldTourLeaderboardsButtonPressedHandler;
                Singleton<ViewManager>.Instance.RemoveViewController(WorldTourLeaderboardsHeaderWidgetVC);
            }
        }

        /// <summary>
        /// First handler on every header button. It announces that the user took control of the
        /// menu, whichever button was pressed.
        /// </summary>
        private void PlayerHeaderButtonPressedHandler(object sender, EventArgs e)
        {
            DomainEvents.Raise(new UserClaimedWorldTourMenuControlEvent());
        }

        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            Singleton<UIService>.Instance.GoBack();
        }

        /// <summary>
        /// Ignored while a show is running, where it is logged as an error, and when leaderboard
        /// access is not allowed. Otherwise popups and the inbox are closed first so the new screen
        /// doesn't open beneath them.
        /// </summary>
        private void WorldTourLeaderboardsButtonPressedHandler(object sender, WorldTourLeaderboardsHeaderEventArgs args)
        {
            if (GameManager.Instance.IsCurrentStateInShow)
            {
                WoFDebug.LogError("PlayerHeaderViewController: WTL button pressed while in show", null);
                return;
            }

            if (!Singleton<LeaderboardsService>.Instance.IsAccessToLeaderboardsAllowed(AllowedLeaderboards.Any))
            {
                return;
            }
            
            ClosePopups();
            Singleton<InboxService>.Instance.HideInboxScreen();

            if (args.PromotionType != WorldTourLeaderboardsPromotionType.None)
            {
                // Any promotion type other than None opens the league update popup, with
                // isPromotion true only for Promotion; None opens the leaderboards menu instead.
                bool isPromotion = args.PromotionType == WorldTourLeaderboardsPromotionType.Promotion;
                Singleton<WorldTourLeaderboardsManager>.Instance.ShowLeagueUpdatePopup(args.PlayerLeague, isPromotion);
            }
            else
            {
                CreateAndShowWorldTourLeaderboardsMenu();
            }
        }

        private void ProgressBarButtonPressedHandler(object sender, EventArgs args)
        {
            // Opens the profile of the device's own user, with main-menu context.
            Singleton<PlayerProfileManager>.Instance.OpenPlayerProfile(Singleton<UserService>.Instance.DeviceUserDtoId, PlayerProfileInfo.OpenContext.MainMenu);
        }

        public void CreateAndShowWorldTourLeaderboardsMenu()
        {
            GameManager.Instance.StartWorldTourLeaderboardsMenu();
        }

        /// <summary>
        /// The animated path plays the progress-bar sound for the whole animation and stops it in
        /// the completion callback before calling onComplete. The immediate path snaps the bar and
        /// calls onComplete at once. In both paths onComplete defaults to null and goes through
        /// SafeCall.
        /// </summary>
        public void RefreshFromAchievementsData(bool animated, Action onComplete = null)
        {
            if (animated)
            {
                Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.ShowSummaryProgressionBar);
                AnimateLevelDisplay(() =>
                {
                    Singleton<AudioManager>.Instance.StopSound(AudioClipName.Effects.ShowSummaryProgressionBar);
                    onComplete.SafeCall();
                });
            }
            else
            {
                CalculateLevelDisplayImmediate();
                onComplete.SafeCall();
            }
        }

        private void HelpNotificationCountReceivedHandler(int count)
        {
            // The count argument is not used; receiving it is enough to raise the badge-update
            // event.
            DomainEvents.Raise(new HomeNumberBadgeUpdatedEvent());
        }

        public void Handle(UserInfoUpdatedEvent evt)
        {
            GetView<PlayerHeaderView>().PlayerName = evt.User.GetDisplayName();
        }

        public void Handle(UserLoggedInEvent evt)
        {
            GetView<PlayerHeaderView>().PlayerName = evt.User.GetDisplayName();
        }

        public void Handle(AchievementsUpdatedEvent evt)
        {
            // Achievement updates refresh without animation; the bar animates only when a caller
            // asks for it through RefreshFromAchievementsData.
            RefreshFromAchievementsData(animated: false);
        }

        public void Handle(TutorialsForceCompletedEvent evt)
        {
            // Force-completing tutorials can change the tutorial-stage checks that control label
            // and message visibility, so the display is recomputed.
            CalculateLevelDisplayImmediate();
        }

        private void UpdateSeasonDisplay()
        {
            WorldTourLeaderboardsHeaderWidgetVC.UpdateWidgetAccessState();
        }

        /// <summary>
        /// Returns without touching the view while achievement data is not ready. Passing xp as
        /// both start and end with zero duration snaps the bar to the current total, and
        /// ApplyProgressToView records that total as CurrentXPDisplayed.
        /// </summary>
        private void CalculateLevelDisplayImmediate()
        {
            if (!Singleton<AchievementService>.Instance.IsAchievementDataAvailable())
            {
                return;
            }

            PlayerHeaderView view = GetView<PlayerHeaderView>();
            if (view != null)
            {
                // Calculate level and XP
                int level = Singleton<AchievementService>.Instance.AchievementData.Level;
                int xp = Singleton<AchievementService>.Instance.AchievementData.XP;

                // The XP label appears only once the player is past the second-show tutorial
                // stage.
                view.XPLabelVisible = Singleton<TutorialService>.Instance.AfterSecondShow;
                ApplyProgressToView(level, xp, xp, 0f);
                UpdateProgressBarMessage();
            }
        }

        /// <summary>
        /// If the bar shows more XP than the service holds (for example 500 displayed against 300
        /// actual), the bar cannot run backwards, so it snaps instead. Equal values still go
        /// through the coroutine.
        /// </summary>
        private void AnimateLevelDisplay(Action onComplete = null)
        {
            PlayerHeaderView view = GetView<PlayerHeaderView>();
            if (view != null)
            {
                view.XPLabelVisible = Singleton<TutorialService>.Instance.AfterSecondShow;
            }

            int oldXp = CurrentXPDisplayed;
            int newXp = Singleton<AchievementService>.Instance.AchievementData.XP;

            // don't animate, because the actual xp is lower than the current displayed one
            if (oldXp > newXp)
            {
                CalculateLevelDisplayImmediate();
                onComplete.SafeCall();
                return;
            }

            StartCoroutine(Co_AnimateMultiLevelUps(oldXp, newXp, onComplete));
        }

        /// <summary>
        /// Moves the bar one level at a time, checking each frame until the view reports that a
        /// segment has finished, so several level-ups play in sequence. The progress message is
        /// hidden during the run and recomputed at the end.
        /// </summary>
        private IEnumerator Co_AnimateMultiLevelUps(int startXp, int endXp, Action onComplete = null)
        {
            PlayerHeaderView view = GetView<PlayerHeaderView>();
            view.ProgressMessageVisible = false;

            int oldLevel = Singleton<AchievementService>.Instance.GetAbsoluteLevelForXP(startXp);
            int newLevel = Singleton<AchievementService>.Instance.GetAbsoluteLevelForXP(endXp);
            // Caps the target at the level stored in achievement data, so the loop never passes
            // the player's recorded level even when endXp maps higher.
            newLevel = Mathf.Min(newLevel, Singleton<AchievementService>.Instance.AchievementData.Level);

            int currentXp = startXp;

            // Example: if TotalXpNeededForLevel gives 100, 200 and 350 for levels 3, 4 and 5,
            // going from 150 to 260 runs level 3 from 150 to 200 (fraction 0.5, 0.375 s), then
            // level 4 from 200 to 260 (fraction 60/150 = 0.4, 0.4 s).
            for (int level = oldLevel; level <= newLevel; level++)
            {
                int levelStartXp = Singleton<AchievementService>.Instance.TotalXpNeededForLevel(level);
                int levelEndXp = Singleton<AchievementService>.Instance.TotalXpNeededForLevel(level + 1);
                int endXpForCurrentLevel = Mathf.Min(endXp, levelEndXp);
                // The float casts keep the fraction of the level's span from being truncated to
                // zero by integer division.
                float progressAmount = (float)(endXpForCurrentLevel - currentXp) / (float)(levelEndXp - levelStartXp);
                // A full level takes 0.75 s when it is an intermediate level and 1 s when it is
                // the final one, scaled by the fraction covered.
                float animDuration = (level == newLevel ? 1f : 0.75f) * progressAmount;

                bool done = false;
                ApplyProgressToView(level, currentXp, endXpForCurrentLevel, animDuration, () => done = true);

                // done is set by the callback passed through ApplyProgressToView, which calls it
                // directly when there is no view, so the wait can end even without a view.
                while (!done)
                {
                    yield return null;
                }

                // The next level starts where this one stopped, which is the level boundary
                // whenever endXp lies beyond it.
                currentXp = endXpForCurrentLevel;
            }

            UpdateProgressBarMessage();
            onComplete.SafeCall();
        }

        private void ApplyProgressToView(int level, int startingXp, int endingXp, float duration, Action onComplete = null)
        {
            // The level's XP bounds let the view place the start and end values within that
            // level's span.
            int levelStartXp = Singleton<AchievementService>.Instance.TotalXpNeededForLevel(level);
            int levelEndXp = Singleton<AchievementService>.Instance.TotalXpNeededForLevel(level + 1);

            // Recorded before the view animates, so it holds the target the bar is moving toward,
            // not its current position mid-animation.
            CurrentXPDisplayed = endingXp;

            PlayerHeaderView view = GetView<PlayerHeaderView>();
            if (view != null)
            {
                view.RefreshXP(level, startingXp, endingXp, levelStartXp, levelEndXp, duration, onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        private void UpdateProgressBarMessage()
        {
            PlayerHeaderView view = GetView<PlayerHeaderView>();
            if (view == null)
            {
                return;
            }

            // Without achievement data the message is hidden rather than left showing stale text.
            if (!Singleton<AchievementService>.Instance.IsAchievementDataAvailable())
            {
                view.ProgressMessageVisible = false;
                return;
            }

            int level = Singleton<AchievementService>.Instance.AchievementData.Level;
            bool isGoatedSouvenirsMissing = Singleton<AchievementService>.Instance.AtLevelCapWithoutPassport(level);
            bool stage1Complete = Singleton<TutorialService>.Instance.AfterSecondShow;

            // The last-level check comes first, so a player at the final level never sees the
            // souvenir message.
            if (Singleton<AchievementService>.Instance.AtLastLevel())
            {
                view.ProgressMessageVisible = true;
                view.ProgressMessage = "More Locations Coming Soon!";
            }
            else if (isGoatedSouvenirsMissing)
            {
                // The souvenir text is always set, but it is shown only once the second-show
                // tutorial stage is complete.
                view.ProgressMessageVisible = stage1Complete;

                // The location comes from the player's current level, so the message names the
                // souvenirs needed to leave it.
                string locationName = Singleton<PlayerProfileService>.Instance.GetLocationForLevel(level).Name;

                view.ProgressMessage = $"Collect all {locationName} Souvenirs to advance.";
            }
            else
            {
                view.ProgressMessageVisible = false;
            }
        }

        /// <summary>
        /// Keys not listed do nothing. The ticket-cap key opens a tooltip anchored to the sender's
        /// transform, so the cast requires the sender to be a View.
        /// </summary>
        private void CommodityPurchaseButtonHandler(object sender, CommodityPurchaseButtonEventArgs args)
        {
            switch (args.CommodityKey)
            {
                case "Energy":
                {
                    Singleton<UIService>.Instance.ShowOutOfTicketPopup(PurchaseInfo.StoreTriggerSource.TicketsPurchase);

                    break;
                }
                case "EnergyCap_11":
                {
                    // For example, a quantity of 5 reads "VIP Bonus: Ticket cap increased by 5.";
                    // the tooltip title uses the Energy display text.
                    var text = String.Format("VIP Bonus: Ticket cap increased by {0}.",Singleton<InventoryService>.Instance.TicketCapIncreaseQuantity);
                    Singleton<TooltipHelper>.Instance.ShowTooltip("Energy".GetDisplayTextForCommodityKey(), text, ((View)sender).transform);
                    
                    break;
                }
                case "Diamonds":
                {
                    Singleton<UIService>.Instance.OpenStore(Store.StoreEnterInfo.StoreEnterContext.DiamondBalance, StoreSettings.StoreTabCategory.Diamonds);

                    break;
                }
            }
        }

        private void InboxButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            // Same guard and popup closing as the leaderboard button: blocked during a show,
            // otherwise popups close before the inbox opens.
            if (GameManager.Instance.IsCurrentStateInShow)
            {
                WoFDebug.LogError("PlayerHeaderViewController: Inbox button pressed while in show", null);
                return;
            }

            ClosePopups();
            Singleton<InboxService>.Instance.ShowInboxScreen();
        }

        public void RequestFullState(HeaderConfig config, bool animated)
        {
            // The stored config is rebuilt from the argument, while the original argument is the
            // one applied.
            CurrentHeaderConfig = new HeaderConfig(config);

            ApplyConfigState(config, animated);
        }
        
        private void ApplyConfigState(HeaderConfig config, bool animated)
        {
            // Listeners are told before any change is made, so they can react to the incoming
            // config first.
            ApplyFullStateStarted.InvokeIfNotNull(null, new ApplyFullStateStartedArgs(config));

            PlayerHeaderView view = GetView<PlayerHeaderView>();

            // Modality
            SetDiamondButtonEnabled(config[ButtonType.Diamonds] == ButtonState.Enabled);
            SetTicketButtonEnabled(config[ButtonType.Tickets] == ButtonState.Enabled);

            // WorldTourLeaderboards widget
            UpdateSeasonDisplay();

            Action animCompleteAction = () => ApplyFullStateCompleted.InvokeIfNotNull(this);

            // Disabled still counts as visible; every other state hides the bar.
            ProgressBarVisible = config[ButtonType.ProgressBar].EqualsAny(ButtonState.Enabled, ButtonState.Disabled);	    

            #region Animated state change check

            // On hide, the view's state request starts while it is still visible and the view is
            // marked hidden afterwards. On show, the view is marked visible first so its request
            // runs on an active view. The hide path returns early and leaves child visibility
            // unchanged.
            if (!config.ViewVisibility)
            {
                view.RequestState(config, animated, animCompleteAction);
                SetViewIsVisible(config.ViewVisibility);
                return;
            }

            SetViewIsVisible(config.ViewVisibility);
            view.RequestState(config, animated, animCompleteAction);

            #endregion Animated state change check

            // Every state other than Hidden shows the child, so a Disabled button stays visible.
            SetChildVisibilityForButtonState(WorldTourLeaderboardsHeaderWidgetVC, config[ButtonType.Leaderboards]);
            SetChildVisibilityForButtonState(DiamondCounterVC, config[ButtonType.Diamonds]);
            SetChildVisibilityForButtonState(TicketCounterVC, config[ButtonType.Tickets]);
            SetChildVisibilityForButtonState(InboxButtonVC, config[ButtonType.Inbox]);
        }

        private void SetChildVisibilityForButtonState(ViewController viewController, ButtonState state, bool animate = false)
        {
            // No call in this class passes animate, so child visibility changes here are
            // immediate.
            viewController.SetViewIsVisible(state != ButtonState.Hidden, animate);
        }

        public void UpdateDisplay()
        {
            // Public route for other code to refresh the leaderboard widget's access state.
            UpdateSeasonDisplay();
        }

        /// <summary>
        /// Counts the diamond or ticket counter from previousQuantity to the current balance.
        /// Other keys have no counter in the header and are ignored.
        /// </summary>
        public void AnimateCurrencyChange(string commodityKey, int previousQuantity)
        {
            InventoryCounterViewController counterVC = commodityKey == "Diamonds" ? DiamondCounterVC : commodityKey == "Energy" ? TicketCounterVC : null;
            if (counterVC != null)
            {
                counterVC.AnimateCounterFrom(previousQuantity);
            }
        }

        private void SetDiamondButtonEnabled(bool buttonsEnabled)
        {
            // Called only from ApplyConfigState; the flag comes from the Diamonds entry of the
            // config.
            DiamondCounterVC.ButtonEnabled = buttonsEnabled;
        }

        private void SetTicketButtonEnabled(bool buttonsEnabled)
        {
            TicketCounterVC.ButtonEnabled = buttonsEnabled;
        }

        private void ClosePopups()
        {
            // Closes the ticket popup, store, fast-play leaderboards popup and collectibles
            // screen, and hides the tutorial prompt, before the leaderboard or inbox handler opens
            // its own screen.
            Singleton<UIService>.Instance.CloseTicketPopup();
            Singleton<UIService>.Instance.CloseStore(true);
            Singleton<UIService>.Instance.CloseFastPlayLeaderboardsPopup();
            Singleton<RewardService>.Instance.CloseCollectiblesScreen();
            Singleton<TutorialService>.Instance.HidePrompt();
        }

        /// <summary>
        /// Checks run in order, so Diamonds matches before the gift-box and gacha tests. Buff keys
        /// reuse the gacha target, Coins use the leaderboard widget and Stars the XP node.
        /// useIconOrientation matters only for diamonds and tickets. Unknown keys return null,
        /// which callers must handle.
        /// </summary>
        public OrientationInfo GetWidgetOrientationForCommodityKey(string commodityKey, bool useIconOrientation = true)
        {
            if (commodityKey == "Diamonds")
            {
                return useIconOrientation ? GetDiamondsIconOrientation() : GetDiamondsWidgetOrientation();
            }
            if (commodityKey.IsCommodityKeyGiftBox())
            {
                return GetGiftboxOrientation();
            }
            if (commodityKey.IsCommodityKeyGacha())
            {
                return GetGachaOrientation();
            }
            if (commodityKey == "Coins")
            {
                return GetWTLOrientation();
            }
            if (commodityKey == "Stars")
            {
                return GetXPWidgetOrientation();
            }
            if (commodityKey == "Energy" ||
                commodityKey == "EnergyCap_11")
            {
                return useIconOrientation ? GetTicketsIconOrientation() : GetTicketsWidgetOrientation();
            }
            if (commodityKey.IsCommodityKeyBuff())
            {
                return GetGachaOrientation();
            }

            return null;
        }

        private OrientationInfo GetWTLOrientation()
        {
            PlayerHeaderView view = GetView<PlayerHeaderView>();
            // Orientation of the widget's container, not of the widget controller itself.
            return view.WorldTourLeaderboardsWidgetContainer.transform.GetOrientationInfo();
        }

        public OrientationInfo GetTicketsIconOrientation()
        {
            // Icon and widget orientations both come from the counter;
            // GetWidgetOrientationForCommodityKey picks one through useIconOrientation.
            return TicketCounterVC.IconOrientation;
        }

        public OrientationInfo GetTicketsWidgetOrientation()
        {
            return TicketCounterVC.WidgetOrientation;
        }

        public OrientationInfo GetDiamondsIconOrientation()
        {
            return DiamondCounterVC.IconOrientation;
        }

        public OrientationInfo GetDiamondsWidgetOrientation()
        {
            return DiamondCounterVC.WidgetOrientation;
        }

        public OrientationInfo GetXPWidgetOrientation()
        {
            PlayerHeaderView view = GetView<PlayerHeaderView>();
            // Target for Stars, since the XP bar shows stars progress.
            return view.XPNode.GetOrientationInfo();
        }

        public OrientationInfo GetGiftboxOrientation()
        {
            PlayerHeaderView view = GetView<PlayerHeaderView>();
            // Particle target for gift-box rewards, kept separate from the counter widgets.
            return view.GiftBoxTransferParticleTarget.GetOrientationInfo();
        }

        public OrientationInfo GetGachaOrientation()
        {
            PlayerHeaderView view = GetView<PlayerHeaderView>();
            // Shared by gacha and buff keys.
            return view.GachaTransferParticleTarget.GetOrientationInfo();
        }

        public Transform GetTutorialTarget(TutorialPrompt tutorialPrompt)
        {
            PlayerHeaderView view = GetView<PlayerHeaderView>();
            // The view chooses which transform matches the given prompt.
            return view.GetTutorialTarget(tutorialPrompt);
        }
    }
}
