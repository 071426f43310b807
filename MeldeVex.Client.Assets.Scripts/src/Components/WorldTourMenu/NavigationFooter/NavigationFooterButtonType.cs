/*
 * Buttons shown in the world tour navigation footer.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NavigationFooter
{
    public enum NavigationFooterButtonType
    {
        Social,
        EventLobby,
        PuzzleShare
    }
}
