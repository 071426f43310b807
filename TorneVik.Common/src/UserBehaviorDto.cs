/*
 * Describes a user behavior with display text, images, a weight and a tracking metric for protobuf
 * serialization.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class UserBehaviorDto
    {
        /// <summary>
        /// A string key, unlike the enum-typed fields used elsewhere.
        /// </summary>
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

        /// <summary>
        /// Weight is an int with no range enforced here.
        /// </summary>
        [ProtoMember(6)]
        public int Weight { get; set; }

        [ProtoMember(7)]
        public string TrackingMetric { get; set; }
    }
}
