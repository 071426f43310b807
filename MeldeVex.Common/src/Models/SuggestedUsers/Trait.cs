/*
 * Protobuf description of a trait: a behavior string, a display name and description, two image
 * references, an integer weight and a tracking metric name.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.SuggestedUsers
{
    [ProtoContract]
    public class Trait
    {
        [ProtoMember(1)]
        public string Behavior { get; set; }

        [ProtoMember(2)]
        public string DisplayName { get; set; }

        [ProtoMember(3)]
        public string Description { get; set; }

        [ProtoMember(4)]
        public string NewGameImage { get; set; }

        [ProtoMember(5)]
        public string MainMenuImage { get; set; }

        [ProtoMember(6)]
        public int Weight { get; set; }

        [ProtoMember(7)]
        public string TrackingMetric { get; set; }
    }
}
