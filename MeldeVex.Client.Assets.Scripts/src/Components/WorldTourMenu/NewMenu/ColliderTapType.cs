/*
 * Tap phases a collider reports: none, tap down, tap up.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    public enum ColliderTapType
    {
        None,
        TapDown,
        TapUp,
    }
}
