using MeldeVex.Common.Models.Tutorial;

namespace MeldeVex.Client.Assets.Scripts.Services.Tutorial
{
    /// <summary>
    /// Milestones of the world tour map's first-time flow, each the tutorial prompt that records
    /// it (the map casts them to TutorialPrompt). The flow starts with the world tour intro and
    /// ends when open play is allowed; until then the local player's map is locked to the forced
    /// steps.
    /// </summary>
    public enum TutorialBlocks
    {
        StartFTUE = (int)TutorialPrompt.WorldTourIntro,
        LocalPlayer = (int)TutorialPrompt.AllowOpenPlay,
        EndFTUE = (int)TutorialPrompt.AllowOpenPlay,
        PlayerIdleArrow = (int)TutorialPrompt.PlayerIdle
    }
}
