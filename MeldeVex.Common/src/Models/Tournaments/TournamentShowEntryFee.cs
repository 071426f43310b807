/*
 * Protobuf fee for a tournament show entry: the commodity key, the quantity and the tournament
 * type it applies to.
 */
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments
{
	[ProtoContract]
	public class TournamentShowEntryFee
	{
        [ProtoMember(1)]
        public string CommodityKey { get; set; }

	    [ProtoMember(2)]
	    public int CommodityQuantity { get; set; }

	    [ProtoMember(3)]
	    public TournamentType TournamentType { get; set; }
	}
}
