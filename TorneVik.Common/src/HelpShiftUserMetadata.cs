/*
 * Tag set and string key/value metadata for a support user.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class HelpShiftUserMetadata
    {
        public HelpShiftUserMetadata()
        {
            // Both collections are created empty, so neither starts null. Because Tags is a
            // HashSet, a tag added twice is kept only once.
            Tags = new HashSet<string>();
            Metadata = new Dictionary<string, string>();
        }

        [ProtoMember(1)]
        public HashSet<string> Tags { get; set; }

        [ProtoMember(2)]
        public Dictionary<string, string> Metadata { get; set; }
    }
}
