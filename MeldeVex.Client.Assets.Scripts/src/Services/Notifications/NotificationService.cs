/*
 * Keeps the client's notification state, schedules and cancels local pushes, registers the device
 * for remote pushes and parses incoming notification payloads into events. A NotificationInfo
 * object is loaded from the disk cache, kept in memory and written back through deferred saves;
 * its Notifications list mirrors what has been handed to the platform scheduler. Registration runs
 * from login, focus and Leanplum start events: it needs a logged-in user, push enabled at the OS
 * level and Leanplum started, then fetches a GCM token and sends it to the server through AppOpen.
 * The server's reply may carry an incentive reward, which the world tour menu prompt later shows
 * once.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Common.Models.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Tutorial;
using TorneVik;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Common.Models.Game;
using LeanplumSDK;
using Cymetec;

namespace MeldeVex.Client.Assets.Scripts.Services.Notifications
{
    /// <summary>
    /// Handles notification functionality, including:
    ///     * Linking with our server to register client for push notifications
    ///     * How and what we schedule notifications client-side
    /// </summary>
    public class NotificationService : Singleton<NotificationService>,
                                       IDomainEventHandler,
                                       IWorldTourMenuPromptProvider,
                                       IDomainEventHandler<ApplicationGainedFocusEvent>,
                                       IDomainEventHandler<ApplicationFastGainedFocusEvent>,
                                       IDomainEventHandler<UserLoggedOutEvent>,
                                       IDomainEventHandler<UserLoggedInEvent>
    {
        /// <summary>
        /// Java class and static method names called through Unity's JNI bridge by the Android
        /// helpers below.
        /// </summary>
        const string WofActivityClass = "com.cymetec.WofUnityActivity";
        const string AreNotificationsEnabledMethod = "areNotificationsEnabled";
        const string OpenAppNotificationSettingsMethod = "openAppNotificationSettings";
        const string CanOpenAppNotificationSettingsMethod = "canOpenAppNotificationSettings";
        const string OpenAppSettingsMethod = "openAppSettings";

        /// <summary>
        /// Construction does not load state synchronously: UpdateNotificationsInfo defers the disk
        /// load and OS query to the end of the frame, so NotificationInfo is null until then.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public NotificationService()
        {
            this.UpdateNotificationsInfo();

            this.PostLoginSetupDone = false;

            DomainEvents.RegisterDomainEventHandler(this);
        }

        /// <summary>
        /// Proxies into NotificationInfo, so the scheduled list is part of the persisted object and
        /// is saved with it.
        /// </summary>
        private List<Notification> Notifications
        {
            get { return this.NotificationInfo.Notifications; }
            set { this.NotificationInfo.Notifications = value; }
        }

        /// <summary>
        /// Guards PostLoginSetup so platform and Leanplum subscriptions are added at most once per
        /// instance; Reset on logout does not clear it.
        /// </summary>
        private bool PostLoginSetupDone
        {
            get;
            set;
        }

        /// <summary>
        /// Invoked with true by DidDisplayNativeNotificationPrompt when set.
        /// </summary>
        private Action<bool> NotificationPromptCallBack
        {
            get;
            set;
        }

        /// <summary>
        /// Rewards from the server's push incentive, set in DidRegisterForRemoteNotifications and
        /// consumed, then nulled, by ShowIncentiveReward.
        /// </summary>
        private List<Prize> IncentiveReward
        {
            get;
            set;
        }

        /// <summary>
        /// One-shot continuation for the incentive flow; while it is non-null, focus events skip
        /// their own refresh, and it is cleared right after it runs.
        /// </summary>
        private Action OnIncentivizedNotificationRegistrationComplete
        {
            get;
            set;
        }

        void InitializeNotificationInfo(bool isPushEnabled)
        {
            // Replaces any in-memory info with the cached copy, or a fresh object when nothing is
            // cached, so each refresh reloads from disk.
            this.NotificationInfo = DiskBasedCache.Get<NotificationInfo>(WheelCacheKeys.Notifications) ?? new NotificationInfo();

            // Cleanup expired notifications
            for (int i = 0; i < this.Notifications.Count; i++)
            {
                // Removing an entry shifts the next one into index i, so i is decremented to
                // recheck that slot; e.g. with [expired A, B], A is cancelled at 0 and B is then
                // checked at 0.
                if (this.Notifications[i].FireDate < DateTime.Now)
                {
                    this.Cancel(this.Notifications[i--]);
                }
            }

            // The OS-level permission always overrides whatever value was cached.
            this.NotificationInfo.IsPushEnabled = isPushEnabled;

			DomainEvents.Raise(new NotificationInfoUpdatedEvent());
        }

        public void Initialize()
        {
        }

        public void PostLoginSetup()
        {
            if (this.PostLoginSetupDone)
            {
                return;
            }

            this.PostLoginSetupDone = true;
            // Local and remote data both go to NotificationDataReceivedHandler and raise
            // DidOpenNotificationEvent, while OnNotificationReceived raises
            // DidReceiveNotificationEvent.
            CymetecPlatform.Instance.OnNotificationReceived += NotificationReceivedHandler;
            CymetecPlatform.Instance.OnLocalNotificationDataReceived += NotificationDataReceivedHandler;
            CymetecPlatform.Instance.OnRemoteNotificationDataReceived += NotificationDataReceivedHandler;
            CymetecPlatform.Instance.SetReadyForRemoteNotificationData();

            // If Leanplum has not started when RegisterForNotifications runs, that call returns
            // early, and this handler retries registration once Leanplum reports a successful
            // start.
            Leanplum.Started += delegate(bool success) {
                if (!success)
                {
                    WoFDebug.LogError("[NOTIFICATION_SERVICE] Leanplum failed to start");
                    return;
                }

                // NOTE: We need to re-regsiter for GCM every time the leanplump SDK init though it overrides what cymetec platform did earlier.
                this.ReRegisterForNotifications();
            };
        }

        /// <summary>
        /// Null until the first deferred InitializeNotificationInfo runs, and replaced with a new
        /// object on every refresh and on Reset.
        /// </summary>
        public NotificationInfo NotificationInfo
        {
            get;
            private set;
        }

        public void ScheduleTicketRefill(Tickets ticket)
        {
            // Cancel any existing scheduled notifications
            this.CancelNotificationsOfType(NotificationType.TicketRefill);

            if (ticket.IsFull)
            {
                // Don't have to schedule anything
                return;
            }

            // Get the RechargeAmount, or zero if not defined
            int amount = ticket.RechargeAmount ?? 0;

            // This difference will offset the notification time by the amount of time it's been since the
            //      recharge timer began.
            TimeSpan diff = DateTime.Now - ticket.RechargeStartTime.ToLocalTime();

            // Notifications do not automatically account for the amount of time elapsed since the recharge timer began.
            //      So we must add (RechargeAmount * RechargeTimeTicks) to the current time, then offset by the above.
            DateTime fireDate = DateTime.Now.AddTicks(amount * ticket.RechargeTimeTicks) - diff;

            // Example: RechargeAmount 3, RechargeTimeTicks of ten minutes and a timer started four
            // minutes ago give now + 30 min - 4 min = now + 26 min, which Schedule may then push
            // out of the blackout window. With no RechargeAmount the date lands in the past and
            // Schedule rejects it.
            Schedule(NotificationType.TicketRefill, fireDate);
        }

        public string PushToken
        {
            get {
                return this.NotificationInfo.PushToken;
            }

            // Each assignment persists the whole NotificationInfo through the deferred save.
            set {
                this.NotificationInfo.PushToken = value;
                this.SaveInfo();
            }
        }

        static void CallStaticAndroidMethod(string activityName, string methodName, params object[] args)
        {
            // The using block disposes the Java class reference after the single static call.
            using (AndroidJavaClass cls = new AndroidJavaClass(activityName))
            {
                cls.CallStatic(methodName, args);
                WoFDebug.Log(methodName + " Called with params: " + args);
            }
        }

        static ReturnType CallStaticAndroidMethod<ReturnType>(string activityName, string methodName, params object[] args)
        {
            using (AndroidJavaClass cls = new AndroidJavaClass(activityName))
            {
                // Logs before the call, so the entry appears even if the Java call throws.
                WoFDebug.LogFormatted("{1}<{0}> Called with params: {2}", typeof(ReturnType).Name, methodName, args);
                return cls.CallStatic<ReturnType>(methodName, args);
            }
        }

        /// <summary>
        /// Queries the Android activity for whether the OS currently allows this app's
        /// notifications; this value becomes IsPushEnabled on every refresh.
        /// </summary>
        bool AreNotificationsEnabled()
        {
            return CallStaticAndroidMethod<bool>(WofActivityClass, AreNotificationsEnabledMethod);
        }

        static void OpenAppNotificationsSettingsAndroid()
        {
            CallStaticAndroidMethod(WofActivityClass, OpenAppNotificationSettingsMethod);
        }

        static bool CanOpenAppNotificationsSettingsAndroid()
        {
            return CallStaticAndroidMethod<bool>(WofActivityClass, CanOpenAppNotificationSettingsMethod);
        }

        static void OpenAppSettingsAndroid()
        {
            CallStaticAndroidMethod(WofActivityClass, OpenAppSettingsMethod);
        }



        /// <summary>
        /// Asked of the Android activity on every read; nothing is cached.
        /// </summary>
        public bool CanOpenAppNotificationsSettings
        {
            get
            {
                return CanOpenAppNotificationsSettingsAndroid();
            }
        }

        /// <summary>
        /// Falls back to the general app settings screen when the notification-specific screen
        /// cannot be opened.
        /// </summary>
        public void OpenAppNotificationsSettings()
        {
            if (this.CanOpenAppNotificationsSettings)
            {
                OpenAppNotificationsSettingsAndroid();
            }
            else
            {
                this.OpenAppSettings();
            }
        }

        public void OpenAppSettings()
        {
            OpenAppSettingsAndroid();
        }

        public void UpdateNotificationsInfo(Action<bool, bool> onComplete = null)
        {
            // Work runs at the end of the frame, so onComplete is never called synchronously; it
            // receives the refreshed IsPushEnabled and ShowediOSPrompt values.
            GameManager.Instance.DeferToEndOfFrame(() => {
                this.InitializeNotificationInfo(AreNotificationsEnabled());
                CoEx.SafeCall(onComplete, this.NotificationInfo.IsPushEnabled, this.NotificationInfo.ShowediOSPrompt);
            });
        }

        /// <summary>
        /// Checks whether the notification pre-prompt is due and records the attempt.
        /// The callback always receives <c>false</c>.
        /// </summary>
        public void DisplayNotificationPrompt(Action<bool> callback = null)
        {
            // Returns early without saving when push is already enabled, the native prompt was
            // recorded, the prompt cap is reached, or the world tour intro is unfinished.
            Log("DisplayNotificationPrompt");

            // Has already given us permission or show
            // Has already shown pre-prompt more than we want to show
            if (this.NotificationInfo.IsPushEnabled || this.NotificationInfo.ShowediOSPrompt ||
                this.NotificationInfo.NumTimesPrompted >= GameConfigurations.Notifications.PrePromptNumberTimesToShow)
            {
                CoEx.SafeCall(callback, false);
                return;
            }

            // Has the first world tour (welcome to world tour) completed? If not, skip the pre-prompt.
            if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.WorldTourIntro))
            {
                Log("skipping notification prompt because hasn't completed first world tour show");
                CoEx.SafeCall(callback, false);
                return;
            }

            // Have waited long enough between pre-prompts
            if (DateTime.UtcNow.Subtract(this.NotificationInfo.LastShown).Days >= GameConfigurations.Notifications.PrePromptDurationDays)
            {
                CoEx.SafeCall(callback, false);
                
                // The attempt count and UTC timestamp feed the cap and spacing checks on later
                // calls.
                this.NotificationInfo.NumTimesPrompted++;
                this.NotificationInfo.LastShown = DateTime.UtcNow;
            }
            else
            {
                CoEx.SafeCall(callback, false);
            }

            this.SaveInfo();
        }

        void ReRegisterForNotifications()
        {
            // Used by login, focus and Leanplum start, so it must stay cheap to call repeatedly
            // and do nothing until all preconditions hold.
            Log("ReRegisterForNotifications");
                      
            if (!Singleton<UserService>.Instance.IsLoggedIn)
            {
                Log("ReRegisterForNotifications(): user not logged in");
                return;
            }

            // IsPushEnabled comes from the OS query, so a user who turned notifications off in
            // system settings is not registered.
            if (!this.NotificationInfo.IsPushEnabled)
            {
                Log("ReRegisterForNotifications(): IsPushEnabled is false");
                return;
            }

            this.RegisterForNotifications();
        }

        void RegisterForNotifications()
        {
            Log("RegisterForNotifications");
            // Registration before Leanplum starts would be overridden by the SDK, so this waits
            // for the Started handler from PostLoginSetup.
            if (!Leanplum.HasStarted)
            {
                Log("Leanplum has not started yet waiting to register for push");
                return;
            }
            
            CoEx.Instance.StartCoroutine(Co_RegisterForRemoteNotification());
        }

        IEnumerator Co_RegisterForRemoteNotification()
        {
            string gcmRegId = null;

            using (AndroidJavaClass cls = new AndroidJavaClass("com.cymetec.unity.UnityGcmRegistrationIntentService"))
            {
                int count = 0;

                // Makes at most three token requests, waiting three seconds after each null
                // result, so a device with no token gives up after about nine seconds.
                while(gcmRegId == null && count < 3)
                {
                    gcmRegId = cls.CallStatic<string>("getGcmToken");

                    if(gcmRegId == null)
                    {
                        yield return new WaitForSeconds(3);
                        count ++;
                    }
                }

                if(gcmRegId != null)
                {
                    Log("PUSH TOKEN: " + gcmRegId);
                    // A null error marks success; this reaches the server through AppOpen in
                    // RegisterForRemoteNotificationsWithDeviceToken.
                    this.RegisterForRemoteNotificationsWithDeviceToken(gcmRegId, null);
                }
                else
                {
                    // Nothing retries here; the next focus event calls ReRegisterForNotifications
                    // again.
                    WoFDebug.LogError("[NOTIFICATION_SERVICE] GCM Cannot register, will try it later when App regain focus.");
                }
            }
        }
        
        internal void Schedule(Notification notification)
        {
            // Past dates are refused outright and never enter the list or the platform scheduler.
            if (notification.FireDate < DateTime.Now)
            {
                // This is expired before we even begin
                WoFDebug.LogError("Notification's fireDate is invalid");
                return;
            }

            // Blackout adjustment happens before the date is stored, so the saved FireDate matches
            // what the platform is given.
            notification.FireDate = MoveTimeOutOfBlackout(notification.FireDate);

            // Cleanup expired notifications
            for (int i = 0; i < this.Notifications.Count; i++)
            {
                if (this.Notifications[i].FireDate < DateTime.Now)
                {
                    this.Cancel(this.Notifications[i--]);
                }
            }

            // The list entry, the platform schedule and the disk save are kept together so the
            // persisted list reflects what was scheduled.
            this.Notifications.Add(notification);
            RegisterNotification(notification);
            this.SaveInfo();
        }

        void Schedule(NotificationType type, DateTime fireDate)
        {
            // Notification.GetInstance supplies the notification's body for the given type; only
            // the fire date is set here.
            Notification notification = Notification.GetInstance(type);
            notification.FireDate = fireDate;
            this.Schedule(notification);
        }

        /// <summary>
        /// Removes the entry from the persisted list and asks the platform to clear its local
        /// pushes; callers decide when to save.
        /// </summary>
        void Cancel(Notification notification)
        {
            this.Notifications.Remove(notification);
            UnregisterNotification(notification);
        }
        
        void CancelAllNotifications()
        {
            // Unregisters each item first and clears afterwards, since the list cannot be modified
            // inside the foreach.
            foreach (Notification notification in this.Notifications)
            {
                UnregisterNotification(notification);
            }
            
            this.Notifications.Clear();
        }

        void CancelNotificationsOfType(NotificationType type)
        {
            for (int i = 0; i < this.Notifications.Count; i++)
            {
                // Same index rollback as the expiry loops: after removal the next entry occupies
                // slot i and must be checked.
                if (this.Notifications[i].NotificationType == type)
                {
                    this.Cancel(this.Notifications[i--]);
                }
            }
        }
        
        void Reset()
        {
            // Called on logout; the new empty info is written over the cached copy, so the next
            // user starts with no prompt history or token.
            this.NotificationInfo = new NotificationInfo();
            this.SaveInfo();
        }

        void SaveInfo()
        {
            // The closure reads NotificationInfo when it runs, not when SaveInfo is called, so
            // several saves in one frame all write the latest state.
            GameManager.Instance.DeferToEndOfFrame(() => {
                DiskBasedCache.Set(WheelCacheKeys.Notifications, this.NotificationInfo);
            });
        }

        /// <summary>
        /// Push notifications should not fire between 10pm - 8am. Check this.
        ///             Returns the passed in date if input was invalid (MinValue or no conflict)
        ///             Returns the input + hours to become outside the blackout period otherwise
        /// </summary>
        static DateTime MoveTimeOutOfBlackout(DateTime time)
        {
            // Example, taking BlackoutBegin 22 and BlackoutEnd 8 as the summary describes: 23:40
            // gives hour 23, then -1, plus 9 hours is 08:40 next day, trimmed to 08:00; 03:15
            // becomes 08:00; 14:00 is unchanged. Seconds are not trimmed, so 23:40:30 becomes
            // 08:00:30.
            if (time == DateTime.MinValue)
            {
                return DateTime.MinValue;
            }

            int hour = time.Hour;

            // Move it to after 12am
            if (hour >= MeldeVex.Common.Constants.Constants.Notifications.BlackoutBegin)
            {
                // Shifting late hours negative lets one comparison against BlackoutEnd handle both
                // sides of midnight.
                hour -= 24;
            }

            // If it's before 8am, move it to 8am.
            if (hour < MeldeVex.Common.Constants.Constants.Notifications.BlackoutEnd)
            {
                time = time.AddHours(MeldeVex.Common.Constants.Constants.Notifications.BlackoutEnd-hour);
                time = time.Subtract(TimeSpan.FromMinutes(time.Minute));
            }

            return time;
        }

        /// <summary>
        /// A null parse result raises no event.
        /// </summary>
        static void NotificationReceivedHandler(Dictionary<string, object> payload)
        {
            WheelNotification notification = NotificationService.ParseNotification(payload);
            if (notification == null)
            {
                return;
            }

            DomainEvents.Raise(new DidReceiveNotificationEvent(notification));
        }

        /// <summary>
        /// Shared by local and remote data callbacks, so either kind of opened notification raises
        /// DidOpenNotificationEvent.
        /// </summary>
        static void NotificationDataReceivedHandler(Dictionary<string, object> payload)
        {
            WheelNotification notification = NotificationService.ParseNotification(payload);
            if (notification == null)
            {
                return;
            }

            DomainEvents.Raise(new DidOpenNotificationEvent(notification));
        }

        static WheelNotification ParseNotification(Dictionary<string, object> payload)
        {
            // The launch flag only controls debug-menu logging below; it does not change the
            // parsed result.
            bool wasLaunchedFromNotification = payload.ContainsKey("SPLaunchedFromNotification");
            object notificationType;
            // Remote status is read from the outer payload before any Message swap, while every
            // later field is read from the inner message when one is found.
            bool isRemote = payload.TryGetValue("notification_type", out notificationType) && System.Convert.ToString(notificationType) == "remote";

            if (payload.ContainsKey("Message"))
            {
                object message = payload["Message"];
                Log("Received payload has attribute 'Message' of type {0}: {1}", message.GetType(), message);
                Dictionary<string, object> messagePayloadDict = message as Dictionary<string, object>;

                // Need to deserialize if we have a native Dictionary<string,object> containing the message contents
                if (messagePayloadDict == null)
                {
                    try
                    {
                        // A string Message is treated as JSON; if parsing fails or yields no
                        // dictionary, the outer payload is kept.
                        messagePayloadDict = HSMiniJSON.Json.Deserialize(message.ToString()) as Dictionary<string, object>;

                    }
                    catch (Exception ex)
                    {
                        WoFDebug.LogError("[NOTIFICATION_SERVICE] Error deserializing JSON formatted Message: " + ex.ToString());
                    }
                }
                if (messagePayloadDict != null)
                {
                    payload = messagePayloadDict;
                }
            }

            // Every non-remote payload maps to a ticket refill with no sender or game, regardless
            // of its contents.
            if (!isRemote)
            {
                // No special new comments/MGCs/LSTs... this is fine
                return new WheelNotification(null, null, NotificationType.TicketRefill, false);
            }

            // If it's a remote notification for a different user_id, something's wrong
            int recipientId = 0;
            // A missing RecipientId stays 0, which fails the recipient match below unless the
            // device user's id is 0.
            if (payload.ContainsKey("RecipientId"))
            {
                // Convert.ToInt32 throws on non-numeric values, and that exception is not caught
                // here.
                recipientId = Convert.ToInt32(payload["RecipientId"]);
            }

            int? senderId = null;
            if (payload.ContainsKey("SenderId"))
            {
                senderId = Convert.ToInt32(payload["SenderId"]);
            }

            // If we're logged in and this remote notification is addressed to the device's user id, this is legitimate
            if (!Singleton<UserService>.Instance.IsLoggedIn ||
                Singleton<UserService>.Instance.DeviceUserDtoId != recipientId ||
                !payload.ContainsKey("Type"))
            {
				if (wasLaunchedFromNotification)
				{
					WoFDebug.LogDebugMenuFormatted("~-~-~-~-LAUNCHING NOTIFICATION: failed to handle. IsLoggedIn: {0}, Recipient is DeviceUserDto: {1} ({3}, {4}), Sender is {5}, Has NotificationType: {2}",
						Singleton<UserService>.Instance.IsLoggedIn, 
						Singleton<UserService>.Instance.DeviceUserDtoId == recipientId,
						payload.ContainsKey("Type"),
						recipientId,
						Singleton<UserService>.Instance.DeviceId,
						senderId);
				}
                return null;
            }

            // Should be a type of NotificationType
            int intType = Convert.ToInt32(payload["Type"]);
            // Type must be a defined NotificationType value; e.g. an integer with no matching enum
            // member returns null.
            if (!Enum.IsDefined(typeof(NotificationType), intType))
            {
				if (wasLaunchedFromNotification)
                {
                    WoFDebug.LogDebugMenu("~-~-~-~-LAUNCHING NOTIFICATION: failed to handle because int could not convert to NotificationType enum");
                }
                return null; // unrecognized type
            }
            NotificationType type = (NotificationType)intType;

            string gameId = null;
			if (payload.ContainsKey("GameId")) {
                // The direct cast throws if GameId holds a non-string value.
                gameId = (string)payload["GameId"];
            }

			if (wasLaunchedFromNotification)
			{
				WoFDebug.LogDebugMenu("~-~-~-~-LAUNCHING NOTIFICATION: sending DidOpenNotificationEvent event. IsRemote: " + isRemote);
			}
            return new WheelNotification(senderId, gameId, type, isRemote);
        }

        private void DidDisplayNativeNotificationPrompt(bool allowPush)
        {

            // Recording the answer stops DisplayNotificationPrompt from running again, whichever
            // way it was recorded.
            this.NotificationInfo.ShowediOSPrompt = allowPush;
            this.SaveInfo();

            if (allowPush)
            {
                this.RegisterForNotifications();
            }

            if (this.NotificationPromptCallBack != null)
            {
                // Reports true to the waiting caller.
                this.NotificationPromptCallBack(true);
            }

            DomainEvents.Raise(new DisplayedNativeNotificationPromptEvent());
        }

        void DidRegisterForRemoteNotifications(TorneVik.Common.OpenResponse openResponse)
        {
            Log("DidRegisterForRemoteNotifications");

            // Process the incentivized registration reward.
            if (openResponse != null && openResponse.PushNotificationIncentive != null)
            {
                // The Adjustments become a prize list that is kept whole in IncentiveReward; only
                // the first prize is logged.
                List<Prize> rewards = openResponse.PushNotificationIncentive.Adjustments.ToPrizesList();
                if (!rewards.IsNullOrEmpty())
                {
                    // currently we reward player with only 1 prize per LineItem, hence for now First() will suffice
                    Prize firstReward = rewards.First();
                    Log("DidRegisterForRemoteNotifications(): reward received [commodity: {0}, quantity: {1}]",
                                firstReward.CommodityKey, firstReward.Quantity);
                    this.IncentiveReward = rewards;
                }
                else
                {
                    Log("DidRegisterForRemoteNotifications(): no rewards, empty openResponse.PushNotificationIncentive.Adjustments");
                }
            }
            else
            {
                Log("DidRegisterForRemoteNotifications: no rewards: openResponse != null {0}, openResponse.PushNotificationIncentive != null {1}",
                    openResponse != null, openResponse != null && openResponse.PushNotificationIncentive != null);
            }

            // Runs the pending incentive continuation at most once, then clears it so focus
            // refreshes resume.
            CoEx.SafeCall(this.OnIncentivizedNotificationRegistrationComplete);
            this.OnIncentivizedNotificationRegistrationComplete = null;
        }

        /// <summary>
        /// The attribute marks these static methods as callable from native code under AOT, and
        /// each one forwards to the singleton.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(RegisterForRemoteNotificationsHandler))]
        private static void OnRegisterForRemoteNotificationsWithDeviceToken(string deviceToken)
        {
            Singleton<NotificationService>.Instance.RegisterForRemoteNotificationsWithDeviceToken(deviceToken, null);
        }

        [AOT.MonoPInvokeCallback(typeof(FailToRegisterForRemoteNotificationsHandler))]
        private static void OnFailToRegisterForRemoteNotificationsWithError(string error)
        {
            // Failure passes a null token with the error; the same AppOpen path still runs.
            Singleton<NotificationService>.Instance.RegisterForRemoteNotificationsWithDeviceToken(null, error);            
        }

        void RegisterForRemoteNotificationsWithDeviceToken(string deviceToken, string error)
        {
            Log("RegisterForRemoteNotificationsWithDeviceToken deviceToken {0} error {1}", deviceToken, error);
            // Refreshes permission state first, then opens the app session with the token, so the
            // server call always sees current IsPushEnabled.
            this.UpdateNotificationsInfo((bool pushEnabled, bool iOsPromptShown) =>
            {
                Log("RegisterForRemoteNotificationsWithDeviceToken->UpdateNotificationsInfo: pushEnabled {0}", pushEnabled);
                // Sends no Facebook token while a Facebook login is still in progress.
                var fbToken = Singleton<FacebookService>.Instance.IsLoginInProgress ? null : Singleton<FacebookService>.Instance.FacebookAccessToken;
                Singleton<UserService>.Instance.AppOpen(deviceToken, fbToken, (response, responseError) =>
                {
                    Log("RegisterForRemoteNotificationsWithDeviceToken->UpdateNotificationsInfo->UserService.AppOpen: responseError {0}", responseError);
                    this.DidRegisterForRemoteNotifications(response);
                });
            });
        }

        static void RegisterNotification(Notification notification)
        {
            // The delay is whole seconds, truncated; e.g. a fire date 90.7 seconds away schedules
            // at 90.
            CymetecPlatform.Instance.ScheduleLocalPushNotification(notification.Body, (int)(notification.FireDate - DateTime.Now).TotalSeconds);
        }

        static void UnregisterNotification(Notification notification)
        {
            CymetecPlatform.Instance.ClearLocalPushNotifications();
        }

        /// <summary>
        /// While the incentive continuation is pending, the refresh is left to that flow and focus
        /// does nothing.
        /// </summary>
        void UpdateNotificationsInfoAfterGainedFocus()
        {
            if (this.OnIncentivizedNotificationRegistrationComplete != null)
            {
                Log("UpdateNotificationsInfoAfterGainedFocus(): skip update, it will happen as part of insentivised flow.");
                return;
            }

            Action updateAction = () =>
                {
                    this.UpdateNotificationsInfo((isPushEnabled, showediOSPrompt) =>
                    {
                        // Re-registration waits for the refreshed permission value, so turning
                        // notifications on in system settings is picked up on return.
                        this.ReRegisterForNotifications();
                    });
                };

            updateAction();
        }
        #region Domain Event Handlers

        public void Handle(UserLoggedInEvent evt)
        {
            Log("UserLoggedInEvent");
            // PostLoginSetup is idempotent, so repeated logins only re-register.
            this.UpdateNotificationsInfo((isPushEnabled, showediOSPrompt) => {
                this.PostLoginSetup();
                this.ReRegisterForNotifications();
            });
        }

        public void Handle(ApplicationGainedFocusEvent evt)
        {
            Log("ApplicationGainedFocusEvent");
            this.UpdateNotificationsInfoAfterGainedFocus();
        }

        public void Handle(ApplicationFastGainedFocusEvent evt)
        {
            Log("ApplicationFastGainedFocusEvent");
            this.UpdateNotificationsInfoAfterGainedFocus();
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            this.Reset();
        }
        #endregion
        
        #region Helpers
        static void Log(string message, params object[] args)
        {
            // Messages go through string.Format, so placeholders like {0} in the text are filled
            // from args.
            message = "[NOTIFICATION_SERVICE] " + string.Format(message, args);
            WoFDebug.Log(message, null);
        }

        #endregion
        #region IWorldTourMenuPromptProvider
        public WorldTourMenuPromptProviderPriority Priority
        {
            // Fixed priority the world tour menu uses to order this provider among others.
            get{ return WorldTourMenuPromptProviderPriority.Major; }
        }

        public void GetPromptsReady(System.Action onComplete)
        {
            // Nothing needs preparing, so readiness is reported at once.
            CoEx.SafeCall(onComplete);
        }

        public void ShowPrompt(Action<WorldTourMenuPromptProviderResults> onComplete)
        {
            // initially ticket count is 0, but we want this provider to show
            // only if the NPE has been completed; NPE shows the very first tickets gifting flow.
            if (Singleton<InventoryService>.Instance.TicketQuantity == 0)
            {
                Log("ShowPrompt(): display pre-prompt");
                this.DisplayNotificationPrompt(promptShown =>
                    {
                        if (!promptShown)
                        {
                            Log("ShowPrompt(): player rejected to register for notifications");

                            CoEx.SafeCall(onComplete, new WorldTourMenuPromptProviderResults(
                                false, true, false));
                        }
                        else
                        {
                            // if player allows notifications, they receive the incentive reward

                            Log("ShowPrompt(): iOS notification prompt has been shown");
                            // On the true path, the results wait until the server registration
                            // reply arrives and the reward is shown.
                            this.OnIncentivizedNotificationRegistrationComplete = () =>
                            {
                                this.ShowIncentiveReward(() =>
                                {                                    
                                    CoEx.SafeCall(onComplete, new WorldTourMenuPromptProviderResults(
                                        true, true, false));
                                });
                            };
                        }
                    });
            }
            else if (this.IncentiveReward != null)
            {
                // When the prompt complete callback is invoked, the insentive request should already be processed.
                Log("ShowPrompt(): InsentiveReward is ready to show, call ShowIncentiveReward");

                // Reward stored by an earlier registration reply is shown here on a later menu
                // visit.
                ShowIncentiveReward(() =>
                        {
                            CoEx.SafeCall(onComplete, new WorldTourMenuPromptProviderResults(
                                true, true, false));
                        });

            }
            else
            {
                CoEx.SafeCall(onComplete, new WorldTourMenuPromptProviderResults(
                                false, true, false));
            }
        }

        private void ShowIncentiveReward(Action onComplete)
        {
            // An empty or null reward list completes immediately without UI.
            if (this.IncentiveReward.IsNullOrEmpty())
            {
                CoEx.SafeCall(onComplete);
                return;
            }
            List<Prize> rewards = this.IncentiveReward;
            // Clearing before the summary opens ensures the same rewards are never shown twice.
            this.IncentiveReward = null;
            GameManager.Instance.ShowQuickRewardSummary(rewards, Vector3.zero, onComplete);
        }

        #endregion
    }

    /// <summary>
    /// Immutable pair of a reward commodity key and quantity, set once in the constructor.
    /// </summary>
    public class NotificationsLeanplumConfiguration
    {
        public NotificationsLeanplumConfiguration(string notificationsTurnOnRewardCommodityKey, int notificationsTurnOnRewardQuantity)
        {
            this.NotificationsTurnOnRewardCommodityKey = notificationsTurnOnRewardCommodityKey;
            this.NotificationsTurnOnRewardQuantity = notificationsTurnOnRewardQuantity;
        }

        public string NotificationsTurnOnRewardCommodityKey
        {
            get;
            private set;
        }

        public int NotificationsTurnOnRewardQuantity
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Class containing all the information we parse from push notifications (besides notification message)
    /// </summary>
    public class WheelNotification
    {
        /// <summary>
        /// Parsed, immutable result of a notification payload; for local notifications SenderUserId
        /// and GameId are null and IsRemote is false.
        /// </summary>
        public WheelNotification(int? senderUserId, string gameId, NotificationType notificationType, bool isRemote)
        {
            this.SenderUserId = senderUserId;
            this.GameId = gameId;
            this.NotificationType = notificationType;
            this.IsRemote = isRemote;
        }

        public int? SenderUserId
        {
            get;
            private set;
        }

        public string GameId
        {
            get;
            private set;
        }

        public NotificationType NotificationType
        {
            get;
            private set;
        }

        public bool IsRemote
        {
            get;
            private set;
        }
    }

}
