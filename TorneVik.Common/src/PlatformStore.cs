/*
 * Protobuf enum of purchase stores with explicit values 0 to 5, Unknown being zero; these numbers
 * go on the wire, so changing one alters what serialized data means.
 */
using ProtoBuf;

namespace TorneVik.Common {
    [JsonNumeric]
    [ProtoContract]
    public enum PlatformStore {
        [ProtoEnum]
        Unknown                = 0,
        [ProtoEnum]
        AppleAppStore          = 1,
        [ProtoEnum]
        GoogleCheckout         = 2,
        [ProtoEnum]
        AmazonMarketplace      = 3,
        [ProtoEnum]
        Facebook               = 4,
        [ProtoEnum]
        Flexion                = 5,
    }
}
