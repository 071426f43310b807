/*
 * Lists tutorial types as a protobuf enum with explicitly fixed numeric values.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary> 
    /// Master list of tutorial types
    /// </summary>
    [JsonNumeric]
    [ProtoContract]
    public enum TutorialType
    {
        /// <summary>
        /// Zero, so it is the default for any unset field of this type.
        /// </summary>
        [ProtoEnum]
        None = 0,
        [ProtoEnum]
        Type1 = 1,
        [ProtoEnum]
        Type2 = 2,
        [ProtoEnum]
        Type3 = 3,
        [ProtoEnum]
        Type4 = 4
    }
}
