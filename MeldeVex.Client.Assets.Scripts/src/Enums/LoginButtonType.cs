/*
 * Login button kinds: one per sign-in option, plus guest and decline.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums
{
    public enum LoginButtonType
    {
        Facebook,
        GameCenter,
        GooglePlay,
        GameCircle,
        Guest,
        NoThanks
    }

}
