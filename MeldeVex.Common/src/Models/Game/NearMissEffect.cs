using ProtoBuf;

namespace MeldeVex.Common.Models.Game
{
    /// <summary>
    /// Describes how a spin ends next to a wedge edge. Zero means no effect and is also the
    /// protobuf default.
    /// </summary>
    [ProtoContract]
    public enum NearMissEffect
    {
        [ProtoEnum]
        NoEffect = 0, //Nothing happens, the default value for this enum
        [ProtoEnum]
        BarelyLandsOnWedge = 1, //Like the Atlanta slice
        [ProtoEnum]
        BarelyMissesNextWedge = 2 //Like the Salt slice
    }
}
