using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.CollectiblePrizes
{
  [ProtoContract]
  [ProtobufGenericType(typeof(Response<>))] // Needed for SOAP clients to be able to serialize the generic type
  public class ExchangeCollectibleSetResponse
  {
    /// <summary>
    /// Rewards for the next set after the exchange.
    /// </summary>
    [ProtoMember(1)]
    public List<CollectibleReward> NextRewards { get; set; }
  }
}
