/*
 * Two domain events for avatar changes, one carrying the texture and one the raw image bytes.
 * UserService raises both with null when the picture is removed.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Users
{
    using UnityEngine;
    using TorneVik.Common;

    public class UserAvatarChangedEvent : IDomainEvent
    {
        public UserAvatarChangedEvent(Texture2D texture)
        {
            AvatarTexture = texture;
        }

        public Texture2D AvatarTexture { get; private set; }
    }

    public class UserAvatarBinaryChangedEvent : IDomainEvent
    {
        public UserAvatarBinaryChangedEvent(byte[] data)
        {
            AvatarData = data;
        }

        public byte[] AvatarData { get; private set; }
    }
}
