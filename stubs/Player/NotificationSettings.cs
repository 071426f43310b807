// Stand-in for the phone's notification settings for the app, as the game's Android activity
// (com.cymetec.WofUnityActivity) reads and opens them, and for the push registration service's token
// (com.cymetec.unity.UnityGcmRegistrationIntentService). The app's notifications are off until switched on; the
// settings screen the game opens switches them over, as the person there would, and on the next frame the game is sent
// to the background and brought back, as leaving that screen does. The setting is the phone's: it is kept in the data
// folder's PlayerPrefs under a key of its own.
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Program
    {
        private const string NotificationsKey = "StandIn.AppNotificationsEnabled";

        /// <summary>The activity's notification calls and the registration service's token, answered through the Java bridge.</summary>
        private static void PresentNotificationSettings()
        {
            const string activity = "com.cymetec.WofUnityActivity.";
            Device.JavaAnswers[activity + "areNotificationsEnabled"] = (System.Func<object[], object>)(args => PlayerPrefs.GetInt(NotificationsKey, 0) == 1);
            Device.JavaAnswers[activity + "canOpenAppNotificationSettings"] = true;
            Device.JavaAnswers[activity + "openAppNotificationSettings"] = (System.Func<object[], object>)(args =>
            {
                PlayerPrefs.SetInt(NotificationsKey, PlayerPrefs.GetInt(NotificationsKey, 0) == 1 ? 0 : 1);
                Engine.Post(() =>
                {
                    Engine.Pause(true);
                    Engine.Pause(false);
                });
                return null;
            });
            Device.JavaAnswers["com.cymetec.unity.UnityGcmRegistrationIntentService.getGcmToken"] = "stand-in-push-token";
        }
    }
}
