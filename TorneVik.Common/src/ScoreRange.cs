/*
 * Protobuf pair of integer Min and Max score bounds, both overridable.
 */
namespace TorneVik.Common
{
    using ProtoBuf;

    [ProtoContract]
    public class ScoreRange
    {
        [ProtoMember(1)]
        public virtual int Min { get; set; }

        [ProtoMember(2)]
        public virtual int Max { get; set; }
    }
}
