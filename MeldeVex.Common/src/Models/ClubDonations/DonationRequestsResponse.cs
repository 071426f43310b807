/*
 * A response payload returning donation requests together with the club donation config, so both
 * arrive in one call.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Common.Models.ClubDonations
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class DonationRequestsResponse
    {
        [ProtoMember(1)]
        public IList<DonationRequestDto> Requests { get; set; }

        [ProtoMember(2)]
        public ClubDonationsConfigDto Config { get; set; }
    }
    
}
