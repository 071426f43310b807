/*
 * Strips the "GiftBox." prefix from a commodity key to get the gift box type. For example,
 * "GiftBox.Gold" becomes "Gold", and other keys come back unchanged.
 */
namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class GiftboxExtensions
    {
        public static string GetGiftBoxType(this string commodityKey)
        {
            if (commodityKey.StartsWith("GiftBox."))
            {
                commodityKey = commodityKey.Substring("GiftBox.".Length);
            }
            return commodityKey;
        }
    }
}
