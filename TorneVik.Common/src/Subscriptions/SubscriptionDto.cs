/*
 * Defines a subscription: its id, name and description, flags, an active switch, Duration and
 * GracePeriod as TimeSpan values, the SubscriptionGrantDto commodities it grants, string metadata
 * and an image URL.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common.Enums;

namespace TorneVik.Common.Subscriptions
{
    [ProtoContract]
    public class SubscriptionDto
    {
        [ProtoMember(1)]
        public string Id { get; set; }
        
        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public string Description { get; set; }

        [ProtoMember(4)]
        public SubscriptionFlags Flags { get; set; }
        
        [ProtoMember(5)]
        public bool Active { get; set; }
        
        /// <summary>
        /// Duration and GracePeriod are separate TimeSpans. Nothing here checks them for zero or
        /// negative values.
        /// </summary>
        [ProtoMember(6)]
        public TimeSpan Duration { get; set; }
        
        [ProtoMember(7)]
        public TimeSpan GracePeriod { get; set; }
        
        /// <summary>
        /// Grants and Metadata are not initialized, so either may be null.
        /// </summary>
        [ProtoMember(8)]
        public List<SubscriptionGrantDto> Grants { get; set; }

        [ProtoMember(9)] public Dictionary<string, string> Metadata { get; set; }

        [ProtoMember(10)] public string ImageUrl { get; set; }
    }
}
