using MeldeVex.Common.Models.Tutorial;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    /// <summary>
    /// The stages of the world tour map's first-time flow, each kept as the tutorial prompt that
    /// records it (the map casts a block to TutorialPrompt to read or complete it).
    /// StartFTUE opens the flow with the world tour intro; EndFTUE closes it once the forced
    /// world tour shows are done; LocalPlayer frees the map (input, navigation, buttons) once
    /// open play is allowed, the point at which the tutorial counts as complete; PlayerIdleArrow
    /// is the idle arrow, completed while the map is still in onboarding so it does not show.
    /// </summary>
    public enum TutorialBlocks
    {
        StartFTUE = (int)TutorialPrompt.WorldTourIntro,
        EndFTUE = (int)TutorialPrompt.CompletedForcedWorldTour,
        LocalPlayer = (int)TutorialPrompt.AllowOpenPlay,
        PlayerIdleArrow = (int)TutorialPrompt.PlayerIdle
    }
}
