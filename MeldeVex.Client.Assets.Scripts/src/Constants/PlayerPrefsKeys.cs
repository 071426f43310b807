/*
 * Keys under which settings flags are saved in Unity PlayerPrefs. Changing a key string leaves any
 * value already saved under the old key unread.
 */
namespace MeldeVex.Client.Assets.Scripts.Constants
{
    public static class PlayerPrefsKeys
    {
        public const string EnableSoundPlayerPrefsKey = "ENABLE_SOUND";
        public const string EnableMusicPlayerPrefsKey = "ENABLE_MUSIC";
        public const string PreShowTutorialClearedPrefsKey = "PRE_SHOW_TUTORIAL_CLEARED";
        public const string EnableAutoAuthenticatePrefsKey = "ENABLE_AUTO_AUTHENTICATE";
        public const string IntroducedSeasonIdPrefsKey = "INTRODUCED_SEASON_ID";
        public const string SuggestedMatchesEnabledPrefsKey = "ENABLE_SUGGESTED_MATCHES";
    }
}
