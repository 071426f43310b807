/*
 * A request to open a donation request for the commodity named by CommodityKey.
 */
using ProtoBuf;
using TorneVik.Common;
namespace MeldeVex.Common.Models.ClubDonations
{
    [ProtoContract]
    public class CreateDonationRequest : Request
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }
    }
}
