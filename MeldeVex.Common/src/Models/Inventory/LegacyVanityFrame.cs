/*
 * Legacy vanity frame item that maps MappedValue to a LocationKey. It reads its level, social icon
 * and description from Metadata, while the regular icon name is a fixed string.
 */
using System;
using MeldeVex.Common.Models.Locations;
using ProtoBuf;

namespace MeldeVex.Common.Models.Inventory
{
    [ProtoContract]
    public partial class LegacyVanityFrame : InventoryItem
    {
        public LocationKey LocationKey
        {
            // A missing MappedValue gives LocationKey.Unknown.
            get { return this.MappedValue.HasValue ? new LocationKey(this.MappedValue.Value): LocationKey.Unknown; }
        }

        public int? FrameLevel
        {
            get
            {
                var level = this.GetMetadataItem("FrameLevel");
                // Null when the entry is absent; a non-integer value makes Int32.Parse throw.
                return level == null ? (int?)null : Int32.Parse(level);
            }
        }

        public override string GetIconName()
        {
            //The icon for vanity frames is hard coded here.
            return "WorldTourFrame";
        }

        public string SocialIconName
        {
            get
            {
                // Unlike Description, a missing entry gives an empty string rather than null.
                return GetMetadataItem("SocialFrameIcon") ?? string.Empty;
            }
        }

        /// <summary>
        /// The description (Metadata 'Description') may be null.
        /// </summary>
        public string Description
        {
            get
            {
                return GetMetadataItem("Description");
            }
        }
    }
}
