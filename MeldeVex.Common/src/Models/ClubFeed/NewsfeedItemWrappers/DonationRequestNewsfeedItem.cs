/*
 * A typed view of a donation-request newsfeed item that checks the item type, takes over Params
 * and reads the request id from the requestId key.
 */
using System;
namespace MeldeVex.Common.Models.ClubFeed.NewsfeedItemWrappers
{
    public class DonationRequestNewsfeedItem : ClubNewsfeedItemDto
    {
        public const string RequestIdKey = "requestId";

        public DonationRequestNewsfeedItem(ClubNewsfeedItemDto newsfeedItem)
        {
            if (newsfeedItem.ItemType != ClubNewsfeedItemType.DonationRequest)
            {
                throw new ArgumentException(string.Format("Attempted to create a DonationRequestNewsfeedItem from a {0}", newsfeedItem.ItemType));
            }

            Params = newsfeedItem.Params;
            // Unlike the integer wrappers, no fallback applies here: RequestId is whatever the
            // string lookup returns.
            RequestId = TryGetStringParam(RequestIdKey);
        }

        public string RequestId { get; }
    }
}
