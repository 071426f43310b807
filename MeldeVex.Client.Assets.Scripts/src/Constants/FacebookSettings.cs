/*
 * Holds Facebook constants: the avatar size to request, a key name for the avatar, and the header
 * and body of the friends permission dialog.
 */
namespace MeldeVex.Client.Assets.Scripts.Constants
{
    public static class FacebookSettings
    {
        public const int RequestedAvatarSize = 256;
        public const string FacebookAvatarKey = "FacebookAvatarKey";

        public class DialogueText
        {
            public const string RequestFriendsPermissionHeader = "FACEBOOK PERMISSION NEEDED";
            public const string RequestFriendsPermissionBody = "Tap OK to authorize playing against your Facebook friends!";
        }
    }
}
