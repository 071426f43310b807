namespace TorneVik.Common.Models
{
    public enum CommodityItemType
    {
        /// <summary>
        /// Values are fixed numbers, so they must not be renumbered.
        /// </summary>
        Inventory = 0
        ,Subscription = 1
        ,Giftable = 2  //Can be spent or transferred between users
    }
}
