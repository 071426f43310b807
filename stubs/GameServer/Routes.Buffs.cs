// Stand-in for the game's server: the buffs routes, from BuffContent: the buffs manifest and the player's buffs in
// effect (those credited to the account within their duration, as any commodity is: by a prize plan crafted).
namespace GameServer
{
    internal sealed partial class Routes
    {
        private void BuffRoutes()
        {
            // The game reads the buffs' category from the commodities manifest.
            foreach (var commodity in BuffContent.Commodities) Content.Commodities[commodity.Key] = commodity;

            On("GET", "buffs/manifest", c => new TorneVik.Common.Modules.Buffs.BuffsManifest { Buffs = BuffContent.Buffs, Version = Content.Version });
            On("GET", "buffs/me/active", c => BuffContent.Active(c.User));
        }
    }
}
