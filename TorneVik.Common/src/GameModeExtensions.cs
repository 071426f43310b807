/*
 * Tournament, SitAndGo and TreeClimb count as single-player; every other GameMode does not.
 */
namespace TorneVik.Common
{
    public static class GameModeExtensions
    {
        public static bool IsSinglePlayer(this GameMode value)
        {
            return
                value == GameMode.Tournament ||
                value == GameMode.SitAndGo ||
                value == GameMode.TreeClimb;
        }
    }
}
