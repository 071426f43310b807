// Stand-in for LeanplumSDK (the Leanplum analytics and A/B variables SDK). No Leanplum server is reached:
// events and attributes are logged and dropped, and Start reports started on the next frame (as the SDK does once its
// start request is answered, never within Start). The experiments' variables come from the server stand-in's list at
// LEANPLUM_URL (GET vars, JSON: each variable's value by its name), fetched as the start is answered: a dictionary
// variable's values go into its default dictionary, as its callers read them; with no LEANPLUM_URL, or a variable
// the list lacks, variables keep their defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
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

		/// <summary>The variables' values fetched at Start, by name (none before it).</summary>
		internal static Dictionary<string, object> Values = new Dictionary<string, object>();

		internal static readonly List<Var> Defined = new List<Var>();

		/// <summary>Starts: on the next frame, fetches the variables, then reports success and that the variables are in.</summary>
		public static void Start(string userId, IDictionary<string, object> attributes, StartHandler startResponseAction)
		{
			Log("start for user " + userId);
			UnityEngine.StandIn.Engine.Post(() =>
			{
				var url = Environment.GetEnvironmentVariable("LEANPLUM_URL");
				if (!string.IsNullOrEmpty(url))
				{
					using (var client = new WebClient())
					{
						Values = (Dictionary<string, object>)MiniJSON.Json.Deserialize(client.DownloadString(url.TrimEnd('/') + "/vars?userId=" + Uri.EscapeDataString(userId ?? string.Empty)));
					}
					foreach (var variable in Defined) variable.Update();
				}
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
			var variable = new Var<U>(name, defaultValue);
			Leanplum.Defined.Add(variable);
			variable.Update();
			return variable;
		}

		/// <summary>Takes the variable's fetched value, if the list holds one.</summary>
		internal abstract void Update();
	}

	/// <summary>A variable: its default until Start fetches a value for its name.</summary>
	public class Var<T> : Var
	{
		private readonly string name;

		internal Var(string name, T defaultValue)
		{
			this.name = name;
			Value = defaultValue;
		}

		public event VariableCallback ValueChanged;

		public T Value { get; private set; }

		internal override void Update()
		{
			object value;
			if (!Leanplum.Values.TryGetValue(name, out value)) return;
			var dictionary = Value as IDictionary;
			var values = value as IDictionary;
			if (dictionary != null && values != null)
			{
				foreach (DictionaryEntry entry in values) dictionary[entry.Key] = entry.Value;
			}
			else
			{
				Value = (T)Convert.ChangeType(value, typeof(T));
			}
			if (ValueChanged != null) ValueChanged();
		}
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
