using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;

namespace MeldeVex.Common.Models.CollectiblePrizes
{
  [ProtoContract]
  [ProtobufGenericType(typeof(Response<>))] // Needed for SOAP clients to be able to serialize the generic type
  public class CurrentRewardsResponse
  {
    /// <summary>
    /// One reward set per location.
    /// </summary>
    [ProtoMember(1)]
    public Dictionary<LocationKey, CollectibleRewardCollection> Rewards { get; set; }

    public CurrentRewardsResponse()
    {
      Rewards = new Dictionary<LocationKey, CollectibleRewardCollection>();
    }
  }
}
