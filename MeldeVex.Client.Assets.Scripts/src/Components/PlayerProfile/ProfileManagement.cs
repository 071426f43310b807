/*
 * Declares profile section kinds, other-player button kinds and IAdjustableProfileButton, a button
 * that fits itself to a UIWidget container and takes a ButtonState from the player header enums.
 */
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using Cymetec;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public enum ProfileSectionType { Stats, RecentFrames, UnlockedFrames, LockedFrames, Friends }
    public enum OtherPlayerProfileButtonType { Challenge, Chat, AddFriend }

    public interface IAdjustableProfileButton
    {
        void AdjustToContainer(UIWidget container);
        void SetButtonState(ButtonState state);
    }
}
