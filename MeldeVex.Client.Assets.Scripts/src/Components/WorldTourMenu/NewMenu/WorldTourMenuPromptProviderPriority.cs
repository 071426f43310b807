/*
 * Prompt provider priority levels, from Blocking (0) through Low (3).
 */
namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    public enum WorldTourMenuPromptProviderPriority
    {
        Blocking,
        Critical,
        Major,
        Low
    }
}
