/*
 * Checks and requests Android runtime permissions through a Java PermissionManager class, keeping
 * one set of static result callbacks for the latest request. Each of the three On… methods invokes
 * its matching callback, if any, and then clears all three, so each request's callbacks are used
 * for at most one result.
 */
using UnityEngine;


namespace Cymetec{
	public class AndroidManifestPermission:MonoBehaviour{

		static System.Action<string> permittedCallBack;
		static System.Action<string> notPermittedCallBack;
		static System.Action<string> notPermittedShowRationaleCallBack;

		public static bool IsPermitted(DangerousAndroidPermission permission){
			return PermissionManagerJavaClass().CallStatic<bool>("hasPermission",new object[]{GetPermissionsString(permission)});
		}

		public static void RequestPermission(DangerousAndroidPermission permission,
		                                     System.Action<string> onPermitted = null, System.Action<string> notPermittedShowRationale = null,
		                                     System.Action<string> notPermitted = null){
			PermissionManagerJavaClass().CallStatic("requestPermission",new object[]{GetPermissionsString(permission) });

			// Callbacks are static and overwritten here, so a second request made before the first
			// one's result arrives replaces the earlier callbacks.
			permittedCallBack = onPermitted;
			notPermittedShowRationaleCallBack = notPermittedShowRationale;
			notPermittedCallBack = notPermitted;

		}

		public static void ShowAppInfo(){
			PermissionManagerJavaClass().CallStatic("showAppInfo", new object[0]);
		}

		private static AndroidJavaClass PermissionManagerJavaClass(){
			return new AndroidJavaClass("com.cymetec.unity.PermissionManager");
		}

		private static string GetPermissionsString(DangerousAndroidPermission permission){
			// Builds the full permission name from the enum member's name; a member named CAMERA
			// would give "android.permission.CAMERA".
			return "android.permission."+permission.ToString();
		}
		
		
		
		public void OnPermissionGranted(string permission){
			if(permittedCallBack != null){
					permittedCallBack(permission);
			}
			ResetCallBacks();
		}
		
		public void OnPermissionDenied(string permission){
			if(notPermittedCallBack != null){
				notPermittedCallBack(permission);
			}
			ResetCallBacks();
		}
		
		public void OnPermissionDeniedShowRationale(string permission){
			if(notPermittedShowRationaleCallBack != null){
				notPermittedShowRationaleCallBack(permission);
			}
			ResetCallBacks();
		}
		
		/// <summary>
		/// Runs after every result so a later, unrelated result cannot reuse an earlier request's
		/// callbacks.
		/// </summary>
		void ResetCallBacks(){
			permittedCallBack = null;
			notPermittedShowRationaleCallBack = null;
			notPermittedCallBack = null;
		}
	}

}
