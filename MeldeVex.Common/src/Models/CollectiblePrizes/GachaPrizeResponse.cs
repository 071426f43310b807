/*
 * Carries the next gacha prizes as a list of prize lists. The ProtobufSurrogate attribute sends
 * serialization through GachaPrizeResponseSurrogate, which stores the nested lists as an int-keyed
 * dictionary using ToListDictionary and rebuilds them with ToNestedList.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.CollectiblePrizes
{
  [ProtoContract]
  [ProtobufGenericType(typeof(Response<>))] // Needed for SOAP clients to be able to serialize the generic type
  [ProtobufSurrogate(typeof(GachaPrizeResponseSurrogate))]
  public class GachaPrizeResponse
  {
    [ProtoMember(1)]
    public List<List<Prize>> NextPrizes { get; set; }
  }

  [ProtoContract]
  public class GachaPrizeResponseSurrogate
  {
    [ProtoMember(1)]
    public Dictionary<int, List<Prize>> NextPrizes { get; set; }

    public static implicit operator GachaPrizeResponseSurrogate(GachaPrizeResponse value)
    {
      // A null response converts to a null surrogate, so NextPrizes is never read.
      if (value == null)
        return null;
      return new GachaPrizeResponseSurrogate { NextPrizes = value.NextPrizes.ToListDictionary() };
    }

    public static implicit operator GachaPrizeResponse(GachaPrizeResponseSurrogate surrogate)
    {
      return new GachaPrizeResponse { NextPrizes = surrogate.NextPrizes.ToNestedList() };
    }
  }
}
