using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

using Helpshift;
using Helpshift.Campaigns;
using Object = System.Object;

namespace Cymetec
{
    /// <summary>
    /// Bridges the game to the Helpshift SDK on Android. Tags and metadata can be collected before
    /// Initialize and are sent on every screen that opens help.
    /// </summary>
    public class HelpManager : INativeHelpManager
    {

        private HashSet<String> extraHelpTags = new HashSet<String>();

        private Dictionary<String, String> extraHelpMetadata = new Dictionary<String, String>();

        // since we want to allow the tag/metadata APIs to be called before helpshift itself is initialized
        // we setup the helpshift metadata dictionary here as a cache of data to seed with
        private Dictionary<String, Object> helpshiftMetadata = new Dictionary<String, Object>();

        private bool isInitialized;
        private CymetecPlatformConfig sdkConfig;
        private CymetecPlatform host;
        private string email;
        private string name;
        private RemoteHelpshiftSegment remoteHelpshiftSegment;
        private INativeHelpManager nativeHelpManager;
        private Dictionary<string, object> pendingHelpData;

        public HelpManager(CymetecPlatform host, CymetecPlatformConfig sdkConfig)
        {
            this.host = host;
            this.sdkConfig = sdkConfig;

        }

        public void Initialize()
        {
            SPLogger.Log("HelpManager init" + Time.frameCount);
            // Install, delegate and push registration happen once. Later calls only recreate
            // nativeHelpManager and reapply name and email.
            if (!this.isInitialized)
            {
                this.remoteHelpshiftSegment = new RemoteHelpshiftSegment();

                // intentional override and fallback order for android appId
                string helpshiftAppIdAndroid = string.IsNullOrEmpty(sdkConfig.HelpshiftAndroidAppId)? sdkConfig.HelpshiftAppId : sdkConfig.HelpshiftAndroidAppId;

                HelpshiftSdk.getInstance().install(sdkConfig.HelpshiftApiKey, sdkConfig.HelpshiftDomain, helpshiftAppIdAndroid, new Dictionary<string, object> {
                    {"unityGameObject", host.gameObject.name},
                    {"enableDialogUIForTablets", true},
                    {"enableInAppNotification", true},
                    {"disableErrorLogging", true},
                    {"enableDefaultFallbackLanguage", false},
                    {"notificationIcon", "notifications_icon"},
                    {"notificationSound", "cymetec_notification"}
                });
                if(AnalyticsService.Instance.DeviceToken != null){
                    HelpshiftSdk.getInstance().setUserIdentifier(AnalyticsService.Instance.DeviceToken);
                }

                HelpshiftSdk.getInstance().registerDelegates();

                // Push registration reuses the Leanplum GCM sender id from the platform config.
                HelpshiftSdk.getInstance().registerForPush(this.sdkConfig.LeanplumGcmSenderId);

                this.isInitialized = true;
            }
            // we just keep this hanging around which can add some fat
            // but its not persisted for very long - also probably a lazier
            // way of handling this
            nativeHelpManager = new NativeHelpManagerAndroid();
			// This runs on every Initialize call, not only the first. SetUserInfo only stores the
			// values, so name and email reach Helpshift only on the next Initialize.
			if(name != null || email != null)
            {
                HelpshiftSdk.getInstance().setNameAndEmail(name, email);    
            }
        }

        public Dictionary<string, object> PendingHelpData
        {
            set
            {
                // An "Inactive" app state opens help at once. Otherwise the payload is kept only
                // if it marks a notification launch, and any other payload is dropped. A null
                // value throws here.
                if (value.ContainsKey("AppState") && value["AppState"].ToString() == "Inactive")
                {
                    ShowHelp();
                }
                else if (value.ContainsKey("SPLaunchedFromNotification"))
                {
                    pendingHelpData = value;
                }
            }
        }

        /// <summary>
        /// Invokes Help section if opened as a result of a native push notification
        /// </summary>
        public void InvokeHelpFromNotification()
        {
            if (pendingHelpData != null)
            {
                SPLogger.Log("HelpManager.InvokeHelpFromNotification - Handling pending help item");
                // Cleared before ShowHelp so that a repeated call does not open help a second
                // time.
                pendingHelpData = null;
                ShowHelp();
            }
        }

        /// <summary>
        /// Sets the device token with Helpshift
        /// </summary>
        /// <param name="token">device token</param>
        public void SetDeviceToken(string token)
        {
            // Before Initialize this does nothing. Initialize sets the identifier itself when
            // AnalyticsService already has a token.
            if (isInitialized)
            {
                HelpshiftSdk.getInstance().setUserIdentifier(AnalyticsService.Instance.DeviceToken);
            }
        }

        /// <summary>
        /// Sets Helpshift User name and email
        /// </summary>
        public void SetUserInfo(string name, string email)
        {
            this.email = email;
            this.name = name;
        }

        /// <summary>
        /// Prompts Helpshift to fetch the latest notification counts, which we use to inform
        /// the user of new responses from customer services
        /// </summary>
        public void UpdateHelpNotificationCount()
        {
            HelpshiftSdk.getInstance().getNotificationCount(true);
        }

        /// <summary>
        /// Invokes Helpshift to show full help context
        /// </summary>
        public void ShowHelp()
        {
            // Metadata is refreshed before each help screen so support staff see the player's
            // current state.
            UpdateHelpshiftMetadata();
            HelpshiftSdk.getInstance().showFAQs(new Dictionary<string, object>()
            {
                {"enableContactUs", "after_viewing_faqs"},
                {"gotoConversationAfterContactUs", "yes"},
                {"showConversationResolutionQuestion", "yes"},
            });
        }

        /// <summary>
        /// Shows the Helpshift faq in native UI
        /// </summary>
        /// <param name="faqId">Faq identifier defined in helpshift</param>
        public void ShowFAQ(string faqId)
        {
            UpdateHelpshiftMetadata();
            HelpshiftSdk.getInstance().showSingleFAQ(faqId, new Dictionary<string, object>()
            {
                {"gotoConversationAfterContactUs", "yes"},
                {"showConversationResolutionQuestion", "yes"},
            });
        }

        /// <summary>
        /// Shows the Helpshift faq section in native UI
        /// </summary>
        /// <param name="sectionFaqId">Sectionfaq identifier defined in helpshift</param>
        public void ShowFAQSection(string sectionFaqId)
        {
            UpdateHelpshiftMetadata();
            HelpshiftSdk.getInstance().showFAQSection(sectionFaqId);
        }

        /// <summary>
        /// Sends the tags and metadata to Helpshift:
        /// level = Player level e.g. 105
        /// lifetime_spend = Player lifetime spend e.g. $12.00
        /// device_token = persisted device token
        /// device_model = Device model e.g. iPhone 6
        /// app_version / app_build_number = The version and build of the app
        /// hs-tags = package name, custom tags, remote tags, version, build and platform
        /// </summary>
        public void UpdateHelpshiftMetadata()
        {
            // The metadata keys here are lowercase
            // due to metadata not being passed through to the support
            // platform otherwise.
            List<String> tags = new List<String>();

            // append the packagename as tag
            tags.Add(NativeInfo.GetPackageName(false).ToLowerInvariant());

            // append any custom tags that were explicity added via sdk developer
            foreach (String tag in extraHelpTags) {
                // Null tags are skipped because ToLowerInvariant would throw on them.
                if (tag != null) {
                    tags.Add(tag.ToLowerInvariant());
                }
            }

            // append any tags that were setup from dynamic cdn remotehelpshift json file
            foreach(String remoteTag in getRemoteTags()) {
                if (remoteTag != null) {
                    // The "sp_" prefix keeps remote segment tags apart from developer-added tags
                    // with the same name.
                    tags.Add("sp_" + remoteTag.ToLowerInvariant());
                }
            }

            // Rebuilt from scratch on each call, so tags or metadata removed since the last update
            // no longer reach Helpshift.
            helpshiftMetadata = new Dictionary<String, Object>();

            String levelValue = host.PersistedPlayerLevel;
            if (!string.IsNullOrEmpty(levelValue)) {
                helpshiftMetadata.Add("level", levelValue);
                HelpshiftCampaigns.getInstance().AddProperty("level", levelValue);
            }

            int lifetimeSpendValue = 0;
            // The stored value is treated as cents. For example, 1250 becomes 12.5 and is
            // formatted with two decimals and the invariant culture's currency symbol. Having the
            // key at all marks the player as a payer, even when the stored value is 0.
            if (PlayerPrefs.HasKey("CymetecProfile.P")){
                lifetimeSpendValue = PlayerPrefs.GetInt("CymetecProfile.P");
                float lifetimeSpendAsFloat = lifetimeSpendValue / 100.0f;
                String lifetimeSpendFormatted = lifetimeSpendAsFloat.ToString("C", CultureInfo.InvariantCulture);
                helpshiftMetadata.Add("lifetime_spend", lifetimeSpendFormatted);
                HelpshiftCampaigns.getInstance().AddProperty("lifetime_spend", lifetimeSpendFormatted);

                // notify helpshift as to whether this is a payer
                HelpshiftCampaigns.getInstance().AddProperty("payer", true);
            } else {
                HelpshiftCampaigns.getInstance().AddProperty("payer", false);
                // ensure default value of zero dollars set
                helpshiftMetadata.Add("lifetime_spend", "$0.00");
            }

            if (AnalyticsService.Instance.DeviceToken != null) {
                helpshiftMetadata.Add("device_token", AnalyticsService.Instance.DeviceToken);
            }

            helpshiftMetadata.Add("device_model", NativeInfo.GetDeviceModel(true));

            helpshiftMetadata.Add("app_version", NativeInfo.GetAppVersion(true));

            helpshiftMetadata.Add("app_build_number", NativeInfo.GetAppBuildNumber(true));

            tags.Add(NativeInfo.GetAppVersion(true));
            tags.Add(NativeInfo.GetAppBuildNumber(true));

            // add additional key/values that may have been added
            foreach(KeyValuePair<string, string> item in extraHelpMetadata) {
                // The indexer lets extra entries override the built-in keys above, such as level
                // or app_version. An extra key named "hs-tags" would make the Add below throw,
                // because Add rejects duplicates.
                helpshiftMetadata[item.Key] = item.Value;
            }

            tags.Add("android");
            
            HelpshiftCampaigns.getInstance().AddProperty("platform", "android");

            helpshiftMetadata.Add("hs-tags", tags.ToArray());

            HelpshiftSdk.getInstance().updateMetaData(helpshiftMetadata);
        }

        public void AddCustomHelpTag(string tag)
        {
            // Tags are stored as given and only lowercased when sent, so "VIP" and "vip" are both
            // kept and both appear as "vip" in hs-tags.
            if (!extraHelpTags.Contains(tag)){
                extraHelpTags.Add(tag);
            }
        }

        public void RemoveCustomHelpTag(string tag)
        {
            extraHelpTags.Remove(tag);
        }

        public void AddCustomHelpMetadata(string key, string val)
        {
            extraHelpMetadata[key] = val;
        }

        public void RemoveCustomHelpMetadata(string key)
        {
            extraHelpMetadata.Remove(key);
        }

        public void UpdateHelpshiftSegment(string json)
        {
            // remoteHelpshiftSegment is created in Initialize. Calling this, or anything that
            // builds metadata, before Initialize throws.
            remoteHelpshiftSegment.UpdateUserSegment(json);
        }

        private List<string> getRemoteTags()
        {
            List<string> tags = new List<string>();
            foreach (KeyValuePair<string, string> entry in remoteHelpshiftSegment.UserSegment)
            {
                // Case-insensitive, so only segment entries whose value reads "true" in any casing
                // become tags.
                if (String.Compare(entry.Value, "true", true) == 0)
                {
                    tags.Add(entry.Key.ToString().ToLowerInvariant());
                }
            }
            return tags;
        }

        public void CloseHelpshiftDialogue()
        {
            // nativeHelpManager is only set by Initialize, so this throws if called earlier.
            nativeHelpManager.CloseHelpshiftDialogue();
        }
    }
}
