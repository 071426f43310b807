/*
 * Carries a player's league and promotion type as event data; both are set once in the constructor
 * and cannot be changed afterwards through the public properties.
 */
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Common.Models.WorldTourLeague;
using EventArgs = System.EventArgs;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards.PlayerHeader
{
    public class WorldTourLeaderboardsHeaderEventArgs : EventArgs
    {
        public WorldTourLeaderboardsHeaderEventArgs(WorldTourLeague playerLeague, WorldTourLeaderboardsPromotionType promotionType)
        {
            PlayerLeague = playerLeague;
            PromotionType = promotionType;
        }

        public WorldTourLeague PlayerLeague { get; private set; }
        public WorldTourLeaderboardsPromotionType PromotionType { get; private set; } 
    }
}
