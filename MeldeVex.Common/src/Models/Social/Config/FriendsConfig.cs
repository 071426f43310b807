/*
 * Plain settings for friend and request limits, suggested-friend counts per source, and how many
 * hours suggested friends stay cached.
 */
namespace MeldeVex.Common.Models.Social.Config
{
    public class FriendsConfig
    {
        public int FriendCountLimit { get; set; }
        public int FriendRequestCountLimit { get; set; }

        public int SuggestedFriendsCount { get; set; }
        public int SuggestedFriendsMaxCountFacebook { get; set; }
        public int SuggestedFriendsMaxCountH2H { get; set; }
        public int SuggestedFriendsMaxCountDestination { get; set; }
        public int SuggestedFriendCacheDurationHours { get; set; }
    }
}
