/*
 * Response mapping string keys to SubscriptionDto definitions, plus a Version string. The
 * dictionary is not initialized and may be null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common.Subscriptions
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class SubscriptionsManifest
    {
        [ProtoMember(1)]
        public Dictionary<string, SubscriptionDto> Subscriptions { get; set; }
        
        [ProtoMember(2)]
        public string Version { get; set; }
    }
}
