/*
 * Request carrying a Game Center player id and name. Both are marked Required, so DataAnnotations
 * validation rejects null or empty strings.
 */
using System.ComponentModel.DataAnnotations;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class GameCenterUpdateRequest : Request
    {
        [ProtoMember(1)]
        [Required]
        public string PlayerId { get; set; }

        [ProtoMember(2)]
        [Required]
        public string PlayerName { get; set; }
    }
}
