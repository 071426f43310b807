/*
 * Request to change account details for the user given by UserId: name, display name, password,
 * email, a Facebook access token and four preference switches.
 */
using System.ComponentModel.DataAnnotations;
using ProtoBuf;
using TorneVik.Common.Enums;

namespace TorneVik.Common
{
    [ProtoContract]
    public class UserUpdateRequest : Request
    {
        /// <summary>
        /// ProtoMember numbers are the wire tags, so changing or reusing one breaks reading data
        /// written with the old numbers.
        /// </summary>
        [ProtoMember(1)]
        public int UserId { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public string DisplayName { get; set; }

        [ProtoMember(4)]
        public string Password { get; set; }

        [ProtoMember(5)]
        public string Email { get; set; }

        [ProtoMember(6)]
        public string FacebookAccessToken { get; set; }

        /// <summary>
        /// The switches are nullable bools, so a request can leave each one unset, which is
        /// distinct from false.
        /// </summary>
        [ProtoMember(7)]
        public bool? FacebookTimelineEnabled { get; set; }

        [ProtoMember(8)]
        public bool? PromotedBuddiesEnabled { get; set; }

        [ProtoMember(9)]
        public bool? PresenceEnabled { get; set; }

        [ProtoMember(10)]
        public bool? PvPWageringInvitesEnabled { get; set; }
    }
}
