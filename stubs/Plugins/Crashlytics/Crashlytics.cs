// Stand-in for Crashlytics (the Fabric crash-reporting SDK for Unity). No crash report is sent: the custom log lines,
// keys, user id and handled exceptions the game records are written to the Unity log instead.
using System;
using UnityEngine;

public static class Crashlytics
{
	public static void SetCustomLog(string message)
	{
		Debug.Log("Crashlytics log: " + message);
	}

	public static void SetCustomKey(string key, object value)
	{
		Debug.Log("Crashlytics key: " + key + " = " + value);
	}

	public static void SetCustomUserId(string userId)
	{
		Debug.Log("Crashlytics user id: " + userId);
	}

	public static void RecordHandledException(Exception exception)
	{
		Debug.LogException(exception);
	}
}
