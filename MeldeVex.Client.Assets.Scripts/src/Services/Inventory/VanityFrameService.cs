/*
 * Tracks which vanity frames are unlocked, which of those the player has already seen, and how far
 * each frame is toward unlocking. Frame lists come from InventoryService, and its
 * LocalOldOwnedVanityFrames list holds the seen frames. The marking methods append to that list,
 * save it, and then raise a VanityFramesStateUpdated domain event so listeners can refresh.
 * Progress comes from one of two places: the collectible collection whose rewards include the
 * frame, or the summed metrics of the achievements that award it. The category list is built from
 * all frames on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Common.Models.Achievements;
using TorneVik.Client;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Inventory
{
    /// <summary>
    /// Domain event listing the frames whose seen state just changed; the marking methods raise it
    /// only when at least one frame was newly marked.
    /// </summary>
    public class VanityFramesStateUpdated : IDomainEvent
    {
        public VanityFramesStateUpdated(params VanityFrame[] frames)
        {
            Frames = frames;
        }

        /// <summary>
        /// ToArray evaluates the sequence once, so a lazy query passed in is not run again each
        /// time a handler enumerates Frames.
        /// </summary>
        public VanityFramesStateUpdated(IEnumerable<VanityFrame> frames) : this(frames.ToArray())
        {
        }

        public IEnumerable<VanityFrame> Frames { get; private set; }
    }

    /// <summary>
    /// A Target of zero means no progress source was found. Then IsValid is false and
    /// NormalizedProgress returns 0 instead of dividing by zero. Otherwise it is Progress / Target
    /// with no clamping: 3 of 4 gives 0.75, and 6 of 4 gives 1.5.
    /// </summary>
    public class VanityFrameProgress
    {
        public VanityFrameProgress(long progressValue, long targetValue, bool isCurrency)
        {
            Progress = progressValue;
            Target = targetValue;
            IsCurrency = isCurrency;
        }

        public bool IsValid
        {
            get { return Target != 0; }
        }

        public float NormalizedProgress
        {
            get
            {
                if (IsValid)
                {
                    return Progress / (float) Target;
                }

                return 0;
            }
        }

        public long Progress { get; private set; }

        public long Target { get; private set; }

        public bool IsCurrency { get; private set; }
    }

    public class VanityFrameService : Singleton<VanityFrameService>
    {
        /// <summary>
        /// Minimum number of completions, as counted by CollectionRewardsHelper, that a collectible
        /// collection needs before its frame counts as unlocked.
        /// </summary>
        private const int CollectibleCollectionCompletionsNumberBeforeFrame = 1;

        private List<string> _vanityFramesCategories;

        /// <summary>
        /// Filled lazily. The test is IsNullOrEmpty, so if there are no frames at all, the list is
        /// rebuilt on every access.
        /// </summary>
        private List<string> VanityFramesCategories
        {
            get
            {
                if (_vanityFramesCategories.IsNullOrEmpty())
                {
                    FillVanityFramesCategories();
                }

                return _vanityFramesCategories;
            }
        }

        public List<VanityFrame> GetAllVanityFrames()
        {
            return InventoryService.Instance.GetAllPossibleVanityFrames();
        }

        /// <summary>
        /// Groups the given frames by FrameCategory. It then adds an empty list for each known
        /// category that had no frames in the input, so callers can show every category. For
        /// example, Gold-only input with known categories Gold and Silver gives {Gold: [...],
        /// Silver: []}.
        /// </summary>
        public Dictionary<string, List<VanityFrame>> GroupVanityFramesByCategory(List<VanityFrame> frames)
        {
            var framesByCategory = new Dictionary<string, List<VanityFrame>>();
            foreach (var frame in frames)
            {
                var frameCategory = frame.FrameCategory;
                framesByCategory.GetOrAdd(frameCategory, frameCateg => new List<VanityFrame>()).Add(frame);
            }

            var vanityFramesCategories = VanityFramesCategories;
            foreach (var vanityFramesCategory in vanityFramesCategories)
            {
                if (!framesByCategory.ContainsKey(vanityFramesCategory))
                {
                    framesByCategory[vanityFramesCategory] = new List<VanityFrame>();
                }
            }

            return framesByCategory;
        }

        public int GetNewUnlockedVanityFramesCount()
        {
            return GetAllVanityFrames().Count(frame => frame.IsNewUnlocked());
        }

        /// <summary>
        /// A frame is new when it is unlocked but its Key is not yet in the seen list. Matching is
        /// by Key, not by reference.
        /// </summary>
        public bool IsVanityFrameNewUnlocked(VanityFrame frame)
        {
            return frame.IsUnlocked() &&
                   !InventoryService.Instance.LocalOldOwnedVanityFrames.Exists(f => f.Key == frame.Key);
        }

        /// <summary>
        /// Frames can be unlocked from two sources: collectible collections and purchase items. This checks both.
        /// </summary>
        public bool IsVanityFrameUnlocked(VanityFrame frame)
        {
            // A null frame is never unlocked. A frame already in the seen list also counts as
            // unlocked, so marking a frame seen keeps it unlocked.
            return frame != null &&
                   (frame.IsOwned() ||
                    frame.IsCollectibleCollectionForFrameComplete() ||
                    InventoryService.Instance.LocalOldOwnedVanityFrames.Exists(f => f.Key == frame.Key));
        }

        private void GetVanityFrameCollectionInfo(VanityFrame frame, out bool isComplete, out int completions)
        {
            // A frame with no location has no collection, so it reports not complete with zero
            // completions.
            if ((frame == null) ||
                (frame.LocationKey == Common.Models.Locations.LocationKey.Unknown))
            {
                isComplete = false;
                completions = 0;
                return;
            }

            var collectionWithPrize =
                InventoryManager.Instance.GetCollectibleCollection(frame.LocationKey);

            isComplete =
                collectionWithPrize
                    .IsComplete;
            completions = CollectionRewardsHelper.Instance.GetNumberCompletions(frame.LocationKey);
        }

        public bool IsCollectibleCollectionForVanityFrameComplete(VanityFrame frame)
        {
            bool isComplete;
            int completions;
            GetVanityFrameCollectionInfo(frame, out isComplete, out completions);
            // Both conditions must hold: the collection is complete now, and it has been completed
            // at least the required number of times.
            return isComplete && (completions >= CollectibleCollectionCompletionsNumberBeforeFrame);
        }

        /// <summary>
        /// Only a newly unlocked frame is added, so repeated calls neither duplicate entries nor
        /// raise extra events. The add, save and raise steps run in that order, so event handlers
        /// already find the frame in the saved seen list.
        /// </summary>
        public void MarkVanityFrameAsOld(VanityFrame frame)
        {
            if (frame.IsNewUnlocked())
            {
                InventoryService.Instance.LocalOldOwnedVanityFrames.Add(frame);

                SaveSeenVanityFrames();

                DomainEvents.Raise(new VanityFramesStateUpdated(frame));
            }
        }

        public void MarkVanityFramesAsOld(IEnumerable<VanityFrame> frames)
        {
            // The filter is materialized before the seen list changes. The same array is then both
            // stored and sent in the event. If no frame is new, nothing is saved or raised.
            var framesToAdd = frames.Where(f => f.IsNewUnlocked()).ToArray();
            if (framesToAdd.Any())
            {
                InventoryService.Instance.LocalOldOwnedVanityFrames.AddRange(framesToAdd);

                SaveSeenVanityFrames();

                DomainEvents.Raise(new VanityFramesStateUpdated(framesToAdd));
            }
        }

        public void MarkAllOwnedFramesAsSeen()
        {
            // Owned frames are all frames minus the unowned ones. Except uses default equality and
            // also removes duplicates.
            var ownedFrames =
                InventoryService.Instance.VanityFrames.Except(InventoryService.Instance.UnownedVanityFrames);
            MarkVanityFramesAsOld(ownedFrames);
        }

        private void SaveSeenVanityFrames()
        {
            InventoryService.Instance.SaveLocalOldOwnedVanityFrames();
        }

        public VanityFrameProgress GetVanityFrameProgress(VanityFrame frame)
        {
            var collectedValue = 0L;
            var targetValue = 0L;
            var isCurrency = false;
            //check if this is a collectible frame
            if ((frame.LocationKey != null) && (frame.LocationKey != Common.Models.Locations.LocationKey.Unknown))
            {
                //get collectible collection progress for frame
                foreach (var collectibleReward in InventoryService.Instance.Rewards.Rewards)
                {
                    // Picks the first reward entry whose reward list contains this frame's key,
                    // and uses that entry's key to look up the collection; break stops at the
                    // first match. If no entry matches, the target stays 0 and the progress is
                    // invalid.
                    if (collectibleReward.Value.Rewards.Exists(reward => reward.CommodityKey == frame.Key))
                    {
                        var collectionWithPrize = InventoryManager.Instance.GetCollectibleCollection(
                            collectibleReward.Key);
                        //get target and progress
                        targetValue = collectionWithPrize.GetTotalQuantityCount();
                        collectedValue = collectionWithPrize.GetOwnedCountTowardsProgress();
                        break;
                    }
                }
            }
            else
            {
                //check if this is an achievement frame
                var achievements = AchievementService.Instance.GetAchievementsWithReward(frame.Key);
                // For achievement frames, the progress is shown as currency if any awarding
                // achievement measures tournament money.
                if (!achievements.IsNullOrEmpty())
                {
                    targetValue = 0;
                    collectedValue = 0;
                    isCurrency = achievements.Any(x => x.Metric.IsTournamentMoney());
                }

                // Sum up achievement progress for each frame
                foreach (var achievement in achievements)
                {
                    // Totals are summed across all achievements that award the frame. For example,
                    // 50 of 100 plus 20 of 40 gives 70 of 140, which normalizes to 0.5.
                    targetValue += achievement.MetricQuantity;
                    collectedValue += achievement.MetricProgress;
                }
            }

            return new VanityFrameProgress(collectedValue, targetValue, isCurrency);
        }

        public bool ShouldDisplayNewFramesBadge
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Collects the distinct categories in the order each first appears among all frames.
        /// </summary>
        private void FillVanityFramesCategories()
        {
            _vanityFramesCategories = new List<string>();
            var allVanityFrames = GetAllVanityFrames();
            foreach (var vanityFrame in allVanityFrames)
            {
                var frameCategory = vanityFrame.FrameCategory;
                if (!_vanityFramesCategories.Contains(frameCategory))
                {
                    _vanityFramesCategories.Add(frameCategory);
                }
            }
        }
    }
}
