/*
 * Fetches text from a URL in a coroutine and hands it to one stored callback, passing true when
 * the request reported no error, along with the response text.
 */
using System.Collections;
using UnityEngine;

namespace Cymetec
{
	public class SPRemoteJsonLoader : MonoBehaviour
	{	
		public delegate void JsonLoadedCallback(bool isError, string data);
		
		private JsonLoadedCallback jsonLoadedCallback;
		
		public void Awake ()
		{
			// The loader survives scene loads so that a request in flight still calls back.
			DontDestroyOnLoad(gameObject);
		}
		
		public void LoadRemoteJson (string url, JsonLoadedCallback callback)
		{
			// A later call replaces this callback, so any request still pending reports to the
			// newest one.
			jsonLoadedCallback = callback;
			StartCoroutine(LoadJsonFromUrl(url));
		}
		
		protected virtual IEnumerator LoadJsonFromUrl(string url)
		{
			WWW www = new WWW (url);
			yield return www;
			
			bool isValid = string.IsNullOrEmpty (www.error);
			
			string rawJson = www.text;
			
			if (jsonLoadedCallback != null)
			{
				jsonLoadedCallback(isValid, rawJson);
			}
		}
	}
}
