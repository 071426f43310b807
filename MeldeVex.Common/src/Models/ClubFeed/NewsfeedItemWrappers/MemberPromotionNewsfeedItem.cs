/*
 * A typed view of a member-promotion newsfeed item. After the type check it takes over Params,
 * then reads the user id and the membership role from their keys.
 */
using System;
using TorneVik.Common.Enums;

namespace MeldeVex.Common.Models.ClubFeed.NewsfeedItemWrappers
{
    public class MemberPromotionNewsfeedItem : ClubNewsfeedItemDto
    {
        public const string UserIdKey = "userId";
        public const string MembershipRoleKey = "membershipRole";

        public MemberPromotionNewsfeedItem(ClubNewsfeedItemDto newsfeedItem)
        {
            if (newsfeedItem.ItemType != ClubNewsfeedItemType.MemberPromotion)
            {
                throw new ArgumentException(string.Format("Attempted to create a MemberPromotionNewsfeedItem from a {0}", newsfeedItem.ItemType));
            }

            Params = newsfeedItem.Params;
            UserId = TryGetIntParam(UserIdKey) ?? 0;
            // Without a role value the promotion reads as ClubMembershipRoles.Member, and a
            // missing user id gives 0.
            Role = TryGetRoleParam(MembershipRoleKey) ?? ClubMembershipRoles.Member;
        }

        public int UserId { get; }

        public ClubMembershipRoles Role { get; }
    }
}
