// Stand-in for the Pusher client library's presence-channel Member: only what the part's presence
// fragments use.
using System.Collections.Generic;

namespace PusherClient
{
    internal class Member
    {
        /// <summary>
        /// The member's user id, given as text by the server.
        /// </summary>
        public int Id { get; }

        public Member(string id, IDictionary<string, object> info)
        {
            Id = int.Parse(id);
        }
    }
}
