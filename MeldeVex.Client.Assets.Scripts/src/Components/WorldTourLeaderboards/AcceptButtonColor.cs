/*
 * Color choices for an accept button: green or blue.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public enum AcceptButtonColor
    {
        Green,
        Blue,
    }
}
