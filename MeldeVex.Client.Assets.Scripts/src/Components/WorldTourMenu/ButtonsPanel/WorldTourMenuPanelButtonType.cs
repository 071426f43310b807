/*
 * Identifies each button in the world tour menu panel, from the store through the special
 * destination button.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel
{
    public enum WorldTourMenuPanelButtonType
    {
        Store,
        PlayerProfile,
        Achievements,
        IncentAds,
        PuzzleMaker,
        HeadToHead,
        EventLobby,
        FastPlay,
        Crafting,
        Settings,
        SpecialDestination
    }
}
