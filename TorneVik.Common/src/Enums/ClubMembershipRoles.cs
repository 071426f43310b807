using ProtoBuf;

namespace TorneVik.Common.Enums
{
    /// <summary>
    /// These values indicate the role of a member or applicant.
    /// </summary>
    //Previously defined in TorneVik.DataAccess.Clubs
    [ProtoContract]
    public enum ClubMembershipRoles
    {
        /// <summary>
        /// No explicit values, so members number from zero in order; inserting or reordering
        /// changes stored roles.
        /// </summary>
        [ProtoEnum]
        Member,
        [ProtoEnum]
        CoLeader,
        [ProtoEnum]
        Leader
    }
}
