/*
 * Wraps a member dictionary keyed by integer id; Ids and Count are read from that dictionary each
 * time they are accessed rather than stored.
 */
using System.Collections.Generic;


namespace TorneVik.Client.Services
{
    internal class Presence
    {
        public IEnumerable<int> Ids
        {
            get { return Members.Keys; }
        }

        public IDictionary<int, Member> Members { get; }

        public int Count
        {
            get { return Members.Count; }
        }

        public Presence(IDictionary<int, Member> members)
        {
            Members = members;
        }
    }
}
