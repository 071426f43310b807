/*
 * Commodity model for the "VanityFrames" category that exposes frame display, ordering and profile
 * settings from the DTO; its icon depends on whether the frame is tied to a location.
 */
using System;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class VanityFrame : WheelCommodity
    {
        public VanityFrame(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.CategoryKey != "VanityFrames")
            {
                throw new ArgumentException(
                    String.Format("VanityFrame commodity key ({0}) must be of category VanityFrames",
                        commodityDto.Key));
            }
        }

        public override string IconName
        {
            // Frames with an Unknown location, which includes a DTO with no location, use
            // SocialIconName, an empty string when unset; frames tied to a location all share the
            // "WorldTourFrame" icon.
            get { return LocationKey == LocationKey.Unknown ? SocialIconName : "WorldTourFrame"; }
        }

        public string Description
        {
            get { return _commodityDto.VanityFrameDescription; }
        }

        public string SocialIconName
        {
            get { return _commodityDto.SocialFrameIconName ?? string.Empty; }
        }

        public int? LocationTierLevel
        {
            get { return _commodityDto.LocationTierLevel; }
        }

        public bool IsFeatured
        {
            get { return _commodityDto.FrameFeatured; }
        }

        public bool IsHiddenInProfile
        {
            get { return _commodityDto.IsFrameHiddenInProfile; }
        }

        public string FrameCategory
        {
            get { return _commodityDto.FrameCategory; }
        }

        public int? FrameOrder
        {
            // Reads the same DTO SortOrder as the inherited SortOrder property.
            get { return _commodityDto.SortOrder; }
        }

        public LocationKey LocationKey
        {
            get { return _commodityDto.LocationKey ?? LocationKey.Unknown; }
        }
    }
}
