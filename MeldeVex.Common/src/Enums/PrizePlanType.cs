/*
 * Prize plan kinds stored in a 16-bit Int16, from Undefined at 0 to VanityFrame at 3.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum PrizePlanType : Int16
    {
        [ProtoEnum]
        Undefined = 0,
        [ProtoEnum]
        GamePlay = 1,
        [ProtoEnum]
        Wedge = 2,
        [ProtoEnum]
        VanityFrame = 3
    }
}
