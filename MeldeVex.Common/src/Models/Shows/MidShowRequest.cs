/*
 * Request that sends the prizes a player holds partway through a show.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Shows
{
    [ProtoContract]
    public class MidShowRequest : Request
    {
        [ProtoMember(1)]
        public List<Prize> Prizes { get; set; }
    }
}
