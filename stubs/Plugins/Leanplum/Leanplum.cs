// Stand-in for LeanplumSDK (the Leanplum analytics and A/B variables SDK). No Leanplum server is reached:
// events and attributes are logged and dropped, Start reports started on the next frame (as the SDK does once its start
// request is answered, never within Start), and variables keep their defaults.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LeanplumSDK
{
	public static class Leanplum
	{
		public delegate void StartHandler(bool success);

		public delegate void VariablesChangedHandler();

		public static event StartHandler Started;

		public static event VariablesChangedHandler VariablesChanged;

		public static event VariablesChangedHandler VariablesChangedAndNoDownloadsPending;

		public static bool HasStarted { get; private set; }

		public static void SetGcmSenderId(string senderId)
		{
		}

		public static void SetAppVersion(string version)
		{
		}

		public static void SetAppIdForDevelopmentMode(string appId, string accessKey)
		{
		}

		public static void SetAppIdForProductionMode(string appId, string accessKey)
		{
		}

		public static void SetDeviceId(string deviceId)
		{
		}

		public static void SetUserId(string userId)
		{
			Log("user id " + userId);
		}

		/// <summary>Starts: on the next frame, reports success and that the (default) variables are in.</summary>
		public static void Start(string userId, IDictionary<string, object> attributes, StartHandler startResponseAction)
		{
			Log("start for user " + userId);
			UnityEngine.StandIn.Engine.Post(() =>
			{
				HasStarted = true;
				if (startResponseAction != null) startResponseAction(true);
				if (Started != null) Started(true);
				if (VariablesChanged != null) VariablesChanged();
				if (VariablesChangedAndNoDownloadsPending != null) VariablesChangedAndNoDownloadsPending();
			});
		}

		public static void ForceContentUpdate()
		{
		}

		public static void Track(string eventName)
		{
			Log("track " + eventName);
		}

		public static void Track(string eventName, IDictionary<string, object> parameters)
		{
			Log("track " + eventName + Describe(parameters));
		}

		public static void Track(string eventName, double value, string info)
		{
			Log("track " + eventName + " " + value + " " + info);
		}

		public static void SetUserAttributes(IDictionary<string, object> attributes)
		{
			Log("user attributes" + Describe(attributes));
		}

		private static string Describe(IDictionary<string, object> values)
		{
			return values == null ? string.Empty : " {" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value).ToArray()) + "}";
		}

		private static void Log(string message)
		{
			Debug.Log("Leanplum (stand-in, dropped): " + message);
		}
	}

	public delegate void VariableCallback();

	public abstract class Var
	{
		public static Var<U> Define<U>(string name, U defaultValue)
		{
			return new Var<U>(name, defaultValue);
		}
	}

	/// <summary>A variable that keeps its default value: no server ever changes it, so ValueChanged never fires.</summary>
	public class Var<T> : Var
	{
		internal Var(string name, T defaultValue)
		{
			Value = defaultValue;
		}

		public event VariableCallback ValueChanged;

		public T Value { get; private set; }
	}

	/// <summary>The platform SDK object Leanplum calls through.</summary>
	public abstract class LeanplumSDKObject
	{
	}

	public class LeanplumNative : LeanplumSDKObject
	{
	}

	public class LeanplumAndroid : LeanplumSDKObject
	{
	}

	public static class LeanplumFactory
	{
		public static LeanplumSDKObject SDK { get; set; }
	}

	public interface ISocketUtils
	{
	}

	public class SocketUtils : ISocketUtils
	{
	}

	public static class SocketUtilsFactory
	{
		public static ISocketUtils Utils { get; set; }
	}

	/// <summary>The SDK's helper object in the scene, made on first use.</summary>
	public class LeanplumUnityHelper : MonoBehaviour
	{
		private static LeanplumUnityHelper instance;

		public static LeanplumUnityHelper Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("LeanplumUnityHelper").AddComponent<LeanplumUnityHelper>();
				}
				return instance;
			}
		}
	}
}
