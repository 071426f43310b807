/*
 * Builds the starting member list from a subscription-succeeded payload. In the JSON data,
 * presence.hash maps each user id to that user's info, and every entry becomes a Member keyed by
 * its Id.
 */
using System.Collections.Generic;


namespace TorneVik.Client.Services
{
    internal class PresenceSubscriptionSucceededEvent
    {
        public const string EventName = "pusher_internal:subscription_succeeded";

        public Presence Presence { get; }

        public PresenceSubscriptionSucceededEvent(PusherEvent evt)
        {
            var dict = (Dictionary<string, object>)Json.Deserialize((string)evt.Data);
            var presence = (Dictionary<string, object>)dict["presence"];
            var hash = (IDictionary<string, object>)presence["hash"];

            var members = new Dictionary<int, Member>();
            foreach (var pair in hash) {
                var member = new Member(pair.Key, (IDictionary<string, object>)pair.Value);
                // Because members are assigned by key, two hash entries that produce the same Id
                // leave only the later one.
                members[member.Id] = member;
            }

            Presence = new Presence(members);
        }
    }
}
