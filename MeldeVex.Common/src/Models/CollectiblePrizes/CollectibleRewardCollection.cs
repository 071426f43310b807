/*
 * Wraps a list of collectible rewards, and the constructor makes Rewards an empty list instead of
 * null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MeldeVex.Common.Models.CollectiblePrizes
{
  [ProtoContract]
  public class CollectibleRewardCollection
  {
    [ProtoMember(1)]
    public List<CollectibleReward> Rewards { get; set; }

    public CollectibleRewardCollection()
    {
      Rewards = new List<CollectibleReward>();
    }
  }
}
