/*
 * Shares a message with an optional image by invoking a static SendMMS method on an Android Java
 * class, passing image name, image bytes, subject, text and URI in that order.
 */
using UnityEngine;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.NativeShare
{
	public class NativeShareService : Singleton<NativeShareService>
	{
		private const string AndroidMmsSender = "com.cymetec.MmsSender";

		public void SendMMS(string uri, string msg, string subject, string imageName = "", byte[] pictureForSharing = null, bool usePicker = false)
		{
			using(var mmsSenderClass = new AndroidJavaClass(AndroidMmsSender))
			{
				mmsSenderClass.CallStatic("SendMMS", new object[] { imageName, pictureForSharing, subject, msg, uri });
			}
		}
	}
}
