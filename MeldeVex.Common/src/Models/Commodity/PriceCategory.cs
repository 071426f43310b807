/*
 * Protobuf enum of price categories with fixed numbers that are not consecutive.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.Commodity
{
    [ProtoContract]
    public enum PriceCategory
    {
        /// <summary>
        /// Zero is the C# default, so an unset category reads as Unknown; the other values skip
        /// numbers, so keep each as written.
        /// </summary>
        [ProtoEnum]
        Unknown = 0,
        [ProtoEnum]
        Dollars = 3,
        [ProtoEnum]
        Advertisements = 6,
        [ProtoEnum]
        Tickets = 8,
        [ProtoEnum]
        Locations = 12,
        [ProtoEnum]
        Collectibles = 13,
        [ProtoEnum]
        Diamonds = 14,
        [ProtoEnum]
        Hints = 15,

    }
}
