/*
 * Flat protobuf description of one commodity. It extends CommodityDto with optional fields for
 * collectibles, vanity frames, ingredients, gacha packs and subscriptions. Nullable members stay
 * null where a field does not apply. Several fields mirror, by name, values that LegacyCollectible
 * and LegacyVanityFrame parse from metadata strings, such as WeightScale, Rarity, RelativeIndex,
 * the quantity list and FrameLevel. The ProtobufGenericType attributes cover its use in lists, in
 * string-keyed dictionaries and in CommodityManifestResponse<>.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Inventory
{
    [ProtoContract]
    [ProtobufGenericType(typeof(List<WheelCommodityDto>))]
    [ProtobufGenericType(typeof(Dictionary<string, WheelCommodityDto>))]
    [ProtobufGenericType(typeof(CommodityManifestResponse<>))]
    public partial class WheelCommodityDto : CommodityDto, ICloneable
    {
        [ProtoMember(1)]
        public LocationKey LocationKey { get; set; }

        [ProtoMember(2)]
        public string IconName { get; set; }

        [ProtoMember(3)]
        public int? WeightScale { get; set; }

        [ProtoMember(4)]
        public string CollectibleDescription { get; set; }

        [ProtoMember(5)]
        public Rarity? Rarity { get; set; }

        [ProtoMember(6)]
        public int? RelativeIndex { get; set; }

        /// <summary>
        /// Already-parsed integers, one per collection position, rather than the comma-separated
        /// string kept in LegacyCollectible metadata.
        /// </summary>
        [ProtoMember(7)]
        public List<int> QuantityNeededForCollection { get; set; }

        [ProtoMember(8)]
        public int? FrameLevel { get; set; }

        [ProtoMember(9)]
        public string SocialFrameIconName { get; set; }

        [ProtoMember(10)]
        public string VanityFrameDescription { get; set; }
        
        [ProtoMember(11)]
        public string FrameCategory { get; set; }
        
        /// <summary>
        /// Plain bools default to false, so an unset flag cannot be told apart from an explicit
        /// false.
        /// </summary>
        [ProtoMember(12)]
        public bool FrameFeatured { get; set; }

        [ProtoMember(13)]
        public int? SortOrder { get; set; }

        [ProtoMember(14)]
        public int? LocationTierLevel { get; set; }

        [ProtoMember(15)]
        public bool IsFrameHiddenInProfile { get; set; }

        [ProtoMember(16)]
        public string Tooltip { get; set; }

        [ProtoMember(17)]
        public IngredientRarity? IngredientRarity { get; set; }
        
        [ProtoMember(18)]
        public string GachaPackDescription { get; set; }

        [ProtoMember(19)]
        public string GachaPackCategory { get; set; }

        [ProtoMember(20)]
        public string GachaPackClosedIconHigh { get; set; }

        [ProtoMember(21)]
        public string GachaPackClosedIconLow { get; set; }

        [ProtoMember(22)]
        public string SubscriptionDescription { get; set; }

        /// <summary>
        /// Non-nullable TimeSpans are TimeSpan.Zero when not set.
        /// </summary>
        [ProtoMember(23)]
        public TimeSpan SubscriptionDuration { get; set; }

        [ProtoMember(24)]
        public TimeSpan SubscriptionGracePeriod { get; set; }

        /// <summary>
        /// MemberwiseClone copies shallowly, so LocationKey and QuantityNeededForCollection are
        /// shared with the clone. A change made to that list or key through one object shows in the
        /// other.
        /// </summary>
        public object Clone()
        {
            return base.MemberwiseClone();
        }
    }
}
