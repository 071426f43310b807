/*
 * Matchmaking labels; LevelPrefix ends in a space so a number can follow directly, as in "Level
 * 12".
 */
namespace MeldeVex.Client.Assets.Scripts.Components.MatchMaking
{
    public static class MatchMakingSettings
    {
        public const string LevelPrefix = "Level ";
        public const string MatchMakingReady = "Ready to Play!";
    }
}
