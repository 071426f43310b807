/*
 * Sends the full gift box setup to a client: configs and loot categories keyed by string,
 * purchasable store listings, and gift box names per streak level grouped by StreakLocationType.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.GiftBox
{
	[ProtoContract]
	[ProtobufGenericType(typeof(Response<>))]
	public class GiftBoxListResponse
	{
        [ProtoMember(1)]
        public Dictionary<string, GiftBoxConfigDto> GiftBoxConfigs { get; set; }

        /// <summary>
        /// This obsolete flat map is still serialized under tag 2, while StreaksGiftBoxes adds an
        /// outer key of StreakLocationType. The attribute is written as System.Obsolete because the
        /// file has no using System.
        /// </summary>
        [ProtoMember(2)]
        [System.Obsolete("Use StreaksGiftBoxes")]
        public Dictionary<int, string> StreakGiftBoxes { get; set; }
        
        [ProtoMember(3)]
        public List<StoreListingSkuDto> PurchaseableGiftBoxes { get; set; }
        
        [ProtoMember(4)]
        public Dictionary<string, LootCategory> LootCategories { get; set; }
        
        [ProtoMember(5)]
        public Dictionary<StreakLocationType, Dictionary<int, string>> StreaksGiftBoxes { get; set; }
	}
}
