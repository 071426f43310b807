/*
 * Holds a single count as a PvP stat for protobuf serialization.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class CloseGamesStatDto : PvPCustomStatDto
    {
        [ProtoMember(1)]
        public long Count { get; set; }

        /// <summary>
        /// Returns this same instance, so GetInverted writes the base fields back onto the object
        /// it already came from.
        /// </summary>
        protected override PvPCustomStatDto Invert()
        {
            return this;
        }
    }
}
