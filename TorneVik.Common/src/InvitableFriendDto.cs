/*
 * One friend who can be invited: an invite token, a name, a picture URL and a list of
 * IncentiveModel entries. None of these is initialized, so each may be null.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common.Enums;

namespace TorneVik.Common
{
    [ProtoContract]
    public class InvitableFriendDto
    {
        [ProtoMember(1)] public string InviteToken { get; set; }

        [ProtoMember(2)] public string Name { get; set; }

        [ProtoMember(3)] public string PictureUrl { get; set; }

        [ProtoMember(4)] public List<IncentiveModel> Incentives { get; set; }
    }
}
