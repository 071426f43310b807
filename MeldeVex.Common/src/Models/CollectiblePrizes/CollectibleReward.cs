/*
 * Pairs a commodity key with the quantity of it granted as a collectible reward.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.CollectiblePrizes
{
  [ProtoContract]
  public class CollectibleReward
  {
    [ProtoMember(1)]
    public string CommodityKey { get; set; }

    [ProtoMember(2)]
    public int Quantity { get; set; }
  }
}
