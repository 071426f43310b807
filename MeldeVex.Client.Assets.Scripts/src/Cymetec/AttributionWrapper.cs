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
    /// this build, so the Adjust events and profile values go nowhere. The MAT user id goes to
    /// MATBinding, joined with the Titan device token when the config asks for that.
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

        /// <summary>
        /// Whether purchases are reported to MAT as well as to Adjust.
        /// </summary>
        public bool TrackIapWithMat { get; set; } = true;

        public void Initialize(global::AttributionWrapper.Config config, bool combinedMATUserIdDeviceToken)
        {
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
        }

        public void SetUserName(string userName) { }
        public void SetUserEmail(string email) { }
        public void SetAge(int age) { }
        public void SetGender(CymetecPlatformEnums.Gender gender) { }
        public void SetFacebookId(string facebookId) { }
        public void SetAppVersion(string version) { }

        public void TrackLogin(string loginType) { }
        public void TrackLevelUp(string previousLevel, string level) { }
        public void TrackIap(string specialId, string storeSku, int amount, string currency) { }
        public void TrackNewAccountCreated() { }
        public void TrackTutorialComplete() { }
        public void TrackSentFacebookInvite() { }
        public void TrackSentSmsInvite() { }
        public void TrackLocation(double latitude, double longitude, double altitude) { }
    }
}
