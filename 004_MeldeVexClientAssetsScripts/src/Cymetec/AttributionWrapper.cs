using System.Collections.Generic;
using MATSDK;

namespace AttributionWrapper
{
    /// <summary>
    /// The Adjust event tokens and MAT keys attribution is started with.
    /// </summary>
    public class Config
    {
        public Config(string adjustAppToken, string adjustSetPropsToken, string adjustSetUserIdToken,
            string adjustGeneralRevenueToken, string adjustLoginToken, string adjustLevelUpToken,
            string matAdvertiserId, string matConversionKey)
        {
            AdjustAppToken = adjustAppToken;
            AdjustSetPropsToken = adjustSetPropsToken;
            AdjustSetUserIdToken = adjustSetUserIdToken;
            AdjustGeneralRevenueToken = adjustGeneralRevenueToken;
            AdjustLoginToken = adjustLoginToken;
            AdjustLevelUpToken = adjustLevelUpToken;
            MatAdvertiserId = matAdvertiserId;
            MatConversionKey = matConversionKey;
        }

        public string AdjustAppToken { get; private set; }
        public string AdjustSetPropsToken { get; private set; }
        public string AdjustSetUserIdToken { get; private set; }
        public string AdjustGeneralRevenueToken { get; private set; }
        public string AdjustLoginToken { get; private set; }
        public string AdjustLevelUpToken { get; private set; }
        public string MatAdvertiserId { get; private set; }
        public string MatConversionKey { get; private set; }
    }
}

namespace Cymetec
{
    /// <summary>
    /// Attribution (Adjust events and the MAT user id) behind one API. No Adjust SDK is linked in
    /// this build: each Adjust event is kept in TrackedEvents as its event token and parameters,
    /// and nothing leaves the device. The MAT user id goes to MATBinding, joined with the Titan
    /// device token when the config asks for that.
    /// </summary>
    public class AttributionWrapper
    {
        private static readonly AttributionWrapper _instance = new AttributionWrapper();

        private readonly MATUserIdUtil _matUserId = new MATUserIdUtil();
        private bool _combinedMATUserIdDeviceToken;

        public static AttributionWrapper Instance
        {
            get { return _instance; }
        }

        public global::AttributionWrapper.Config Config { get; private set; }

        public bool IsInitialized
        {
            get { return Config != null; }
        }

        /// <summary>
        /// Whether purchases are reported to MAT as well as to Adjust.
        /// </summary>
        public bool TrackIapWithMat { get; set; } = true;

        /// <summary>
        /// Adjust events in the order they were tracked: the event token, then the parameters.
        /// </summary>
        public List<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents { get; } = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public Dictionary<string, string> Profile { get; } = new Dictionary<string, string>();

        public void Initialize(global::AttributionWrapper.Config config, bool combinedMATUserIdDeviceToken)
        {
            Config = config;
            _combinedMATUserIdDeviceToken = combinedMATUserIdDeviceToken;
        }

        public void SetTitanDeviceToken(string deviceToken)
        {
            if (_combinedMATUserIdDeviceToken)
            {
                _matUserId.DeviceToken = deviceToken;
            }
        }

        public void SetUserId(string userId)
        {
            if (_combinedMATUserIdDeviceToken)
            {
                _matUserId.UserId = userId;
            }
            else
            {
                MATBinding.SetUserId(userId);
            }

            SetProfileValue("user_id", userId, Config == null ? null : Config.AdjustSetUserIdToken);
        }

        public void SetUserName(string userName) { SetProfileValue("user_name", userName); }
        public void SetUserEmail(string email) { SetProfileValue("user_email", email); }
        public void SetAge(int age) { SetProfileValue("age", age.ToString()); }
        public void SetGender(CymetecPlatformEnums.Gender gender) { SetProfileValue("gender", gender.ToString()); }
        public void SetFacebookId(string facebookId) { SetProfileValue("facebook_id", facebookId); }
        public void SetAppVersion(string version) { SetProfileValue("app_version", version); }

        public void TrackLogin(string loginType)
        {
            Track(Config == null ? null : Config.AdjustLoginToken, "login_type", loginType);
        }

        public void TrackLevelUp(string previousLevel, string level)
        {
            Track(Config == null ? null : Config.AdjustLevelUpToken, "previous_level", previousLevel, "level", level);
        }

        public void TrackIap(string specialId, string storeSku, int amount, string currency)
        {
            Track(Config == null ? null : Config.AdjustGeneralRevenueToken, "special_id", specialId, "sku", storeSku,
                "revenue", amount.ToString(), "currency", currency, "mat", TrackIapWithMat.ToString());
        }

        public void TrackNewAccountCreated() { Track("new_account_created"); }
        public void TrackTutorialComplete() { Track("tutorial_complete"); }
        public void TrackSentFacebookInvite() { Track("sent_facebook_invite"); }
        public void TrackSentSmsInvite() { Track("sent_sms_invite"); }

        public void TrackLocation(double latitude, double longitude, double altitude)
        {
            Track("location", "latitude", latitude.ToString("R"), "longitude", longitude.ToString("R"), "altitude", altitude.ToString("R"));
        }

        private void SetProfileValue(string key, string value, string eventToken = null)
        {
            Profile[key] = value;
            Track(eventToken ?? (Config == null ? null : Config.AdjustSetPropsToken), key, value);
        }

        private void Track(string eventToken, params string[] keysAndValues)
        {
            var parameters = new Dictionary<string, string>();
            for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
            {
                parameters[keysAndValues[i]] = keysAndValues[i + 1];
            }
            TrackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventToken ?? string.Empty, parameters));
        }
    }
}
