using System.Linq;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Profiles;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Extensions
{
    public static class VanityFrameExtensions
    {
        /// <summary>
        /// Validates if for each commodity within the frame book, the device user owns a copy of the commodity.
        /// 
        /// This has been delegated to <see cref="VanityFrameService"/> and exists only for extension method syntax convenience.  If you are reading this code, don't amend this or use it unless you have
        /// the ability to perform syntax convenience and know its source better.
        /// </summary>
        /// <param name="frame">The book of commodities to be validated</param>
        /// <returns>
        /// TRUE if all commodities are unlocked and in the device user's inventory
        /// FALSE if any commodity is not unlocked and in the device user's inventory
        /// </returns>
        public static bool IsCollectibleCollectionForFrameComplete(this VanityFrame frame)
        {
            // All state lives in VanityFrameService; these methods only forward the frame.
            return Singleton<VanityFrameService>.Instance.IsCollectibleCollectionForVanityFrameComplete(frame);
        }

        /// <summary>
        /// Checks to see if the user has seen all frames in the <see cref="VanityFrame"/>'s collection set. If the user has not seen them all, it is considered to be "new" and will return a true value.
        /// Note: Designer must set NewUntil date in config file
        /// Will Return FALSE if the user has seen the frame's collection set, or if the frame's collection set is not unlocked.
        /// </summary>
        /// <param name="frame">The <see cref="VanityFrame"/> we are using to check the <see cref="UserProfileDto"/> for a new collection.</param>
        /// <returns>TRUE if <see cref="UserProfileDto"/> has not seen the <see cref="VanityFrame"/>'s collection.</returns>
        public static bool IsNewUnlocked(this VanityFrame frame)
        {
            return Singleton<VanityFrameService>.Instance.IsVanityFrameNewUnlocked(frame);
        }

        /// <summary>
        /// Determines if a user owns a given Vanity Frame.
        /// </summary>
        /// <returns>bool Has this user unlocked the Vanity Frame?</returns>
        public static bool IsUnlocked(this VanityFrame frame)
        {
            return Singleton<VanityFrameService>.Instance.IsVanityFrameUnlocked(frame);
        }

        /// <summary>
        /// Tells the server that the frame in question has been seen by the user. In the VanityFrameMenu screen, this is done when the
        /// gift tooltip appears because of the collection progress section unlocking because this is a sign the user has seen the collection.
        /// After this occurs, every frame with matching commodities will no longer be considered "NEW"
        /// Note: Designer must set NewUntil date in config file for this to work.
        /// _after visiting Done button, we mark as NOT NEW anyway
        /// </summary>
        /// <param name="frame">The <see cref="VanityFrame"/> we want to mark as not new based on matching commodity types.</param>
        public static void MarkAsOld(this VanityFrame frame)
        {
            Singleton<VanityFrameService>.Instance.MarkVanityFrameAsOld(frame);
        }

        public static VanityFrameProgress GetProgress(this VanityFrame frame)
        {
            return Singleton<VanityFrameService>.Instance.GetVanityFrameProgress(frame);
        }

        /// <summary>
        /// Find the <see cref="VanityFrame"/> being referenced in a <see cref="VanityItems"/> object as it is stored as a commodity key string but the gui needs to use the status given to a vanity frame.
        /// If the key does not exist within the inventory service it returns null to prevent gui errors.
        /// </summary>
        /// <param name="vanityItems">The <see cref="VanityItems"/> whose stored string <see cref="VanityFrame"/> we are converting to a full <see cref="VanityFrame"/> class.</param>
        /// <returns>
        /// null if the key for the vanity frame does not exists in the <see cref="InventoryService"/> dictionary
        /// Otherwise the appropriate commodity exists and the <see cref="VanityFrame"/> class is given for the key.
        /// </returns>
        public static VanityFrame ToVanityFrame(this VanityItems vanityItems)
        {
            // Checks that the key resolves to a commodity before the cast; a commodity of another
            // type still gives null.
            if (vanityItems.IsFrameValid())
            {
                return Singleton<InventoryService>.Instance.FindCommodity(vanityItems.VanityFrameCommodityKey) as VanityFrame;
            }
            return null;
        }

        /// <summary>
        /// Determines if the vanity frame string in <see cref="VanityItems"/> is valid
        /// </summary>
        /// <param name="vanityItems"><see cref="VanityItems"/> whose <see cref="VanityFrame"/> we are validating.</param>
        /// <returns>TRUE if the vanity frame is a valid string for an inventory commodity in the inventoryService.</returns>
        public static bool IsFrameValid(this VanityItems vanityItems)
        {
            // Null items, an empty key, or a key unknown to InventoryService all count as invalid.
            if (vanityItems != null && string.IsNullOrEmpty(vanityItems.VanityFrameCommodityKey) == false)
            {
                if (Singleton<InventoryService>.Instance.FindCommodityDtoRef(vanityItems.VanityFrameCommodityKey) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Converts the <see cref="VanityFrame"/> enumerable into a list of known WheelCommodities.
        /// <note>
        /// This method was created for <see cref="VanityFrameService"/> and should otherwise not be used as it is effectively a shortcut
        /// around using the <see cref="InventoryService"/>.
        /// </note>
        /// </summary>
        /// <returns>A valid list of <see cref="VanityFrame"/> commodity dto references.</returns>
		[System.Diagnostics.Contracts.Pure]
        internal static System.Collections.Generic.List<WheelCommodityDto> ToWheelCommodityDtos (this System.Collections.Generic.IEnumerable<VanityFrame> vanityFrames)
        {
            if (vanityFrames != null)
            {
                // Frames whose key has no commodity dto are dropped, so the list may be shorter
                // than the input.
                return vanityFrames.Select(frame => Singleton<InventoryService>.Instance.FindCommodityDtoRef(frame.Key))
                    .Where(commodity => commodity != null).ToList();
            }
            // Null input gives an empty list rather than null.
            return new System.Collections.Generic.List<WheelCommodityDto>();
        }

        /// <summary>
        /// Gets a number as a string.  If the progress type is of a <see cref="LongExtensions.CurrencyFormatForLong"/> type we convert it to a formatted currency string. 
        /// </summary>
        /// <param name="progress">The <see cref="VanityFrameProgress"/> to get the number from</param>
        /// <returns>A converted string representing <see cref="VanityFrameProgress.Progress"/>.</returns>
		[System.Diagnostics.Contracts.Pure]
        internal static string GetProgressString(this VanityFrameProgress progress)
        {
            // Currency progress uses the long currency format; other progress is the plain number.
            return progress.IsCurrency
                ? progress.Progress.CurrencyFormatForLong(CymetecExtensions.DecimalExtensions.CurrencyFormatLength.Long)
                : progress.Progress.ToString();
        }

        /// <summary>
        /// Gets the amount that needs to be progressed through as a string.  If the progress type is of a <see cref="LongExtensions.CurrencyFormatForLong"/> type we convert it to a formatted currency string.
        /// </summary>
        /// <param name="progress">The <see cref="VanityFrameProgress"/> to get the target string from</param>
        /// <returns>A converted string representing <see cref="VanityFrameProgress.Target"/>.</returns>
        [System.Diagnostics.Contracts.Pure]
        internal static string GetTargetString(this VanityFrameProgress progress)
        {
            return progress.IsCurrency
                ? progress.Target.CurrencyFormatForLong(CymetecExtensions.DecimalExtensions.CurrencyFormatLength.Long)
                : progress.Target.ToString();
        }
    }
}
