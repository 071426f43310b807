/*
 * Extends a purchase request with a flag for whether the subscription renews automatically.
 */
using System;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class SubscriptionPurchaseRequest : PurchaseRequest
    {
        [ProtoMember(1)]
        [System.ComponentModel.DataAnnotations.Required]
        public Boolean AutoRenewal { get; set; }
    }
}
