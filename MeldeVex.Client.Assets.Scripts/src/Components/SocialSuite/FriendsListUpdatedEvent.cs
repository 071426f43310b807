/*
 * Two domain events carrying a friends list: one with only the list, and one that also names the
 * user the list belongs to by UserId. Both store the list reference as given.
 */
using System.Collections.Generic;
using TorneVik.Common;
using MeldeVex.Common.Models.Social;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class FriendsListUpdatedEvent : IDomainEvent
    {
        public FriendsListUpdatedEvent(List<SocialFriend> friends)
        {
            Friends = friends;
        }


        public List<SocialFriend> Friends { get; private set; } 
    }

    public class PlayerFriendsListUpdatedEvent : IDomainEvent
    {
        public PlayerFriendsListUpdatedEvent(int userId, List<SocialFriend> friends)
        {
            UserId = userId;
            Friends = friends;
        }

        public int UserId { get; private set; }
        public List<SocialFriend> Friends { get; private set; }
    }
}
