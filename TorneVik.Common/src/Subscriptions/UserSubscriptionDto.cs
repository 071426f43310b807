/*
 * One user's subscription state: the user and subscription ids, an active flag, the start time,
 * the last renewal time, the expiry time, an auto-renewal flag and the store receipt info. Its
 * only generic marker is for Response<List<UserSubscriptionDto>>.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common.Subscriptions
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<System.Collections.Generic.List<UserSubscriptionDto>>))]
    public class UserSubscriptionDto
    {
        [ProtoMember(1)]
        public int UserId { get; set; }
        
        [ProtoMember(2)]
        public string SubscriptionId { get; set; }
        
        [ProtoMember(3)]
        public bool Active { get; set; }
        
        [ProtoMember(4)]
        public DateTime StartTime { get; set; }
        
        /// <summary>
        /// LastRenewed is nullable, so it can be absent. StartTime and ExpiresOn are not nullable
        /// and default to DateTime.MinValue when unset.
        /// </summary>
        [ProtoMember(5)]
        public DateTime? LastRenewed { get; set; }
        
        [ProtoMember(6)]
        public DateTime ExpiresOn { get; set; }
        
        [ProtoMember(7)]
        public bool AutoRenewal { get; set; }
        
        [ProtoMember(8)]
        public SubscriptionReceiptInfoDto ReceiptInfo { get; set; }
    }
}
