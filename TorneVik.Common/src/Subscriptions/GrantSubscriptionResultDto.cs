/*
 * Result of granting a subscription: the UserSubscriptionDto involved and an
 * InventoryAdjustmentDto. Neither is initialized, so either may be null.
 */
using ProtoBuf;

namespace TorneVik.Common.Subscriptions
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class GrantSubscriptionResultDto
    {
        [ProtoMember(1)]
        public UserSubscriptionDto Subscription { get; set; }

        [ProtoMember(2)]
        public InventoryAdjustmentDto InventoryAdjustment { get; set; }
    }
}
