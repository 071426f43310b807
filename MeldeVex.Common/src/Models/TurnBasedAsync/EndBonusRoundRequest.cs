using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    /// <summary>
    /// Ends a bonus round and returns all prizes along with updated local inventory info
    /// </summary>
    [ProtoContract]
    public class EndBonusRoundRequest : Request
    {
        /// <summary>
        /// Every prize won in the bonus round, sent together when the round ends.
        /// </summary>
        [ProtoMember(1)]
        public List<Prize> Prizes { get; set; }
    }
}
