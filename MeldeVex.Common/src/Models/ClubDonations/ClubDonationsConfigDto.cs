/*
 * Club donation settings: a cooldown in minutes, a donation limit map keyed by IngredientRarity,
 * and the inventory adjustment offered as a donation incentive.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;
using MeldeVex.Common.Enums;

namespace MeldeVex.Common.Models.ClubDonations
{
    [ProtoContract]
    public class ClubDonationsConfigDto
    {
        [ProtoMember(1)]
        public int CooldownDurationMinutes { get; set; }

        [ProtoMember(2)]
        public Dictionary<IngredientRarity, int> DonationLimits { get; set; }

        [ProtoMember(3)]
        public InventoryAdjustmentDto DonationIncentive { get; set; }
    }
}
