using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Globalization;
using System.Text;

using UnityEngine;
using Cymetec;
using UnityEngine.UI;


public static class NativeInfo
{
	// Android Fields
	#region Android Fields
	
	// Lengths
	private const int APP_VERSION_MAX_LENGTH = 32;
	private const int APP_BUILD_NUMBER_MAX_LENGTH = 32;
	private const int DEVICE_BRAND_MAX_LENGTH = 32;
	private const int PACKAGE_NAME_MAX_LENGTH = 64;
	private const int LOCALE_MAX_LENGTH = 32;
	private const int DEVICE_CARRIER_MAX_LENGTH = 32;
	private const int DEVICE_MODEL_MAX_LENGTH = 32;
	private const int ANDROID_ID_MAX_LENGTH = 64;
	private const int DEVICE_ID_MAX_LENGTH = 64;
	private const int SERIAL_NUMBER_MAX_LENGTH = 64;
	private const int OPEN_GL_ES_VERSION_MAX_LENGTH = 64;
	
	// Class and Method Calls
	private const string ANI_UNIT_PLAYER_JAVA_CLASS = "com.unity3d.player.UnityPlayer";
	private const string ANI_JAVA_CLASS = "com.cymetec.unity.AndroidNativeInfo";
	private const string ANI_CURRENT_ACTIVITY = "currentActivity";

	private const string ANI_GET_APP_VERSION = "getAppVersionName";
	private const string ANI_GET_APP_BUILD_NUMBER = "getAppVersionCode";
	private const string ANI_GET_DEVICE_BRAND = "getDeviceBrand";
	private const string ANI_GET_DEVICE_MODEL = "getDeviceModel";
	private const string ANI_GET_LOCALE = "getLocale";
	private const string ANI_GET_ANDROID_ID = "getAndroidId";
	private const string ANI_GET_DEVICE_CARRIER = "getDeviceCarrier";
	private const string ANI_GET_PACKAGE_NAME = "getPackageName";
	private const string ANI_GET_MAC_ADDRESS = "getMacAddress";
	private const string ANI_GET_DEVICE_ID = "getDeviceId";
	private const string ANI_GET_SERIAL_NUMBER = "getSerialNumber";
	private const string ANI_GET_OPEN_GL_ES_VERSION = "getOpenGLESVersion";
	private const string ANI_GET_BATTERY_LEVEL = "getBatteryLevel";
	
	#endregion
	
	#region Android Calls
	
	/// <summary>
	/// Calls a static method on a Java plugin class and returns its string result. A failure never
	/// throws to the caller: the exception message is returned instead, so callers can't tell a
	/// real value from an error text except by inspecting it.
	/// </summary>
	private static string GetStringFromAndroid(string javaClassName, string methodName, bool passCurrentActivity = false)
	{
		string value = string.Empty;
		
		try
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass(javaClassName))
			{
				if (passCurrentActivity)
				{
					using (AndroidJavaClass unityClass = new AndroidJavaClass(ANI_UNIT_PLAYER_JAVA_CLASS))
					{
						// Unity exposes the running Android activity as a static field on
						// UnityPlayer; methods flagged with passCurrentActivity take it as their
						// only argument.
						AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>(ANI_CURRENT_ACTIVITY);
						value = pluginClass.CallStatic<string>(methodName, new object[] { currentActivity });
					}
				}
				else
				{
					value = pluginClass.CallStatic<string>(methodName);
				}
			}
		}
		catch (Exception e)
		{
			// Returning the message keeps every getter usable without try/catch, but the error
			// text then flows on as if it were the value.
			value = e.Message;
		}
		
		return value;
	}

	/// <summary>
	/// Gets the app version.
	/// </summary>
	/// <returns>The app version.</returns>
	public static string GetAppVersion(bool escapeUrl = true)
	{
		// The capacity is only an initial buffer size; longer values are appended in full and
		// never truncated.
		StringBuilder value = new StringBuilder(APP_VERSION_MAX_LENGTH);
		
		value.Append(GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_APP_VERSION, true));
		
		string str = value.ToString();
		return escapeUrl ? WWW.EscapeURL(str) : str;
	}
	
	/// <summary>
	/// Gets the app build number.
	/// </summary>
	/// <returns>The app build number.</returns>
	public static string GetAppBuildNumber(bool escapeUrl = true)
	{
		StringBuilder value = new StringBuilder(APP_BUILD_NUMBER_MAX_LENGTH);
		
		value.Append(GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_APP_BUILD_NUMBER, true));
		
		string str = value.ToString();
		return escapeUrl ? WWW.EscapeURL(str) : str;
	}
	
	/// <summary>
	/// Gets the device brand.
	/// </summary>
	/// <returns>The device brand.</returns>
	public static string GetDeviceBrand(bool escapeUrl = true)
	{
		StringBuilder value = new StringBuilder(DEVICE_BRAND_MAX_LENGTH);
		
		value.Append(GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_DEVICE_BRAND));
		
		// Brand is lowercased so analytics keys don't vary with how the device reports its casing.
		string str = value.ToString().ToLowerInvariant();
		return escapeUrl ? WWW.EscapeURL(str) : str;
	}

	/// <summary>
	/// Gets the package name.
	/// </summary>
	/// <returns>The package name.</returns>
	public static string GetPackageName(bool escapeUrl = true)
	{
		StringBuilder value = new StringBuilder(PACKAGE_NAME_MAX_LENGTH);
		
		value.Append(GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_PACKAGE_NAME, true));
		
		string str = value.ToString();
		return escapeUrl ? WWW.EscapeURL(str) : str;
	}
	
	/// <summary>
	/// Gets the locale.
	/// </summary>
	/// <returns>The locale.</returns>
	public static string GetLocale(bool escapeUrl = true)
	{
		StringBuilder value = new StringBuilder(LOCALE_MAX_LENGTH);
		
		value.Append(GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_LOCALE));
		
		string str = value.ToString();
		return escapeUrl ? WWW.EscapeURL(str) : str;
	}
	
	/// <summary>
	/// Gets the device carrier.
	/// </summary>
	/// <returns>The device carrier.</returns>
	public static string GetDeviceCarrier(bool escapeUrl = true)
	{
		StringBuilder value = new StringBuilder(DEVICE_CARRIER_MAX_LENGTH);
		
		value.Append(GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_DEVICE_CARRIER, true));
		
		string str = value.ToString().ToLowerInvariant();
		return escapeUrl ? WWW.EscapeURL(str) : str;
	}
	
	/// <summary>
	/// Whether push notifications are enabled
	/// </summary>
	/// <returns><c>true</c> if get push notifications; otherwise, <c>false</c>.</returns>
	public static bool GetPushNotificationsEnabled()
	{
		// Always reports enabled on this platform; no native query is made.
		return true;
	}
	
	public static string GetOpenGLESVersion(bool escapeUrl = true)
	{
		StringBuilder value = new StringBuilder(OPEN_GL_ES_VERSION_MAX_LENGTH);
		
		value.Append(GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_OPEN_GL_ES_VERSION, true));
		
		string str = value.ToString().ToLowerInvariant();
		return escapeUrl ? WWW.EscapeURL(str) : str;
	}

	public static string GetIdForVendor(bool escapeUrl = true){
		string value = GetEditorValue("VendorId");

		return escapeUrl ? WWW.EscapeURL(value) : value;
	}

	public static string GetAdId(bool escapeUrl = true){
		string value = GetEditorValue("AdId");
		
		return escapeUrl ? WWW.EscapeURL(value) : value;
	}

	/// <summary>
	/// Returns a GUID persisted in PlayerPrefs under "Cymetec.Editor." plus the name. The first
	/// call creates and stores it, and later calls return the same value until PlayerPrefs is
	/// cleared.
	/// </summary>
	private static string GetEditorValue(string name){
		string id = null;
		string playerPrefKey = "Cymetec.Editor."+name;
		if (PlayerPrefs.HasKey(playerPrefKey))
		{
			id = PlayerPrefs.GetString(playerPrefKey);
		}
		else
		{
			id = Guid.NewGuid().ToString();
			PlayerPrefs.SetString(playerPrefKey, id);
		}
		
		return id;
	}

	#endregion
	
	#region Device Identifiers

	/// <summary>
	/// Gets the IMEI.
	/// </summary>
	/// <returns>The IMEI.</returns>
	public static string GetIMEI(bool escapeUrl = true)
	{
		{
			StringBuilder value = new StringBuilder(DEVICE_ID_MAX_LENGTH);
			
			value.Append(GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_DEVICE_ID, true));
			
			string val = value.ToString();
			
			// A failed native call returns the exception message in place of the ID, so a message
			// containing "exception" is taken as a missing permission and mapped to null.
			if (val.ToLowerInvariant().Contains("exception"))
			{
				Debug.Log("IMEI requires the READ_PHONE_STATE permission");
				return null;
			}
			
			return escapeUrl ? WWW.EscapeURL(val) : val;
		}
	}

	/// <summary>
	/// Gets the serial number.
	/// </summary>
	/// <returns>The serial number.</returns>
	public static string GetSerialNumber(bool escapeUrl = true)
	{
		{
			StringBuilder value = new StringBuilder(SERIAL_NUMBER_MAX_LENGTH);	
			
			value.Append(GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_SERIAL_NUMBER));
			
			string str = value.ToString();
			return escapeUrl ? WWW.EscapeURL(str) : str;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Gets the device model.
	/// </summary>
	/// <returns>The device model.</returns>
	public static string GetAndroidDeviceModel(bool escapeUrl = true)
	{
		StringBuilder value = new StringBuilder(DEVICE_MODEL_MAX_LENGTH);
		value.Append(GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_DEVICE_MODEL));
		
		string str = value.ToString();
		return escapeUrl ? WWW.EscapeURL(str) : str;
	}
	
	/// <summary>
	/// Gets the android Id.
	/// </summary>
	/// <returns>The android Id.</returns>
	public static string GetAndroidID(bool escapeUrl = true)
	{
		StringBuilder value = new StringBuilder(ANDROID_ID_MAX_LENGTH);
		
		value.Append(GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_ANDROID_ID, true));
		
		string str = value.ToString();
		return escapeUrl ? WWW.EscapeURL(str) : str;
	}
	
	/// <summary>
	/// Gets the device model.
	/// </summary>
	/// <returns>The device model.</returns>
	public static string GetDeviceModel(bool escapeUrl = true)
	{
		// Spaces and commas become underscores so the model is safe in comma-separated or
		// space-split fields, e.g. "Nexus 5, X" -> "nexus_5__x".
		string value = SystemInfo.deviceModel.ToLowerInvariant().Replace(' ', '_');
		value = value.Replace(',', '_');
		
		return escapeUrl ? WWW.EscapeURL(value) : value;
	}

	/// <summary>
	/// Gets the system language.
	/// </summary>
	/// <returns>The system language.</returns>
	public static string GetSystemLanguage(bool escapeUrl = true)
	{
		string value = Application.systemLanguage.ToString().ToLowerInvariant();
		return escapeUrl ? WWW.EscapeURL(value) : value;
	}
	
	/// <summary>
	/// Gets the MAC address.
	/// </summary>
	/// <returns>The MAC address.</returns>
	public static string GetMacAddress(bool colonDelimited = true)
	{
		string mac = string.Empty;

		mac = GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_MAC_ADDRESS, true);

		return mac;
	}
	
	/// <summary>
	/// Gets the name of the current OS.
	/// </summary>
	/// <returns>The OS name.</returns>
	public static string GetOSName(bool escapeUrl = true)
	{
		string value = string.Empty;

		value = "android";
		
		return escapeUrl ? WWW.EscapeURL(value) : value;
	}
	
	/// <summary>
	/// Gets the version of current OS.
	/// </summary>
	/// <returns>The OS version.</returns>
	public static string GetOSVersion(bool escapeUrl = true)
	{
		string value = SystemInfo.operatingSystem;
		// Splitting on "OS" gives ["Android ", " 2.3.4 / API-10 (...)"] for the Android format
		// shown below.
		string[] values = value.Split(new string[]{"OS"}, StringSplitOptions.RemoveEmptyEntries);
		
		// On Android ?.?.?,		SystemInfo.operatingSystem = "Android OS 2.3.4 / API-10 (GRJ22/89358.387.61102)"
		// On iOS 5.1,				SystemInfo.operatingSystem = "iPhone OS 5.1"
		//
		// The part after the last "OS" is lowercased with spaces removed.
		
		value = values[values.Length - 1].ToLowerInvariant().Replace(" ", string.Empty);
		return escapeUrl ? WWW.EscapeURL(value) : value;
	}
	
	/// <summary>
	/// Gets the shortened version of current OS (up to the first space).
	/// </summary>
	/// <returns>The OS version shortened.</returns>
	public static string GetOSVersionShort(bool escapeUrl = true)
	{
		string str = SystemInfo.operatingSystem;
		string[] values = str.Split(new string[]{"OS"}, StringSplitOptions.RemoveEmptyEntries);
		// Takes the second chunk after "OS" and keeps its first space-separated token, e.g.
		// "Android OS 2.3.4 / API-10" -> "2.3.4". Throws if the string has no "OS" part after the
		// first.
		values = values[1].Split(new string[]{" "}, StringSplitOptions.RemoveEmptyEntries);
		
		return escapeUrl ? WWW.EscapeURL(values[0]) : values[0];
	}

	/// <summary>
	/// Gets the platform.
	/// </summary>
	/// <returns>The platform.</returns>
	public static string GetPlatform()
	{
		return "android";
	}

	/// <summary>
	/// Gets the store.
	/// </summary>
	/// <returns>The store.</returns>
	public static string GetStore()
	{
		return "google";
	}

	/// <summary>
	/// Maps the store string onto the Store enum; any unrecognised value falls back to Google.
	/// </summary>
	public static Cymetec.Store GetTitanStore()
	{
		string store = NativeInfo.GetStore();

		if (store == "itunes")
		{
			return Store.Apple;
		}
		else if (store == "amazon")
		{
			return Store.Amazon;
		}
		else
		{
			return Store.Google;
		}
	}
	
	/// <summary>
	/// Gets the battery level.
	/// </summary>
	/// <returns>The battery level.</returns>
	public static float GetBatteryLevel()
	{
		string value = GetStringFromAndroid(ANI_JAVA_CLASS, ANI_GET_BATTERY_LEVEL, true);
		// The value is parsed with the invariant culture; if the native call returned an error
		// message instead of a number, -1 (unknown) is returned.
		float level;
		if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out level))
		{
			return level;
		}
		return -1f;
	}
	
	#region utility methods
	
	/// <summary>
	/// Builds the device key/value set. "imei" is added only when it could be read, so consumers
	/// must treat that key as optional.
	/// </summary>
	public static Dictionary<string, string> GetInfoDictionary(bool escapeUrl = true, bool macAddressWithColons = true)
	{
		Dictionary<string, string> deviceInfo = new Dictionary<string, string>();

		deviceInfo["app_version"] = NativeInfo.GetAppVersion(escapeUrl);
		deviceInfo["device_brand"] = NativeInfo.GetDeviceBrand(escapeUrl);
		deviceInfo["device_model"] = NativeInfo.GetDeviceModel(escapeUrl);
		deviceInfo["language"] = NativeInfo.GetSystemLanguage(escapeUrl);
		// This flag reaches GetMacAddress, not escapeUrl, so the MAC value is never URL-escaped.
		deviceInfo["mac_address"] = NativeInfo.GetMacAddress(macAddressWithColons);
		deviceInfo["os"] = NativeInfo.GetOSName(escapeUrl);
		deviceInfo["os_version"] = NativeInfo.GetOSVersion(escapeUrl);
		deviceInfo["package_name"] = NativeInfo.GetPackageName(escapeUrl);
		deviceInfo["platform"] = NativeInfo.GetPlatform();
		string imei = NativeInfo.GetIMEI(escapeUrl);
		if(!string.IsNullOrEmpty(imei))
		{
			deviceInfo["imei"] = imei;
		}
		deviceInfo["serial"] = NativeInfo.GetSerialNumber(escapeUrl);
		deviceInfo["device_id"] = NativeInfo.GetAndroidID(escapeUrl);
		deviceInfo["device_carrier"] = NativeInfo.GetDeviceCarrier(escapeUrl);

		deviceInfo["store"] = NativeInfo.GetStore();
		
		return deviceInfo;
	}

	/// <summary>
	/// Logs all native Info as a debug print to the console.
	/// </summary>
	public static void LogNativeInfo(bool escapeUrl = true, bool macAddressWithColons = true)
	{
		StringBuilder debug = new StringBuilder("\n");
		
		debug.Append("NativeInfo: App Version = " + NativeInfo.GetAppVersion(escapeUrl) + "\n");
		debug.Append("NativeInfo: App Build Number = " + NativeInfo.GetAppBuildNumber(escapeUrl) + "\n");
		debug.Append("NativeInfo: Device Brand = " + NativeInfo.GetDeviceBrand(escapeUrl) + "\n");
		debug.Append("NativeInfo: Device Model = " + NativeInfo.GetDeviceModel(escapeUrl) + "\n");
		debug.Append("NativeInfo: System Language = " + NativeInfo.GetSystemLanguage(escapeUrl) + "\n");
		debug.Append("NativeInfo: MAC Address = " + NativeInfo.GetMacAddress(macAddressWithColons) + "\n");
		debug.Append("NativeInfo: OS Name = " + NativeInfo.GetOSName(escapeUrl) + "\n");
		debug.Append("NativeInfo: OS Version = " + NativeInfo.GetOSVersion(escapeUrl) + "\n");
		debug.Append("NativeInfo: OS Version Shortened = " + NativeInfo.GetOSVersionShort(escapeUrl) + "\n");
		debug.Append("NativeInfo: Package Name = " + NativeInfo.GetPackageName(escapeUrl) + "\n");
		debug.Append("NativeInfo: Platform = " + NativeInfo.GetPlatform() + "\n");
		debug.Append("NativeInfo: Store = " + NativeInfo.GetStore() + "\n");
		debug.Append("NativeInfo: Device UID = " + NativeInfo.GetAndroidID(escapeUrl) + "\n");
		debug.Append("NativeInfo: Device Carrier = " + NativeInfo.GetDeviceCarrier(escapeUrl) + "\n");

		string imei = NativeInfo.GetIMEI(escapeUrl);
		if(!string.IsNullOrEmpty(imei))
		{
			debug.Append("NativeInfo: IMEI = " + imei + "\n");
		}

		debug.Append("NativeInfo: Serial Number = " + NativeInfo.GetSerialNumber(escapeUrl) + "\n");
		debug.Append("NativeInfo: Locale = " + NativeInfo.GetLocale(escapeUrl) + "\n");
		debug.Append("NativeInfo: Android Device Model = " + NativeInfo.GetAndroidDeviceModel(escapeUrl) + "\n");
		debug.Append("NativeInfo: Android ID = " + NativeInfo.GetAndroidID(escapeUrl) + "\n");
		debug.Append("NativeInfo: PushNotifications = " + NativeInfo.GetPushNotificationsEnabled() + "\n");
		// OpenGL ES version is always logged unescaped, whatever escapeUrl says.
		debug.Append("NativeInfo: OpenGLES Version = " + NativeInfo.GetOpenGLESVersion(false) + "\n");
		
		Debug.Log (debug.ToString());
	}
	
	#endregion
}
