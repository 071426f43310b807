/*
 * Extension methods that map lists of SocialFriend or SuggestedFriend to their BasePlayer values,
 * keeping the input order and presizing the result to the input count.
 */
using System.Collections.Generic;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Social;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite.Extensions
{
    public static class FriendsExtensions
    {
        /// <summary>
        /// The result has one entry per friend; a null list throws when Count is read.
        /// </summary>
        public static List<BasePlayer> ToBasePlayers(this List<SocialFriend> friends)
        {
            List<BasePlayer> basePlayers = new List<BasePlayer>(friends.Count);

            foreach (SocialFriend friend in friends)
            {
                basePlayers.Add(friend.BasePlayer);
            }

            return basePlayers;
        }

        public static List<BasePlayer> ToBasePlayers(this List<SuggestedFriend> friends)
        {
            List<BasePlayer> basePlayers = new List<BasePlayer>(friends.Count);

            foreach (SuggestedFriend friend in friends)
            {
                basePlayers.Add(friend.BasePlayer);
            }

            return basePlayers;
        }
    }
}
