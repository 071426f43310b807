using System;
using ProtoBuf;

namespace TorneVik.Common.Enums
{
    /// <summary> 
    /// Flags for a subscription origin type's savvey behaviors
    /// </summary>
    [Flags]
    [ProtoContract]
    public enum SubscriptionGrantFlags
    {
        /// <summary>
        /// Each flag is its own bit so they combine; OneTime plus Removeable is 5. Keep new values
        /// powers of two and never reuse a bit, since stored combinations depend on them.
        /// </summary>
        [ProtoEnum]
        None = 0,
        /// <summary>
        /// Indicates that the grant is a one time only action, and is not to be duplicated while active
        /// </summary>
        [ProtoEnum]
        OneTime = 1,
        /// <summary>
        /// grant is to be applied during re-activation of the subscription
        /// </summary>
        [ProtoEnum]
        AllowOnReactivate = 2,
        /// <summary>
        /// The grant needs to be removed from the table
        /// </summary>
        [ProtoEnum]
        Removeable = 4,
        /// <summary>
        /// The entitlement is upgradeable, use the is upgrade flag
        /// </summary>
        [ProtoEnum]
        Upgradeable = 8
    }
}
