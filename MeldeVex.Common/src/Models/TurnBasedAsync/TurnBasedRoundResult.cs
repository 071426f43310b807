/*
 * Protobuf result of one round: the turns played, the round score, a device id and the prizes.
 */
using System.Collections.Generic;
using TorneVik.Common;
using ProtoBuf;
using MeldeVex.Common.Models.Turn;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    [ProtoContract]
    public class TurnBasedRoundResult
    {
        /// <summary>
        /// Starts Turns and Prizes as empty lists, so items can be added without null checks.
        /// </summary>
        public TurnBasedRoundResult()
        {
            Turns = new List<Turn.Turn>();
            Prizes = new List<Prize>();
        }

        [ProtoMember(1)]
        public List<Turn.Turn> Turns { get; set; }
        
        [ProtoMember(2)]
        public int Score { get; set; }
        
        [ProtoMember(3)]
        public string DeviceId { get; set; }
        
        [ProtoMember(4)]
        public List<Prize> Prizes { get; set; }
    }
}
