namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.PlayerPin
{
    /// <summary>
    /// Displays type
    /// </summary>
    public enum AvatarMode
    {
        /// <summary>
        /// Player is friend
        /// </summary>
        Friend,

        /// <summary>
        /// Player is suggested friend
        /// </summary>
        SuggestedFriend,

        /// <summary>
        /// The device's own player.
        /// </summary>
        LocalPlayer
    }
}
