/*
 * A typed view of a member-leave newsfeed item. The type check runs first, so a mismatched item
 * throws ArgumentException before Params is touched.
 */
using System;
namespace MeldeVex.Common.Models.ClubFeed.NewsfeedItemWrappers
{
    public class MemberLeaveNewsfeedItem : ClubNewsfeedItemDto
    {
        public const string UserIdKey = "userId";

        public MemberLeaveNewsfeedItem(ClubNewsfeedItemDto newsfeedItem)
        {
            if (newsfeedItem.ItemType != ClubNewsfeedItemType.MemberLeave)
            {
                throw new ArgumentException(string.Format("Attempted to create a MemberLeaveNewsfeedItem from a {0}", newsfeedItem.ItemType));
            }

            Params = newsfeedItem.Params;
            // A null lookup gives UserId 0, matching the member-join wrapper.
            UserId = TryGetIntParam(UserIdKey) ?? 0;
        }

        public int UserId { get; }
    }
}
