/*
 * Top-level app states: login, world tour menu, or show.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums
{
    public enum AppState
    {
        Login,
        WorldTourMenu,
        Show
    }
}
