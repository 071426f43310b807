using ProtoBuf;
using System;

namespace TorneVik.Common.Enums
{
    /// <summary> 
    /// Special flags for a subscription
    /// </summary>
    [Flags]
    [ProtoContract]
    public enum SubscriptionFlags
    {
        /// <summary>
        /// Trial is a single bit, so combine future flags with powers of two.
        /// </summary>
        [ProtoEnum]
        None = 0,
        [ProtoEnum]
        Trial = 1
    }
}
