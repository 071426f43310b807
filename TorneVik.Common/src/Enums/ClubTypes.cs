using ProtoBuf;

namespace TorneVik.Common.Enums
{
    /// <summary>
    /// These values indicate how a club is discovered by potential members.
    /// </summary>
    //Previously defined in TorneVik.DataAccess.Clubs
    [ProtoContract]
    public enum ClubTypes
    {
        /// <summary>
        /// Indicates a public club that appears in searches.
        /// </summary>
        [ProtoEnum]
        Public,
        /// <summary>
        /// Indicates a private club that only appears when a member invites a potential member.
        /// </summary>
        [ProtoEnum]
        Private
    }
}
