using ProtoBuf;

namespace TorneVik.Common.Enums
{
    /// <summary>
    /// These values indicate administrative changes to the role of an existing member.
    /// </summary>
    //Previously defined in TorneVik.DataAccess.Clubs
    [ProtoContract]
    public enum ClubMembershipUpdates
    {
        /// <summary>
        /// Implicit numbering from zero makes None the default; new members must go at the end to
        /// keep values.
        /// </summary>
        [ProtoEnum]
        None,

        [ProtoEnum]
        Promote,

        [ProtoEnum]
        Demote,

        [ProtoEnum]
        Remove
    }
}
