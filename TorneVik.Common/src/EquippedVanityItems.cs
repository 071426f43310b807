/*
 * Maps string keys to string values for the vanity items a user has equipped, with the user given
 * by UserId.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class EquippedVanityItems
    {
        public EquippedVanityItems()
        {
            // Creating the dictionary here means a new instance never starts with Items set to
            // null.
            Items = new Dictionary<string, string>();
        }
        [ProtoMember(1)]
        public Dictionary<string, string> Items { get; set; }

        [ProtoMember(2)]
        public int UserId { get; set; }
    }
}
