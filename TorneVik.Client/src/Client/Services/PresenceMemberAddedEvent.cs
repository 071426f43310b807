/*
 * Parses the JSON string in a member-added event's data into the joining user's id, kept as a
 * string, and the user_info object as a dictionary.
 */
using System.Collections.Generic;


namespace TorneVik.Client.Services
{
    internal class PresenceMemberAddedEvent
    {
        public const string EventName = "pusher_internal:member_added";

        public string UserId { get; }
        public Dictionary<string, object> UserInfo { get; }

        public PresenceMemberAddedEvent(PusherEvent evt)
        {
            var dict = (Dictionary<string, object>)Json.Deserialize((string)evt.Data);
            UserId = (string)dict["user_id"];
            UserInfo = (Dictionary<string, object>)dict["user_info"];
        }
    }
}
