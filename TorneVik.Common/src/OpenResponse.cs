/*
 * Answers an open request with the user's location, any client update, an inventory adjustment
 * given as a push notification incentive, and a Pusher key.
 */
using System;

using ProtoBuf;

namespace TorneVik.Common {
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class OpenResponse {
        [ProtoMember(1)]
        public GeoLocation GeoLocation { get; set; }

        [ProtoMember(2)]
        public ClientUpdate ClientUpdate { get; set; }

        [ProtoMember(3)]
        public InventoryAdjustmentDto PushNotificationIncentive { get; set; }

        /// <summary>
        /// The obsolete members carry no ProtoMember, so none of them are serialized.
        /// </summary>
        [Obsolete("Old analytic thing not used")]
        public string SessionId { get; set; }

        [Obsolete("Use GeoLocation")]
        public DemographicInfo Demographics { get; set; }

        [Obsolete("Pubnub is only for facebook")]
        public string PubnubChannel { get; set; }

        [Obsolete]
        public DateTime? WhenUserLinkedToGame { get; set; }

        [ProtoMember(4)]
        public string PusherKey { get; set; }
    }
}
