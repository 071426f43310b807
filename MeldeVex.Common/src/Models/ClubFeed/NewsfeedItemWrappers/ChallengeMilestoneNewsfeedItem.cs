/*
 * A typed view of a challenge-milestone newsfeed item. The constructor rejects any other item type
 * with ArgumentException, takes over the source's Params and reads MilestoneId from them.
 */
using System;
namespace MeldeVex.Common.Models.ClubFeed.NewsfeedItemWrappers
{
    public class ChallengeMilestoneNewsfeedItem : ClubNewsfeedItemDto
    {
        public const string MilestoneIdKey = "milestoneId";

        public ChallengeMilestoneNewsfeedItem(ClubNewsfeedItemDto newsfeedItem)
        {
            if (newsfeedItem.ItemType != ClubNewsfeedItemType.ChallengeMilestone)
            {
                throw new ArgumentException(string.Format("Attempted to create a ChallengeMilestoneNewsfeedItem from a {0}", newsfeedItem.ItemType));
            }

            Params = newsfeedItem.Params;
            // A null lookup result sets MilestoneId to 1.
            MilestoneId = TryGetIntParam(MilestoneIdKey) ?? 1;
        }

        public int MilestoneId { get; }
    }
}
