// Stand-in for the game's native Google sign-in helper (the Java plugin class com.cymetec.googleauth.UnityGoogleAuthHelper)
// and the scene object its messages reach. Its getToken and refreshToken fetch a server auth code for the Play Games
// player signed in and send it to the game's AndroidPluginBridge as "code,,email", on a later frame, as
// UnitySendMessage delivers it. The code names the player (the same on every phone), so the server finds the account
// that player is linked to.
using GooglePlayGames;
using MeldeVex.Client.Assets.Scripts.Components.AndroidBridge;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Program
    {
        /// <summary>The helper's two methods, answered through the Java bridge, and the bridge object they message.</summary>
        private static void PresentGoogleAuthHelper()
        {
            Object.DontDestroyOnLoad(new GameObject("AndroidPluginBridge").AddComponent<AndroidPluginBridge>());
            const string helper = "com.cymetec.googleauth.UnityGoogleAuthHelper.";
            Device.JavaAnswers[helper + "getToken"] = SendAuthCode("GooglePlayAuthTokenReceived");
            Device.JavaAnswers[helper + "refreshToken"] = SendAuthCode("GooglePlayAuthTokenRefreshed");
        }

        private static System.Func<object[], object> SendAuthCode(string message) => args =>
        {
            var player = PlayGamesPlatform.Instance.localUser.id;
            var code = player == null ? "" : "stand-in-auth-code-" + player + ",," + player + "@example.com";
            Engine.Post(() => GameObject.Find("AndroidPluginBridge").SendMessage(message, code, SendMessageOptions.RequireReceiver));
            return null;
        };
    }
}
