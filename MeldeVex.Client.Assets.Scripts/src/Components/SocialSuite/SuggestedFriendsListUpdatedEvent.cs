/*
 * Domain event carrying a list of suggested friends. The list reference is stored as given, so
 * later changes to it are visible through the event.
 */
using System.Collections.Generic;
using TorneVik.Common;
using MeldeVex.Common.Models.Social;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class SuggestedFriendsListUpdatedEvent : IDomainEvent
    {
        public SuggestedFriendsListUpdatedEvent(List<SuggestedFriend> suggestedFriends)
        {
            SuggestedFriends = suggestedFriends;
        }


        public List<SuggestedFriend> SuggestedFriends { get; private set; } 
    }
}
