/*
 * Adds an IsLocalPlayer test to AvatarMode that is true only for the LocalPlayer value.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.PlayerPin
{
    public static class AvatarModeExtensions
    {
        public static bool IsLocalPlayer(this AvatarMode mode)
        {
            return mode == AvatarMode.LocalPlayer;
        }
    }
}
