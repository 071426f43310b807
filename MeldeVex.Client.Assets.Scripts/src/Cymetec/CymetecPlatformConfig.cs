/*
 * Holds the SDK keys and service ids as a Unity ScriptableObject asset, which LoadFromResources
 * reads from a Resources folder. Init fills most fields from one app config key: Base64 text that
 * decodes to UTF-8 JSON, with one property per field. Read-only properties expose the values.
 * AttributionConfig picks the Adjust tokens for the running platform, and IsValid checks that a
 * required subset is non-empty. Production mode is kept apart from the key and changes only
 * through SetProductionMode or the serialized asset.
 */
using UnityEngine;
using Cymetec_SimpleJSON;
using System;
using System.Text;
using AttributionWrapper;

namespace Cymetec 
{
	[Serializable()]
	public class CymetecPlatformConfig : ScriptableObject 
	{
		[SerializeField]
		private string _appKey;
		[SerializeField]
		private string _titanKey;
		[SerializeField]
		private string _facebookId;
		[SerializeField]
		private string _nanigansId;
		/// <summary>
		/// Init never touches this, so a new asset stays in production mode until
		/// SetProductionMode(false) is called.
		/// </summary>
		[SerializeField]
		private bool _productionMode = true;
		/// <summary>
		/// The Adjust tokens come in iOS/Android pairs for six purposes, and AttributionConfig
		/// passes on one member of each pair.
		/// </summary>
		[SerializeField]
		private string _adjustAppTokeniOS;
		[SerializeField]
		private string _adjustAppTokenAndroid;
		[SerializeField]
		private string _adjustSetPropsTokeniOS;
		[SerializeField]
		private string _adjustSetUserIdTokeniOS;
		[SerializeField]
		private string _adjustGeneralRevenueTokeniOS;
		[SerializeField]
		private string _adjustLoginTokeniOS;
		[SerializeField]
		private string _adjustLevelUpTokeniOS;
		[SerializeField]
		private string _adjustSetPropsTokenAndroid;
		[SerializeField]
		private string _adjustSetUserIdTokenAndroid;
		[SerializeField]
		private string _adjustGeneralRevenueTokenAndroid;
		[SerializeField]
		private string _adjustLoginTokenAndroid;
		[SerializeField]
		private string _adjustLevelUpTokenAndroid;
		/// <summary>
		/// The MAT pair has no platform split and is passed unchanged on every platform.
		/// </summary>
		[SerializeField]
		private string _matAdvertiserId;
		[SerializeField]
		private string _matConversionKey;

		// Helpshift configuration
		[SerializeField] private string _helpshiftApiKey;
		[SerializeField] private string _helpshiftDomain;
		[SerializeField] private string _helpshiftAppId;

		[SerializeField] private string _helpshiftiOSAppId;
		[SerializeField] private string _helpshiftAndroidAppId;

		// Leanplum configuration
		[SerializeField] private string _leanplumAppId;
		[SerializeField] private string _leanplumDevKey;
		[SerializeField] private string _leanplumProdKey;
		[SerializeField] private string _leanplumGcmSenderId;

		// Hockey configuration.
		[SerializeField] private string _hockeyAppIdiOS;
		[SerializeField] private string _hockeyAppIdAndroid;
		[SerializeField] private string _hockeyAppIdWindowsPhone;
		[SerializeField] private string _hockeyAppIdOther;
			
		// Bugsnag configuration.
		[SerializeField] private string _bugsnagDeviOSApiKey;
		[SerializeField] private string _bugsnagProdiOSApiKey;
		[SerializeField] private string _bugsnagDevAndroidApiKey;
		[SerializeField] private string _bugsnagProdAndroidApiKey;

		[SerializeField] public string nonMobileBundleId;

		[SerializeField] 
		public bool combinedMATUserIdDeviceToken;

		/// <summary>
		/// Init replaces any serialized value with a fixed string before it parses, so this is set
		/// even when the key fails to parse.
		/// </summary>
		[SerializeField] 
		public string spSdkVersion;

		/// <summary>
		/// The key goes through Base64 decoding, UTF-8 decoding and JSON.Parse, and then one field
		/// is assigned per JSON property. Any exception in these steps is caught and logged, so
		/// none reaches the caller. Fields assigned before a failing step keep their new values.
		/// </summary>
		public void Init(string appConfigKey)
		{
			this.spSdkVersion = "2.8.3";
			
			try 
			{
				// Input that is not valid Base64 throws here, so the catch runs and only
				// spSdkVersion has changed.
				var base64EncodedBytes = Convert.FromBase64String(appConfigKey);
				var decodedString = Encoding.UTF8.GetString(base64EncodedBytes, 0, base64EncodedBytes.Length);
				JSONNode parsedKey = JSON.Parse(decodedString);
		
				_titanKey = (string)parsedKey["TitanKey"];
				_facebookId = (string)parsedKey["FacebookId"];
				_nanigansId = (string)parsedKey["NanigansId"];
				_adjustAppTokenAndroid = (string)parsedKey["AdjustAndroidAppToken"];
				_adjustSetPropsTokenAndroid = (string)parsedKey["AdjustAndroidSetPropsToken"];
				_adjustSetUserIdTokenAndroid = (string)parsedKey["AdjustAndroidSetUserIdToken"];
				_adjustGeneralRevenueTokenAndroid = (string)parsedKey["AdjustAndroidGeneralRevenueToken"];
				_adjustLoginTokenAndroid = (string)parsedKey["AdjustAndroidLoginToken"];
				_adjustLevelUpTokenAndroid = (string)parsedKey["AdjustAndroidLevelUpToken"];
				_adjustAppTokeniOS = (string)parsedKey["AdjustIosAppToken"];
				_adjustSetPropsTokeniOS = (string)parsedKey["AdjustIosSetPropsToken"];
				_adjustSetUserIdTokeniOS = (string)parsedKey["AdjustIosSetUserIdToken"];
				_adjustGeneralRevenueTokeniOS = (string)parsedKey["AdjustIosGeneralRevenueToken"];
				_adjustLoginTokeniOS = (string)parsedKey["AdjustIosLoginToken"];
				_adjustLevelUpTokeniOS = (string)parsedKey["AdjustIosLevelUpToken"];
				_matAdvertiserId = (string)parsedKey["MatAdvertiserId"];
				_matConversionKey = (string)parsedKey["MatConversionKey"];
				_helpshiftApiKey = (string)parsedKey["HelpshiftApiKey"];
				_helpshiftDomain = (string)parsedKey["HelpshiftDomain"];
				_helpshiftAppId = (string)parsedKey["HelpshiftAppId"];

				_helpshiftiOSAppId = (string)parsedKey["HelpshiftiOSAppId"];
				_helpshiftAndroidAppId = (string)parsedKey["HelpshiftAndroidAppId"];

				_leanplumAppId = (string)parsedKey["LeanplumAppId"];
				_leanplumDevKey = (string)parsedKey["LeanplumDevKey"];
				_leanplumProdKey = (string)parsedKey["LeanplumProdKey"];
				_leanplumGcmSenderId = (string)parsedKey["LeanplumGcmSenderId"];

				_hockeyAppIdiOS = (string)parsedKey["HockeyAppIdiOS"];
				_hockeyAppIdAndroid = (string)parsedKey["HockeyAppIdAndroid"];
				_hockeyAppIdWindowsPhone = (string)parsedKey["HockeyAppIdWindowsPhone"];
				_hockeyAppIdOther = (string)parsedKey["HockeyAppIdOther"];

				_bugsnagDeviOSApiKey = (string)parsedKey["BugsnagDeviOSApiKey"];
				_bugsnagProdiOSApiKey = (string)parsedKey["BugsnagProdiOSApiKey"];
				_bugsnagDevAndroidApiKey = (string)parsedKey["BugsnagDevAndroidApiKey"];
				_bugsnagProdAndroidApiKey = (string)parsedKey["BugsnagProdAndroidApiKey"];
			
				// Assigned last, so AppKey shows a new key only when all the lookups above
				// succeeded.
				_appKey = appConfigKey;
			}
			catch 
			{
				// The failure is only logged, so a caller can detect it only through IsValid or an
				// unchanged AppKey.
				SPLogger.LogError("Failed to parse the app key - please check that you've entered a valid app key into the Cymetec Configuration Window");
			}
		}

		public bool ProductionMode 
		{
			get 
			{
				return _productionMode;
			}
		}
		
		public string AppKey 
		{
			get 
			{
				return _appKey;
			}
		}

		public string TitanKey 
		{
			get 
			{
				return _titanKey;
			}
		}

		public string NanigansId 
		{
			get 
			{
				return _nanigansId;
			}
		}

		public string FacebookId 
		{
			get 
			{
				return _facebookId;
			}
		}

		public string HelpshiftApiKey 
		{
			get {
				return _helpshiftApiKey;
			}
		}

		public string HelpshiftDomain 
		{
			get {
				return _helpshiftDomain;
			}
		}

		public string HelpshiftAppId 
		{
			get {
				return _helpshiftAppId;
			}
		}

		public string HelpshiftiOSAppId
		{
			get {
				return _helpshiftiOSAppId;
			}
		}

		public string HelpshiftAndroidAppId
		{
			get {
				return _helpshiftAndroidAppId;
			}
		}

		public string LeanplumAppId 
		{
			get {
				return _leanplumAppId;
			}
		}

		public string LeanplumDevKey 
		{
			get {
				return _leanplumDevKey;
			}
		}

		public string LeanplumProdKey 
		{
			get {
				return _leanplumProdKey;
			}
		}

		public string LeanplumGcmSenderId 
		{
			get {
				return _leanplumGcmSenderId;
			}
		}

		public string HockeyAppIdiOS {
			get {
				return _hockeyAppIdiOS;
			}
		}

		public string HockeyAppIdAndroid {
			get {
				return _hockeyAppIdAndroid;
			}
		}

		public string HockeyAppIdWindowsPhone {
			get {
				return _hockeyAppIdWindowsPhone;
			}
		}

		public string HockeyAppIdOther {
			get {
				return _hockeyAppIdOther;
			}
		}

		/// <summary>
		/// Dev and prod Bugsnag keys are exposed separately, and nothing in this class chooses
		/// between them by ProductionMode.
		/// </summary>
		public string BugsnagDeviOSApiKey 
		{
			get 
			{
				return _bugsnagDeviOSApiKey;
			}
		}

		public string BugsnagProdiOSApiKey 
		{
			get 
			{
				return _bugsnagProdiOSApiKey;
			}
		}

		public string BugsnagDevAndroidApiKey 
		{
			get 
			{
				return _bugsnagDevAndroidApiKey;
			}
		}

		public string BugsnagProdAndroidApiKey 
		{
			get 
			{
				return _bugsnagProdAndroidApiKey;
			}
		}

		/// <summary>
		/// Builds a new Config on every read and passes the Adjust tokens of the running platform
		/// (iOS on an iOS player, Android otherwise) plus the MAT pair.
		/// </summary>
		public Config AttributionConfig 
		{
			get 
			{
				// Any platform other than IPhonePlayer takes the Android branch, including the
				// editor and desktop players.
				bool iOS = Application.platform == RuntimePlatform.IPhonePlayer;
				// The arguments are all strings passed by position: six Adjust tokens in the order
				// app, set-props, set-user-id, revenue, login and level-up, then the MAT
				// advertiser id and conversion key. Swapping two of them would still compile.
				return new Config(
					iOS ? _adjustAppTokeniOS : _adjustAppTokenAndroid,
					iOS ? _adjustSetPropsTokeniOS : _adjustSetPropsTokenAndroid,
					iOS ? _adjustSetUserIdTokeniOS : _adjustSetUserIdTokenAndroid,
					iOS ? _adjustGeneralRevenueTokeniOS : _adjustGeneralRevenueTokenAndroid,
					iOS ? _adjustLoginTokeniOS : _adjustLoginTokenAndroid,
					iOS ? _adjustLevelUpTokeniOS : _adjustLevelUpTokenAndroid,
					_matAdvertiserId,
					_matConversionKey);
			}
		}

		public bool IsValid 
		{
			get 
			{
				// Requires TitanKey, the app, set-props and set-user-id Adjust tokens for both
				// platforms, and the MAT pair. The revenue, login and level-up tokens and the
				// Helpshift, Leanplum, Hockey and Bugsnag values are not checked, so IsValid can
				// be true while they are empty.
				if (string.IsNullOrEmpty(_titanKey) ||
					string.IsNullOrEmpty(_adjustAppTokeniOS) ||
					string.IsNullOrEmpty(_adjustSetPropsTokeniOS) ||
					string.IsNullOrEmpty(_adjustSetUserIdTokeniOS) ||
					string.IsNullOrEmpty(_adjustAppTokenAndroid) ||
					string.IsNullOrEmpty(_adjustSetPropsTokenAndroid) ||
					string.IsNullOrEmpty(_adjustSetUserIdTokenAndroid) ||
					string.IsNullOrEmpty(_matAdvertiserId) ||
					string.IsNullOrEmpty(_matConversionKey)) 
				{
					// Every read of an invalid config logs again, and the message includes the
					// full ToString output.
					SPLogger.LogError("CymetecConfig invalid:" + this);
					return false;
				}
				return true;
			}
		}

		public void SetProductionMode(bool prodMode) 
		{
			// Only the in-memory field changes here, and nothing in this method saves the asset.
			this._productionMode = prodMode;
		}

		public override string ToString()
		{
			// The sixteen placeholders {0} to {15} map by position to the arguments below. AppKey
			// and the MAT, Helpshift, Leanplum, Hockey and Bugsnag values are not included.
			return string.Format(
				"CymetecPlatformConfig:\n" +
				"ProductionMode={0}\n" +
				"TitanKey={1}\n" +
				"NanigansId={2}\n" +
				"FacebookId={3}\n" +
				"_adjustAppTokeniOS={4}\n" +
				"_adjustSetPropsTokeniOS={5}\n" +
				"_adjustSetUserIdTokeniOS={6}\n" +
				"_adjustGeneralRevenueTokeniOS={7}\n" +
				"_adjustLoginTokeniOS={8}\n" +
				"_adjustLevelUpTokeniOS={9}\n" +
				"_adjustAppTokenAndroid={10}\n" + 
				"_adjustSetPropsTokenAndroid={11}\n" +
				"_adjustSetUserIdTokenAndroid={12}\n" +
				"_adjustGeneralRevenueTokenAndroid={13}\n" +
				"_adjustLoginTokenAndroid={14}\n" + 
				"_adjustLevelUpTokenAndroid={15}",
				this.ProductionMode,
				this.TitanKey,
				this.NanigansId,
				this.FacebookId,
				this._adjustAppTokeniOS,
				this._adjustSetPropsTokeniOS,
				this._adjustSetUserIdTokeniOS,
				this._adjustGeneralRevenueTokeniOS,
				this._adjustLoginTokeniOS,
				this._adjustLevelUpTokeniOS,
				this._adjustAppTokenAndroid,
				this._adjustSetPropsTokenAndroid,
				this._adjustSetUserIdTokenAndroid,
				this._adjustGeneralRevenueTokenAndroid,
				this._adjustLoginTokenAndroid,
				this._adjustLevelUpTokenAndroid);
		}

		/// <summary>
		/// Returns null when no asset named CymetecPlatformConfig exists under a Resources folder.
		/// </summary>
		public static CymetecPlatformConfig LoadFromResources()
		{
			// The path has no extension and is relative to a Resources folder. The asset comes
			// back with its serialized values, because Init is not called here.
			return Resources.Load<CymetecPlatformConfig>("CymetecPlatformConfig");
		}
	}
}
