/*
 * Pages a social landing menu can target: profile, friends, chat, puzzle maker.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public enum TargetSocialLandingMenuPage
    {
        Profile,
        Friends,
        Chat,
        PuzzleMaker
    }
}
