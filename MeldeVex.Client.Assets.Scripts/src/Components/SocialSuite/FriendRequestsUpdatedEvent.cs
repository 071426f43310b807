/*
 * Domain event carrying a list of friend requests. The list reference is stored as given, so later
 * changes to that list are visible through the event.
 */
using System.Collections.Generic;
using TorneVik.Common;
using MeldeVex.Common.Models.Social;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class FriendRequestsUpdatedEvent : IDomainEvent
    {
        public FriendRequestsUpdatedEvent(List<FriendRequest> friendRequests)
        {
            FriendRequests = friendRequests;
        }


        public List<FriendRequest> FriendRequests { get; private set; } 
    }
}
