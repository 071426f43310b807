/*
 * A typed view of a club level-up newsfeed item. A source of any other type throws
 * ArgumentException, and a null source throws on the ItemType read.
 */
using System;
namespace MeldeVex.Common.Models.ClubFeed.NewsfeedItemWrappers
{
    public class ClubLevelUpNewsfeedItem : ClubNewsfeedItemDto
    {
        public const string LevelKey = "level";

        public ClubLevelUpNewsfeedItem(ClubNewsfeedItemDto newsfeedItem)
        {
            if (newsfeedItem.ItemType != ClubNewsfeedItemType.ClubLevelUp)
            {
                throw new ArgumentException(string.Format("Attempted to create a ClubLevelUpNewsfeedItem from a {0}", newsfeedItem.ItemType));
            }

            Params = newsfeedItem.Params;
            // A null lookup leaves Level at 1.
            Level = TryGetIntParam(LevelKey) ?? 1;
        }

        public int Level { get; }
    }
}
