/*
 * A protobuf request that reports the gacha prizes a player won, the prize paid for them and,
 * optionally, how many spins were used.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.CollectiblePrizes
{
  [ProtoContract]
  public class ClaimGachaPrizeRequest : Request
  {
    [ProtoMember(1)]
    public List<Prize> ClaimedPrizes { get; set; }

    [ProtoMember(2)]
    public Prize PricePaid { get; set; }

    /// <summary>
    /// Not required for clients.
    /// </summary>
    [ProtoMember(3)]
    public int? NumSpins { get; set; }

    public override ValidationResult IsValid()
    {
      var validationResult = new ValidationResult();

      // A null or empty prize list fails here, and the inherited checks in base.IsValid are not
      // run.
      if (ClaimedPrizes == null || !ClaimedPrizes.Any())
      {
        return validationResult.AddError("Must specify which prizes were won in ClaimedPrizes");
      }
      return base.IsValid();
    }
  }
}
