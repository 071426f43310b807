/*
 * Domain event marked as server event data, carrying one integer, one string and one boolean
 * field.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ServerEventData]
    public class ServerTestEvent : IDomainEvent
    {
        [ProtoMember(1)]
        public int Number { get; set; }

        [ProtoMember(2)]
        public string String { get; set; }

        [ProtoMember(3)]
        public bool Boolean { get; set; }
    }
}
