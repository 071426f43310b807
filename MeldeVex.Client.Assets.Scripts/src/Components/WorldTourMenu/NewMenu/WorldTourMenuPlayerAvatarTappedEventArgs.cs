/*
 * Event arguments for a tap on a player avatar on the world tour map, carrying the player's id and
 * avatar mode, both set only by the constructor.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.PlayerPin;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    public class WorldTourMenuPlayerAvatarTappedEventArgs : EventArgs
    {
        public WorldTourMenuPlayerAvatarTappedEventArgs(int playerId, AvatarMode avatarMode) : base()
        {
            PlayerId = playerId;
            AvatarMode = avatarMode;
        }

        public int PlayerId { get; private set; }
        public AvatarMode AvatarMode { get; private set; }
    }
}
