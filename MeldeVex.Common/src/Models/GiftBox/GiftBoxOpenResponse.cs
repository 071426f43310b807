/*
 * Returns what opening a gift box produced: a list of prizes plus an integer ContentAmountIncrease
 * sent alongside them.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.GiftBox
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class GiftBoxOpenResponse
    {
		[ProtoMember(1)]
		public List<Prize> GiftBoxPrizes { get; set; }

		[ProtoMember(2)]
		public int ContentAmountIncrease { get; set; }
    }
}
