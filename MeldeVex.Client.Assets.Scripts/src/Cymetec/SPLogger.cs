/*
 * Log and LogWarning write to the Unity log only when the SDK config is not in production mode,
 * while LogError writes in any mode. Null or empty messages are always dropped.
 */
using System;
using UnityEngine;

namespace Cymetec
{
	public static class SPLogger
	{
		public static void Log(string msg)
		{
			if (!CymetecPlatform.Instance.SDKConfig.ProductionMode && !String.IsNullOrEmpty(msg))
			{
				Debug.Log(msg);
			}
		}
		
		public static void LogWarning(string msg)
		{
			if (!CymetecPlatform.Instance.SDKConfig.ProductionMode && !String.IsNullOrEmpty(msg))
			{
				Debug.Log(msg);
			}
		}
		
		public static void LogError(string msg)
		{
			if (!String.IsNullOrEmpty(msg))
			{
				Debug.Log(msg);
			}
		}
	}
}
