/*
 * Collects the string keys used by the analytics code: sys.-prefixed names for device-info
 * envelope fields, sys.-prefixed event type names, and mostly unprefixed parameter names grouped
 * by event. Every member is const, so its value is compiled into each caller, and changing one
 * means rebuilding those callers. Parameter names repeat across groups: "context", "email",
 * "error", "type" and "duration" each appear under more than one event. A key therefore only has
 * meaning together with its event type.
 */
namespace Cymetec
{
    /// <summary>
    /// Class that holds all analytics-related string constants
    /// </summary>
    public static class AnalyticsSystemNames
    {

        //DeviceInfo envelope key
        public const string DeviceInfoAdvertisingIdentifierKey = "sys.advertising_id";
        /// <summary>
        /// Each kind of device identifier gets its own key rather than sharing one field.
        /// </summary>
        public const string DeviceInfoIdentifierForVendorKey = "sys.vendor_id";
        public const string DeviceInfoImei = "sys.imei";
        public const string DeviceInfoMacAddress = "sys.mac_address";
        public const string DeviceInfoSerial = "sys.serial";
        public const string DeviceInfoAndroidId = "sys.android_id";
        /// <summary>
        /// Version, SDK version and OS version are three distinct keys, so each version number is
        /// stored under its own name.
        /// </summary>
        public const string DeviceInfoPlatformKey = "sys.platform";
        public const string DeviceInfoVersionKey = "sys.version";
        public const string DeviceInfoSDKVersionKey = "sys.sdk_version";
        public const string DeviceInfoOSVersionKey = "sys.os_version";
        public const string DeviceInfoDeviceKey = "sys.device";
        public const string DeviceInfoModelKey = "sys.model";
        public const string DeviceInfoLocaleKey = "sys.locale";
        /// <summary>
        /// Location takes two keys, one per coordinate, rather than a single combined value.
        /// </summary>
        public const string DeviceInfoLatKey = "sys.lat";
        public const string DeviceInfoLngKey = "sys.lng";
        /// <summary>
        /// Age and gender carry the sys. prefix here. The Connect group's ParamConnectGender is
        /// plain "gender", so the two strings are distinct keys.
        /// </summary>
        public const string DeviceInfoAgeKey = "sys.age";
        public const string DeviceInfoGenderKey = "sys.gender";
        public const string DeviceInfoUserIDKey = "sys.user_id";
        public const string DeviceInfoFacebookIDKey = "sys.facebook_id";
        public const string DeviceInfoStore = "sys.store";
        public const string DeviceInfoPushEnabled = "sys.push_enabled";
        public const string DeviceInfoPushToken = "sys.push_token";
        public const string DeviceInfoBundle = "sys.bundle";
        public const string DeviceInfoAppVersion = "sys.app_version";
        public const string DeviceInfoBuildType = "sys.build";
        public const string DeviceInfoSDKVersion = "sys.sdk_version";
        /// <summary>
        /// The Android version code key is a separate string from DeviceInfoAppVersion's
        /// sys.app_version.
        /// </summary>
        public const string DeviceInfoVersionCodeKey = "sys.android_version_code";
        public const string DeviceInfoClientGeneratedIdentifierKey = "sys.client_generated_id";
        public const string DeviceInfoNetworkStateKey = "sys.network_state";
        public const string DeviceInfoGooglePlayAdIdKey = "sys.google_advertising_id";
        public const string DeviceInfoSystemMemory = "sys.system_memory";
        public const string DeviceInfoGraphicsMemory = "sys.graphics_memory";
        /// <summary>
        /// The iOS bundle version has its own key, distinct from both DeviceInfoBundle and
        /// DeviceInfoAppVersion.
        /// </summary>
        public const string DeviceInfoBundleVersion = "sys.ios_bundle_version";
        public const string DeviceInfoGpuNameKey = "sys.gpu_name";

        // Event Type values
        public const string Install = "sys.install";
        /// <summary>
        /// Event type values use the same sys. prefix as the device-info keys above, so the prefix
        /// alone does not mark a string as an event. The full strings differ, though, since no
        /// event value here equals a device key.
        /// </summary>
        public const string AppOpen = "sys.app_open";
        public const string FTEFlow = "sys.fte_flow";
        public const string LevelUp = "sys.level_up";
        public const string Payment = "sys.payment";
        public const string Registration = "sys.registration";
        public const string GameTransaction = "sys.game_transaction";
        public const string Viral = "sys.viral";
        public const string Promo = "sys.promo";
        public const string Achievement = "sys.achievement";
        public const string Connect = "sys.connect";
        public const string Ad = "sys.ad";
        public const string ABTest = "sys.ab_test";
        public const string AdController = "sys.ad_controller";
        /// <summary>
        /// Under the Heartbeaat group comment below, ParamBatteryLevel is the parameter listed for
        /// this event.
        /// </summary>
        public const string Heartbeat = "sys.heartbeat";
        public const string OsDialogue = "sys.os_dialogue";
        public const string ErrorNotification = "sys.error_notification";
        public const string StartupTiming = "sys.startup_timing";
        /// <summary>
        /// sys.install_time is a separate event from sys.install. Its parameter ParamInstallTime is
        /// "duration", the same string as ParamFteDuration.
        /// </summary>
        public const string InstallTime = "sys.install_time";
        public const string FrameRate = "sys.framerate";
        /// <summary>
        /// The push notification event value is sys.notification, without a push part.
        /// </summary>
        public const string PushNotification = "sys.notification";

        // GameTransaction constants
        public const string ParamTxnType = "transaction_type";
        /// <summary>
        /// ParamTxnType and ParamTxnMemo hold the same strings as ParamGameTransactionType and
        /// ParamGameTransactionMemo below, so either name writes the same key.
        /// </summary>
        public const string ParamTxnMemo = "memo";
        /// <summary>
        /// Unlike the other parameter names, these two carry the sys. prefix and end with a slash.
        /// </summary>
        public const string ParamTxnItemName = "sys.item/";
        public const string ParamTxnBalanceName = "sys.balance/";

        // App Open constants

        public const string ParamAppOpenLevel = "level";
        public const string ParamAppOpenWarmStart = "is_warm_start";

        // FTE Completed constants

        public const string ParamFteStep = "step";
        public const string ParamFteComplete = "fte_complete";
        public const string ParamFteSkip = "skip";
        public const string ParamFteDuration = "duration";

        // Level up_constants

        public const string ParamLevelUpPreviousLevel = "previous_level";
        /// <summary>
        /// ParamLevelUpNewLevel is "level", the same string as ParamAppOpenLevel, while the old
        /// level has its own previous_level key.
        /// </summary>
        public const string ParamLevelUpNewLevel = "level";

        // Payment constants
        public const string UsdCurrency = "USD";
        /// <summary>
        /// UsdCurrency is a currency code value, not a parameter name like the rest of this group.
        /// </summary>
        public const string ParamPaymentSuccess = "success";
        public const string ParamPaymentError = "error";
        /// <summary>
        /// The US amount and the local amount use separate keys, and ParamPaymentLocalCurrencyType
        /// names the local currency.
        /// </summary>
        public const string ParamPaymentAmountUS = "amount_us";
        public const string ParamPaymentLocalCurrencyType = "local_currency_type";
        public const string ParamPaymentAmountLocal = "amount_local";
        public const string ParamPaymentSpecialId = "special_id";
        public const string ParamPaymentSpecial = "special";
        /// <summary>
        /// The store SKU and the game SKU go under separate keys.
        /// </summary>
        public const string ParamPaymentStoreSku = "store_sku";
        public const string ParamPaymentGameSku = "game_sku";
        public const string ParamPaymentPaymentId = "payment_id";
        /// <summary>
        /// "context" is also the value of ParamGameTransactionContext.
        /// </summary>
        public const string ParamPaymentContext = "context";

        // GameTransaction Constants
        public const string ParamGameTransactionTransactionId = "titan_transaction_id";
        public const string ParamGameTransactionItemId = "item_id";
        public const string ParamGameTransactionItemQuantity = "quantity";
        public const string ParamGameTransactionItemBalance = "balance";
        public const string ParamGameTransactionType = "transaction_type";
        public const string ParamGameTransactionContext = "context";
        public const string ParamGameTransactionLedgerId = "ledger_id";
        public const string ParamGameTransactionMemo = "memo";
        public const string ParamGameTransactionCategoryId = "item_category_id";

        // Registration constants
        public const string ParamRegEmail = "email";
        /// <summary>
        /// ParamRegError is "error", the same as ParamPaymentError, and ParamRegEmail matches
        /// ParamConnectEmail's "email".
        /// </summary>
        public const string ParamRegType = "registration_type";
        public const string ParamRegError = "error";
        public const string ParamRegIsNew = "is_new";

        // Viral constants
        public const string ParamViralType = "viral_type";

        // Promo constants
        public const string ParamPromoAction = "action";
        /// <summary>
        /// ParamPromoType is the plain "type", the same string as ParamErrorNotificationType.
        /// </summary>
        public const string ParamPromoType = "type";
        public const string ParamPromoId = "promo_id";

        // Achievement constants
        public const string ParamAchievementId = "achievement_id";
        public const string ParamAchievementName = "achievement_name";
        public const string ParamAchievementSystem = "achievement_system";

        // Connect constants
        public const string ParamConnection = "connection";
        public const string ParamConnectFirstName = "first_name";
        public const string ParamConnectLastName = "last_name";
        public const string ParamConnectGender = "gender";
        /// <summary>
        /// A birth date can be written as three split keys (year, month, day) or as the single
        /// birthday key; all four are distinct strings.
        /// </summary>
        public const string ParamConnectDateOfBirthYear = "birth_year";
        public const string ParamConnectDateOfBirthMonth = "birth_month";
        public const string ParamConnectDateOfBirthDay = "birth_day";
        public const string ParamConnectDateOfBirth = "birthday";
        public const string ParamConnectId = "id";
        public const string ParamConnectEmail = "email";
        /// <summary>
        /// paramChannelId begins with a lowercase p, as do paramOsDialogueEvent and
        /// paramOsDialogueContext, and references must use that exact casing.
        /// </summary>
        public const string paramChannelId = "channel_id";

        // Ad Event constants
        public const string ParamAdEvent = "ad_event";
        /// <summary>
        /// ad_event and ad_type are only key names. The AdEvent and AdType enums are separate
        /// types, and this class holds no mapping between them.
        /// </summary>
        public const string ParamAdIsBackfill = "is_backfill";
        public const string ParamAdFailureReason = "ad_failure_reason";
        public const string ParamAdNetwork = "ad_network";
        public const string ParamAdType = "ad_type";

        // AB Test constants
        public const string ParamABTestName = "test_name";
        public const string ParamABTestVariant = "variant";

        // OS Dialogue constants
        public const string ParamOsDialogueType = "dialogue_type";
        public const string paramOsDialogueEvent = "dialogue_event";
        public const string paramOsDialogueContext = "dialogue_context";

        // Error Notification constants
        public const string ParamErrorNotificationType = "type";

        // Startup Timing constants
        public const string ParamStartupTimingPhaseCompleted = "phase_completed";
        /// <summary>
        /// Startup timing reports the completed phase, that phase's time and the total time under
        /// three keys.
        /// </summary>
        public const string ParamStartupTimingPhaseTime = "phase_time";
        public const string ParamStartupTimingTotalTime = "total_time";

        // Install Time constants
        public const string ParamInstallTime = "duration";

        // Heartbeaat constants
        public const string ParamBatteryLevel = "battery_level";

        // Push Notification constants
        public const string ParamNotificationType = "notification_type";
        /// <summary>
        /// Push notifications carry both a type key and a payload key.
        /// </summary>
        public const string ParamNotificationPayload = "notification_payload";

        // Tracking constants - to disable location, age, or gender tracking for certain client
        public const string ParamLocationTracking = "location_tracking";
        /// <summary>
        /// There is one tracking flag key per attribute: location, age and gender.
        /// </summary>
        public const string ParamAgeTracking = "age_tracking";
        public const string ParamGenderTracking = "gender_tracking";
        public const string ParamAdMediator = "ad_mediator";
    }

}
