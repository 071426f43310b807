/*
 * A request to fulfill the donation request of the user given by TargetUserId.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.ClubDonations
{
    [ProtoContract]
    public class FulfillDonationRequest : Request
    {
        [ProtoMember(1)]
        public int TargetUserId { get; set; }
    }
}
