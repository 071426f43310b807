/*
 * A response payload returning the donation request after fulfillment and the incentive inventory
 * adjustment granted for it.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.ClubDonations
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class FulfillDonationResponse
    {
        [ProtoMember(1)]
        public DonationRequestDto DonationRequest { get; set; }

        [ProtoMember(2)]
        public InventoryAdjustmentDto DonationIncentiveGranted { get; set; }
    }
}
