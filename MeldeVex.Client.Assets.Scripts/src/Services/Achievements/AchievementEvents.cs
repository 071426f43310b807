/*
 * Defines immutable domain events raised when achievements change, plus a value object describing
 * the result of an XP gain. Each event implements IDomainEvent and sets its data once in the
 * constructor through private setters, so handlers can read it but not change it.
 * AchievementProgressMadeEvent stores the old value and a delta, so a handler can rebuild the new
 * progress as PreviousProgress + ProgressMade. LevelUpInfo computes its level-up flags from the
 * stored old and new levels instead of storing them.
 */
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Common.Models.Achievements;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Achievements
{
    /// <summary>
    /// Unlike the other events here, this one carries a whole AchievementResponse rather than a
    /// single Achievement.
    /// </summary>
    public class AchievementsUpdatedEvent : IDomainEvent
    {
        public AchievementsUpdatedEvent(AchievementResponse achievements)
        {
            Achievements = achievements;
        }

        public AchievementResponse Achievements
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Carries the change rather than the new value: ProgressMade = newProgress - oldProgress, e.g.
    /// 7 and 4 give 3.
    /// </summary>
    public class AchievementProgressMadeEvent : IDomainEvent
    {
        public AchievementProgressMadeEvent(Achievement achievement, long newProgress, long oldProgress)
        {
            Achievement = achievement;
            PreviousProgress = oldProgress;
            // A drop in progress is not rejected: new 2 and old 5 give a ProgressMade of -3.
            ProgressMade = newProgress - oldProgress;
        }

        public Achievement Achievement
        {
            get;
            private set;
        }
        
        public long PreviousProgress
        {
            get;
            private set;
        }
        
        public long ProgressMade
        {
            get;
            private set;
        }
    }

    public class AchievementCompleteEvent : IDomainEvent
    {
        public AchievementCompleteEvent(Achievement achievement)
        {
            Achievement = achievement;
        }

        public Achievement Achievement
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Outcome of an XP gain, including whether the level changed.
    /// </summary>
    public class LevelUpInfo
    {
        public LevelUpInfo(Reward rewardXp, int rewardXpQuantity, int oldLevel, int newLevel, bool shouldUnlockLevelGate, bool atLevelCapWithoutPassport, bool newLevelIsEndOfDestination)
        {
            RewardXp = rewardXp;
            // The quantity is kept apart from RewardXp, and nothing here checks that the two
            // agree.
            RewardXpQuantity = rewardXpQuantity;
            OldLevel = oldLevel;
            NewLevel = newLevel;
            ShouldUnlockLevelGate = shouldUnlockLevelGate;
            AtLevelCapWithoutPassport = atLevelCapWithoutPassport;
            NewLevelIsEndOfDestination = newLevelIsEndOfDestination;
        }

        public Reward RewardXp
        {
            get;
            private set;
        }
        
        public int RewardXpQuantity
        {
            get;
            private set;
        }
        
        public int OldLevel
        {
            get;
            private set;
        }
        
        public int NewLevel
        {
            get;
            private set;
        }

        public bool ShouldUnlockLevelGate
        {
            get;
            private set;
        }

        public bool AtLevelCapWithoutPassport
        {
            get;
            private set;
        }

        /// <summary>
        /// Strictly greater, so an unchanged level is not a level-up.
        /// </summary>
        public bool LeveledUp
        {
            get { return NewLevel > OldLevel; }
        }

        public bool NewLevelIsEndOfDestination
        {
            get;
            private set;
        }

        /// <summary>
        /// Only true on an actual level-up into the end-of-destination level, not when already
        /// there.
        /// </summary>
        public bool JustAdvancedToEndOfDestination
        {
            // Example: with the flag set, old 9 and new 10 give true, while old 10 and new 10 give
            // false.
            get { return NewLevelIsEndOfDestination && NewLevel > OldLevel; }
        }
    }
}
