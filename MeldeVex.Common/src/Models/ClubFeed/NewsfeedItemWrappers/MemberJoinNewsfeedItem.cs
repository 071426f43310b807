/*
 * A typed view of a member-join newsfeed item. Only Params is carried over from the source, not
 * its other members, before the user id is read.
 */
using System;
namespace MeldeVex.Common.Models.ClubFeed.NewsfeedItemWrappers
{
    public class MemberJoinNewsfeedItem : ClubNewsfeedItemDto
    {
        public const string UserIdKey = "userId";

        public MemberJoinNewsfeedItem(ClubNewsfeedItemDto newsfeedItem)
        {
            if (newsfeedItem.ItemType != ClubNewsfeedItemType.MemberJoin)
            {
                throw new ArgumentException(string.Format("Attempted to create a MemberJoinNewsfeedItem from a {0}", newsfeedItem.ItemType));
            }

            Params = newsfeedItem.Params;
            // A null lookup gives UserId 0.
            UserId = TryGetIntParam(UserIdKey) ?? 0;
        }

        public int UserId { get; }
    }
}
