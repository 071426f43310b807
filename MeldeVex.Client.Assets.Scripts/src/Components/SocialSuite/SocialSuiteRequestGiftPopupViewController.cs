/*
 * Drives the request-gift popup. On load it starts a countdown to the next gift reset, and when
 * the player has friends it refreshes friend and gifting data before building one checkable entry
 * per friend. The FriendViewControllers list is the state shared by Select All, Send Request and
 * the button-enabling logic, and ConfigureViewButtons is handed to each entry as its callback.
 * View events are live between ViewDidAppear and ViewWillDisappear. Every exit goes through
 * ViewDismissed, which receives true only when the player picks the friends list.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;
    using System.Collections.Generic;

    using Common.Models.Game;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    
    using Services.UI;

    using Utilities;
    using Utilities.DateTimeTimer;

    using ViewManagement;

    using TorneVik.Common;

    public class SocialSuiteRequestGiftPopupViewController : ViewController
    {
        #region Properties
        /// <summary>
        /// One countdown shared by all entries; the tick handler pushes its formatted text to every
        /// entry so they stay in step.
        /// </summary>
        private DateTimeTimerModel GiftResetTimer { get; set; }
        /// <summary>
        /// Receives false when the popup closes on cancel or after a send, and true when the player
        /// chooses the friends list instead.
        /// </summary>
        public Action<bool> ViewDismissed { private get; set; }
        /// <summary>
        /// Filled only by CreateFriendPlayerViewEntry. It stays empty when there are no friends,
        /// which keeps both buttons disabled.
        /// </summary>
        private List<SocialSuiteRequestGiftEntryViewController> FriendViewControllers { get; set; }
        #endregion

        #region Lifecycle Methods
        protected override void ViewDidLoad()
        {
            FriendViewControllers = new List<SocialSuiteRequestGiftEntryViewController>();
            var view = GetView<SocialSuiteRequestGiftPopupView>();
            // Starts with no warning so the button panel shows until FillFriendList or
            // ConfigureViewButtons decides otherwise.
            view.WarningType = RequestGiftWarningType.None;
            GiftResetTimer = new DateTimeTimerModel(Utilities.DateTimeTimer.TimeUnit.Hour, " : ");
            GiftResetTimer.Start(GiftingService.Instance.NextGiftResetDate);
            GiftResetTimer.TimerSecondsChangedTick += GiftResetTimerSecondsTickHandler;
            GiftResetTimer.TimerExpired += GiftResetTimerExpiredHandler;
            // Decided from the cached friend list before any refresh. With zero friends the empty
            // state shows at once and no server data is requested.
            var friendListHasContent = FriendsService.Instance.Friends.Count == 0 ? false : true;
            view.IsFriendListEmpty = !friendListHasContent;
            if (friendListHasContent)
            {
                LoadServerData();
            }
        }

        
        protected override void ViewDidAppear()
        {
            RegisterEvents();
        }
        /// <summary>
        /// Timer handlers are removed and the timer reset so a hidden popup stops updating entries;
        /// the null check covers a timer that was never created.
        /// </summary>
        protected override void ViewWillDisappear()
        {
            UnregisterEvents();
            if (GiftResetTimer != null)
            {
                GiftResetTimer.TimerSecondsChangedTick -= GiftResetTimerSecondsTickHandler;
                GiftResetTimer.TimerExpired -= GiftResetTimerExpiredHandler;
                GiftResetTimer.Reset();
            }
        }

        private void RegisterEvents()
        {
            var view = GetView<SocialSuiteRequestGiftPopupView>();
            WoFDebug.Assert(view != null, "SocialSuiteSearchFriendResult RegisterEvents is being called when the view doesn't exist");
            view.BackButtonPressed += CancelledHandler;
            view.SelectAllButtonPressed += SelectAllHandler;
            view.SendRequestButtonPressed += SendRequestHandler;
            view.GoToFriendsListButtonPressed += GoToFriendsListHandler;
        }

        private void UnregisterEvents()
        {
            var view = GetView<SocialSuiteRequestGiftPopupView>();
            view.BackButtonPressed -= CancelledHandler;
            view.SelectAllButtonPressed -= SelectAllHandler;
            view.SendRequestButtonPressed -= SendRequestHandler;
            view.GoToFriendsListButtonPressed -= GoToFriendsListHandler;
        }
        #endregion
        #region Event Handler Methods
        private void CancelledHandler(object sender, EventArgs args)
        {
            CloseView();            
        }

        private void CloseView()
        {
            ViewDismissed.SafeCall(false);
        }

        /// <summary>
        /// Checks only entries whose checkmark is enabled, so friends disabled by the daily limit
        /// or by CanRequestGiftFromFriend stay unchecked, then recomputes the buttons.
        /// </summary>
        private void SelectAllHandler(object sender, EventArgs args)
        {

            foreach (var friend in FriendViewControllers)
            {
                if (friend.IsCheckmarkEnabled)
                {
                    friend.IsCheckmarkOn = true;
                }
            }
            ConfigureViewButtons();
        }
        
        /// <summary>
        /// Collects the ids of entries that are both enabled and checked. With none, the popup
        /// simply closes without calling the service. Otherwise the spinner stays up until the
        /// RequestGift callback, which hides it and closes the popup whether or not an error came
        /// back.
        /// </summary>
        private void SendRequestHandler(object sender, EventArgs args)
        {
            var giftingFriendIds = new List<int>();
            foreach(var friend in FriendViewControllers)
            {
                if(friend.IsCheckmarkEnabled && friend.IsCheckmarkOn)
                {
                    giftingFriendIds.Add(friend.FriendUserId);
                }
            }

            if(giftingFriendIds.Count == 0)
            {
                CloseView();
                return;
            }
            UIService.Instance.ShowActivityIndicator("Request Gift", true);
            GiftingService.Instance.RequestGift(giftingFriendIds, (error) =>
            {
                UIService.Instance.HideActivityIndicator();
                CloseView();
            });

        }
        
        private void GoToFriendsListHandler(object sender, EventArgs args)
        {
            ViewDismissed.SafeCall(true);
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Registers both refresh callbacks with one CallbackCollector and updates the UI in its
        /// SetReady callback. The spinner is hidden before the result is checked. If the refreshed
        /// list turns out empty, the empty state is shown; otherwise the entries are built.
        /// </summary>
        private void LoadServerData()
        {            
            UIService.Instance.ShowActivityIndicator("Finding Friends", true);
            var collector = new CallbackCollector();
            FriendsService.Instance.RefreshData(collector.AddNetworkCallback(null));
            GiftingService.Instance.RefreshData(collector.AddNetworkCallback(null));
            collector.SetReady((error) =>
            {
                UIService.Instance.HideActivityIndicator();
                if (FriendsService.Instance.Friends.IsNullOrEmpty())
                {
                    GetView<SocialSuiteRequestGiftPopupView>().IsFriendListEmpty = true;
                }else
                {
                    FillFriendList();
                }
            });
        }

        /// <summary>
        /// An entry is disabled when the daily maximum is reached or when the service says this
        /// friend cannot be asked. Order matters: ConfigureViewButtons skips its checks when the
        /// maximum is reached, so it cannot set NoFriendsForRequest, and the DailyMaximumReached
        /// warning set afterwards is the one shown.
        /// </summary>
        private void FillFriendList()
        {
            var view = GetView<SocialSuiteRequestGiftPopupView>();
            var isDailyMaximumReached = GiftingService.Instance.IsGiftDailyMaximumReached();

            if (FriendsService.Instance.Friends != null && FriendsService.Instance.Friends.Count != 0)
            {
                // Read once, so every new entry starts with the same text before the first timer
                // tick.
                string timerText = GiftResetTimer.FormattedTimeRemaining();
                foreach (var friend in FriendsService.Instance.Friends)
                {
                    var disableFriend = isDailyMaximumReached || !GiftingService.Instance.CanRequestGiftFromFriend(friend.BasePlayer.UserId) ;
                    CreateFriendPlayerViewEntry(friend.BasePlayer, disableFriend, timerText);
                }
            }
            ConfigureViewButtons();
            if (isDailyMaximumReached)
            {                
                view.WarningType = RequestGiftWarningType.DailyMaximumReached;
            }
        }
        /// <summary>
        /// AddChild attaches the entry to this controller, and the list keeps it for the select,
        /// send and timer code. TimerText is set last, so the entry shows the countdown before the
        /// first tick.
        /// </summary>
        private void CreateFriendPlayerViewEntry(BasePlayer friendPlayer, bool disableFriendPlayer, string timerText)
        {
            var view = GetView<SocialSuiteRequestGiftPopupView>();
            var friendViewController = ViewControllerExtensions.InstantiateUiViewController<SocialSuiteRequestGiftEntryViewController>(null, true);
            friendViewController.Init(friendPlayer, disableFriendPlayer, ConfigureViewButtons);
            view.AddToGrid(friendViewController.gameObject);
            AddChild(friendViewController);
            FriendViewControllers.Add(friendViewController);
            friendViewController.TimerText = timerText;
        }

        /// <summary>
        /// Both buttons stay disabled when the daily maximum is reached or there are no entries.
        /// Otherwise Select All is enabled if any enabled entry is unchecked, and Send Request if
        /// any enabled entry is checked. For example, entries that are enabled and checked, enabled
        /// and unchecked, and disabled enable both buttons. If no entry is enabled,
        /// NoFriendsForRequest replaces the button panel.
        /// </summary>
        private void ConfigureViewButtons()
        {
            bool enableSelectAll = false;
            bool enableSendRequest = false;

            var view = GetView<SocialSuiteRequestGiftPopupView>();
            if (!GiftingService.Instance.IsGiftDailyMaximumReached() && !FriendViewControllers.IsNullOrEmpty())
            {
                foreach (var viewController in FriendViewControllers)
                {
                    if (viewController.IsCheckmarkEnabled)
                    {
                        if (!viewController.IsCheckmarkOn)
                        {
                            enableSelectAll = true;
                        }
                        else
                        {
                            enableSendRequest = true;
                        }
                    }
                }
                
                if (!enableSelectAll && !enableSendRequest)
                {
                    view.WarningType = RequestGiftWarningType.NoFriendsForRequest;
                }
            }
            view.IsSelectAllButtonEnabled = enableSelectAll;
            view.IsSendRequestButtonEnabled = enableSendRequest;
        }
        #endregion

        #region Callback Methods

        private void RequestGiftCompletedHandler(Error error)
        {
            UIService.Instance.HideActivityIndicator();
            CloseView();
        }

        #endregion

        private void GiftResetTimerExpiredHandler(object sender, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Formats the remaining time once per tick and copies that one string to every non-null
        /// entry.
        /// </summary>
        private void GiftResetTimerSecondsTickHandler(object sender, EventArgs eventArgs)
        {
            if (FriendViewControllers != null)
            {
                string text = GiftResetTimer.FormattedTimeRemaining();
                foreach (var friendController in FriendViewControllers)
                {
                    if (friendController != null)
                    {
                        friendController.TimerText = text;
                    }
                }
            }
        }
    }
}
