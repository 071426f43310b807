/*
 * Parses a member-removed event's JSON data. The user_id string is converted to an int so it
 * matches the integer keys of the channel's member map.
 */
using System.Collections.Generic;


namespace TorneVik.Client.Services
{
    internal class PresenceMemberRemovedEvent
    {
        public const string EventName = "pusher_internal:member_removed";

        public int UserId { get; }
        
        public PresenceMemberRemovedEvent(PusherEvent evt)
        {
            var dict = (Dictionary<string, object>)Json.Deserialize((string)evt.Data);
            // int.Parse throws when user_id is not a plain number, for example "abc".
            UserId = int.Parse((string)dict["user_id"]);
        }
    }
}
