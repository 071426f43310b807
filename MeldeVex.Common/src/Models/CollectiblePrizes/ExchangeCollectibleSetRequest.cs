/*
 * A request that names, by LocationKey, the location whose collectible set should be exchanged.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;

namespace MeldeVex.Common.Models.CollectiblePrizes
{
  [ProtoContract]
  public class ExchangeCollectibleSetRequest : Request
  {
    [ProtoMember(1)]
    public LocationKey LocationKey { get; set; }
  }
}
