/*
 * Fetches a user's segment JSON from a remote endpoint, at most about once an hour, and caches it
 * in PlayerPrefs. UpdateSegmentJson checks the stored time of the last check and creates a
 * temporary GameObject that hosts SPRemoteJsonLoader. UpdateJson then receives the result, stores
 * the data, records the check time, raises OnSegmentJsonUpdated with the cached value and destroys
 * the loader object.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Cymetec
{
	public class UserSegmentManager
	{
		private static readonly string URL_ROOT = (Environment.GetEnvironmentVariable("CYMETEC_URL") ?? "https://segments.example") + "/segments/user";
		private const string LAST_SEGMENT_CHECK = "SP.Segment.Check";
		private const string LAST_SEGMENT_DATA = "SP.Segment.Data";

		private GameObject remoteJsonLoaderObject;

		public event Action<string> OnSegmentJsonUpdated;

		public UserSegmentManager ()
		{
			
		}

		public string SegmentJson
		{
			get
			{
				return PlayerPrefs.GetString (LAST_SEGMENT_DATA, null);
			}
		}

		public void UpdateSegmentJson (string userId, string apiKey)
		{
			if (string.IsNullOrEmpty(userId))
				return;

			if (ShouldRefresh())
			{
				// For example, userId "u1" and apiKey "k" give URL_ROOT + "/u1/k".
				string remoteJsonUrl = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", URL_ROOT, userId, apiKey);
				
				remoteJsonLoaderObject = new GameObject();
				SPRemoteJsonLoader remoteJsonLoader = remoteJsonLoaderObject.AddComponent<SPRemoteJsonLoader>();
				remoteJsonLoader.LoadRemoteJson(remoteJsonUrl, UpdateJson);
			}
		}

		private bool ShouldRefresh ()
		{
			if (PlayerPrefs.HasKey(LAST_SEGMENT_CHECK))
			{
				try
				{
					DateTime lastCheckDate = DateTime.Parse (PlayerPrefs.GetString (LAST_SEGMENT_CHECK), CultureInfo.InvariantCulture);

					// A refresh is needed only when the last check was more than one hour before
					// the current UTC time. A stored value that cannot be parsed forces a refresh.
					return lastCheckDate < DateTime.UtcNow.AddHours (-1);
				}
				catch
				{
					return true;
				}
			}

			return true;
		}

		private void UpdateJson(bool isValid, string jsonData)
		{
			// An invalid or "[]" result still records the check time but keeps the earlier cached
			// data, so listeners get the older segments.
			if (isValid && string.Compare (jsonData, "[]") != 0)
			{
				PlayerPrefs.SetString (LAST_SEGMENT_DATA, jsonData);
				PlayerPrefs.SetString (LAST_SEGMENT_CHECK, DateTime.UtcNow.ToString (CultureInfo.InvariantCulture));
			}
			else
			{
				PlayerPrefs.SetString (LAST_SEGMENT_CHECK, DateTime.UtcNow.ToString (CultureInfo.InvariantCulture));
			}

			if (OnSegmentJsonUpdated != null)
			{
				OnSegmentJsonUpdated (this.SegmentJson);
			}
			
			UnityEngine.Object.Destroy (remoteJsonLoaderObject);
			remoteJsonLoaderObject = null;
		}
	}
}
