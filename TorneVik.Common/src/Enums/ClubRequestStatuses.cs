using ProtoBuf;

namespace TorneVik.Common.Enums
{
    /// <summary>
    /// These values indicate the state of a club applicants membership status.
    /// </summary>
    //Previously defined in TorneVik.DataAccess.Clubs
    [ProtoContract]
    public enum ClubRequestStatuses
    {
        /// <summary>
        /// PendingApproval is zero, so an unset status reads as pending; append new members only.
        /// </summary>
        [ProtoEnum]
        PendingApproval,

        [ProtoEnum]
        Approved,

        [ProtoEnum]
        Denied
    }
}
