/*
 * Event data that carries a tier id for fast tournament leaderboard events.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
    public class FastTournamentInfoEventArgs : System.EventArgs
    {
        public FastTournamentInfoEventArgs(int tierId)
        {
            TierId = tierId;
        }

        public int TierId { get; private set; }
    }
}
