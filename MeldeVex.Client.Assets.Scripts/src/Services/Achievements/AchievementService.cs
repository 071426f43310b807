/*
 * Keeps the player's achievement state (levels, XP, daily, seasonal and mission achievements),
 * answers level and level-gate questions from it, and keeps it in step with the backend. The state
 * lives in a Snapshotable AchievementResponse seeded from the disk cache, and local changes end in
 * AchievementsUpdated, which raises AchievementsUpdatedEvent and rewrites the cache. EndTurn,
 * RoundHasEnded and ShowEndEvent turn gameplay metrics into progress increments, using
 * MetricsEarnedDuringShow to turn repeated totals into deltas, so ShowCreated must run first.
 * Claims are applied locally, batched in PendingAchievements and sent by ClaimPendingAchievements.
 * While a claim request is active, further claims and refreshes wait in queues so a refresh cannot
 * overwrite the claim's result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Snapshots;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Achievements;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Models.Turn;
using TorneVik.Client.Services;
using TorneVik.Common;
using Errors = TorneVik.Common.Errors;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Services.Achievements
{
	//-------------------------------------------------------------------------------------
    public class AchievementService : Singleton<AchievementService>, IDomainEventHandler, IDomainEventHandler<ShowEndEvent>, IDomainEventHandler<ApplicationLostFocusEvent>, IDomainEventHandler<UserInfoUpdatedEvent>, ISnapshotableService, IDomainEventHandler<UserLoggedOutEvent>, IDomainEventHandler<StatsUpdatedEvent>
	{
		/// <summary>
		/// Holds the current AchievementResponse; every read in this class goes through its Value,
		/// and the setter below replaces it as a whole.
		/// </summary>
		private Snapshotable<AchievementResponse> _achievementData;

		//-------------------------------------------------------------------------------------
		public AchievementService()
		{
			// Both queues must exist before any claim or update is made, because
			// ClaimPendingAchievements and UpdateAchievements enqueue into them as soon as a claim
			// request is active.
			ClaimPendingAchievementsClaimQueue = new Queue<WheelNetworkRequest>();
			ClaimPendingAchievementsUpdateQueue = new Queue<UpdateAchievementsRequestParams>();

			SnapshotDescription = new SnapshotDescription();
			_achievementData = new Snapshotable<AchievementResponse>(this);
			// Starts from the cached response, or from an empty AchievementResponse when nothing
			// is cached, so AchievementData is never null after construction; the null callback
			// means loading from disk raises no update event.
			_achievementData.SetValue(DiskBasedCache.Get<AchievementResponse>(WheelCacheKeys.AchievementKey) ?? new AchievementResponse(), null);

			// Registration happens here, so the singleton starts receiving show, focus, user,
			// logout and stats events as soon as it is built.
			DomainEvents.RegisterDomainEventHandler(this);
			PendingAchievements = new List<int>();
			PreviousDailyAchievementsProgress = new Dictionary<Achievement, long>();

			SocialAchievementService.Instance.Init();
		}

		//-------------------------------------------------------------------------------------
		public SnapshotDescription SnapshotDescription { get; protected set; }

		/// <summary>
		/// Running per-show total of each metric already applied;
		/// IncrementAndNotifyAchievementProgress subtracts these totals from incoming metrics. It
		/// stays null until ShowCreated assigns it.
		/// </summary>
		Dictionary<string, int> MetricsEarnedDuringShow { get; set; }

		/// <summary>
		/// Ids of achievements claimed locally but not yet sent; ClaimPendingAchievements drains it
		/// and puts ids back after an unrecognised failure.
		/// </summary>
		List<int> PendingAchievements { get; set; }

		//-------------------------------------------------------------------------------------
		public AchievementResponse AchievementData
		{
			get { return _achievementData.Value; }
			private set
			{
				// The old level is read before the value is replaced, so the callback can compare
				// the previous location with the one reached by the new level.
				int oldLevel = _achievementData.Value.Level;
				_achievementData.SetValue(value, () =>
				{
					// The location-reached stat is sent under the device user's id, so the check
					// runs only when a user is known.
					if (UserService.Instance.User != null)
					{
						CheckNewLocationReachedStat(oldLevel);
					}

					AnalyticsService.Instance.TrackPlayerLevel(AchievementData.Level);
					AchievementsUpdated();
				});
			}
		}

		//-------------------------------------------------------------------------------------
		public bool IsAchievementDataAvailable()
		{
			// Data counts as available only when the Level list has at least one entry; a response
			// with achievements but an empty Level list is treated like no data.
			return AchievementData != null &&
			AchievementData.Achievements != null &&
			AchievementData.Achievements.Level != null &&
			AchievementData.Achievements.Level.Count > 0;
		}

		//-------------------------------------------------------------------------------------
		public LevelUpInfo PreviousLevelUpInfo { get; private set; }

		//-------------------------------------------------------------------------------------
		public bool HasNewAchievementsToShow { get; private set; }

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Indicates that there are daily achievements that have progressed, but have not yet been claimed
		/// </summary>
		public bool HasNewProgressOnDailyAchievements { get; private set; }

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Indicates that there are daily achievements that have earned their reward and have not yet been claimed
		/// </summary>
		public bool HasNewCompletedDailyAchievements { get; private set; }

		//-------------------------------------------------------------------------------------
		public bool HasUncompletedDailyAchievements
		{
			get
			{
				// True when at least one daily achievement is still Incomplete or is Complete and
				// waiting to be claimed.
				return IsAchievementDataAvailable() &&
				       !AchievementData.DailyAchievements.FindAllMetaAchievements(a => a.Status.EqualsAny(AchievementStatus.Incomplete, AchievementStatus.Complete)).IsNullOrEmpty();
			}
		}

		//-------------------------------------------------------------------------------------
		public Dictionary<Achievement, long> PreviousDailyAchievementsProgress { get; private set; }

		//-------------------------------------------------------------------------------------
		public void ClearNewAchievementsToShow()
		{
			// Only the flag is cleared; achievement statuses are left untouched, and the next
			// completion in NotifyAchievementProgress sets it again.
			HasNewAchievementsToShow = false;
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Called when the "progression achievements panel" is shown.
		/// </summary>
		public void ClearNewProgressedDailyAchievements()
		{
			// Clearing the recorded previous progress lets NotifyAchievementProgress record a
			// fresh starting value for each daily achievement the next time it progresses.
			if (PreviousDailyAchievementsProgress != null)
			{
				PreviousDailyAchievementsProgress.Clear();
			}

			HasNewProgressOnDailyAchievements = false;
			HasNewCompletedDailyAchievements = false;
		}

		//-------------------------------------------------------------------------------------
		public int AchievementsToClaim
		{
			get
			{
				if (AchievementData == null)
				{
					return 0;
				}
				
				var result = 0;
				// Counts Complete achievements only; Incomplete ones and other statuses are left
				// out of the total.
				result += AchievementsDailyToClaim;
				result += AchievementsMissonsToClaim;
				return result;
			}
		}
		
		public int AchievementsDailyToClaim
		{
			get
			{
				if (AchievementData == null)
				{
					return 0;
				}
				// Unlike the mission count, the daily collection's Meta is not checked here;
				// GetAchievementsListByStatus returns an empty list when it is null.
				return GetAchievementsCountByStatus(AchievementData.DailyAchievements, AchievementStatus.Complete);
			}
		}

		public int AchievementsMissonsToClaim
		{
			get
			{
				if (AchievementData == null)
				{
					return 0;
				}
				
				var result = 0;
				// The main collection counts only when it has Meta entries, then each seasonal
				// collection with Meta adds its own Complete count.
				if (AchievementData.Achievements.Meta != null)
				{
					result += GetAchievementsCountByStatus(AchievementData.Achievements, AchievementStatus.Complete);
				}

				foreach (var seasonalAchievements in AchievementData.SeasonalAchievements.Where(seasonalAchievements => seasonalAchievements.Meta != null))
				{
					result += GetAchievementsCountByStatus(seasonalAchievements, AchievementStatus.Complete);
				}
				return result;
			}
		}

		public int GetAchievementsCountByStatus(AchievementCollection collection, AchievementStatus requiredStatus)
		{
			var achievementCollection = GetAchievementsListByStatus(collection, requiredStatus);
			return achievementCollection.Count();
		}

		public List<Achievement> GetAchievementsListByStatus(AchievementCollection collection, AchievementStatus requiredStatus)
		{
			// A collection without Meta yields an empty list rather than null, so callers can
			// count it directly.
			if (collection.Meta == null)
			{
				return new List<Achievement>();
			}

			var result = collection.FindAllMetaAchievements(a => a.Status == requiredStatus);
			// FindAllMetaAchievements may return null; it is replaced with an empty list so the
			// count above is zero instead of failing.
			return result ?? (new List<Achievement>());
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Returns -1 if you have no next level.
		/// </summary>
		public int NextLevelIndex
		{
			get
			{
				// With no Level list the property returns 0, the index of the first level, rather
				// than the -1 described above.
				if (AchievementData.Achievements == null || AchievementData.Achievements.Level == null)
				{
					WoFDebug.LogWarning("No Levels in Achievements");
					return 0;
				}
				// Picks the first level whose threshold is above the current XP. Thresholds 100,
				// 250, 500 and XP 260 give index 2; XP 600 gives -1 because no threshold is
				// higher.
				return AchievementData.Achievements.Level.FindIndex(level => level.MetricQuantity > AchievementData.XP);
			}
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Returns the total number of experience points you need to earn to reach your next level.
		/// </summary>
		public int XpNeededForNextLevel
		{
			get
			{
				if (AchievementData.Achievements == null || AchievementData.Achievements.Level == null)
				{
					WoFDebug.LogWarning("No Levels in Achievements");
					return 0;
				}

				var index = NextLevelIndex;
				// The warning is only logged; an index of -1 still reaches
				// TotalXpNeededForLevelIndex, which returns 0 for negative indexes.
				if (index < 0)
				{
					WoFDebug.LogWarning("no next level found");
				}

				return TotalXpNeededForLevelIndex(index);
			}
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Returns the total number of experience points you need to earn to reach your current level. This is useful because this might not be zero if you are at a capped level.
		/// </summary>
		public int XpNeededForCurrentLevel
		{
			get
			{
				if (AchievementData.Achievements == null || AchievementData.Achievements.Level == null)
				{
					WoFDebug.LogWarning("No Levels in Achievements");
					return 0;
				}

				var index = NextLevelIndex;
				// Index 0 means the player is below the first threshold, and -1 means past the
				// last, so both report 0 instead of a previous threshold.
				if (index <= 0)
				{
					return 0;
				}

				return TotalXpNeededForLevelIndex(index - 1);
			}
		}

		//-------------------------------------------------------------------------------------
		public int TotalXpNeededForLevelIndex(int index)
		{
			// Negative indexes mean below the first level and cost nothing, while indexes past the
			// list, or missing data, return Int32.MaxValue so the level can never be reached.
			if (index < 0)
			{
				return 0;
			}
			if (AchievementData == null || AchievementData.Achievements == null || AchievementData.Achievements.Level == null || index >= AchievementData.Achievements.Level.Count)
			{
				return Int32.MaxValue;
			}

			var level = AchievementData.Achievements.Level[index];
			return level.MetricQuantity;
		}

		//-------------------------------------------------------------------------------------
		public int TotalXpNeededForLevel(int level)
		{
			return TotalXpNeededForLevelIndex(GetIndexForLevel(level));
		}

		//-------------------------------------------------------------------------------------
		public int RemainingXpNeededForLevelIndex(int index)
		{
			// Uses the level achievement's own MetricProgress as the current XP; the index must be
			// inside the Level list, since it is read directly.
			var level = AchievementData.Achievements.Level[index];
			return RemainingXpNeededForLevelIndex(level.MetricProgress, index);
		}

		//-------------------------------------------------------------------------------------
		public int RemainingXpNeededForLevelIndex(long currentXp, int index)
		{
			var levelXP = TotalXpNeededForLevelIndex(index);
			// The 0 and Int32.MaxValue results of TotalXpNeededForLevelIndex are passed straight
			// through so callers still see "nothing needed" and "unreachable".
			if (levelXP == 0 || levelXP == Int32.MaxValue)
			{
				return levelXP;
			}

			if (currentXp > levelXP)
			{
				return 0;
			}

			// Threshold 500 and current XP 320 give 180; current XP above the threshold was
			// already clamped to 0 above.
			return levelXP - (int)currentXp;
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Returns the number of additional experience points you need to earn to reach your next level.
		/// </summary>
		public int AdditionalXpNeededForNextLevel()
		{
			int playerXP = AchievementData.XP;
			// Level 4 has level 5 next, which is index 3; the result is that threshold minus the
			// XP the player already has.
			int levelNextUp = AchievementData.Level + 1;
			int xpAtNextUpLevel = TotalXpNeededForLevelIndex(GetIndexForLevel(levelNextUp));

			return xpAtNextUpLevel - playerXP;
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Calculates the level you will be at when you reach a certain amount of xp since your last level up.
		/// If the additional xp quantity causes you to pass a level gate, that level gate will not be included in
		/// the calculation of your new level.
		/// </summary>
		public int GetNewLevelForAddedXp(int xpQuantity)
		{
			// The player's XP plus the extra amount, measured against absolute thresholds starting
			// from the current level's index.
			var xp = AchievementData.XP + xpQuantity;
			var levels = AchievementData.Achievements.Level;

			// The current level maps to a negative index below level 2, so the scan then starts at
			// the first entry.
			int startIndex = GetIndexForLevel(AchievementData.Level);
			if (startIndex < 0)
				startIndex = 0;

			for (var i = startIndex; i < levels.Count; i++)
			{
				var achievement = levels[i];
				// The first threshold above the new XP marks the level after the one reached. With
				// XP 900 plus 200 and thresholds 1000 at index 3 and 1500 at index 4, the scan
				// stops at i = 4 and the reached index is 3, which is level 5.
				if (xp < achievement.MetricQuantity)
				{
					if (i - 1 < 0)
					{
						// The very first threshold was not reached, so the player stays at their
						// current level.
						return AchievementData.Level;
					}

					// A reached level gate counts only when its requirement is met; otherwise the
					// player stops one level short, so in the example level 5 becomes level 4.
					if (levels[i - 1].Metric == "server.LevelGate")
                    {
                        if (SatisfiedLevelCapRequirement(GetLevelForLevelIndex(i - 1)))
                        {
                            return GetLevelForLevelIndex(i - 1);
                        }
                        else
                        {
                            return GetLevelForLevelIndex(i - 2);
                        }
					}
					return GetLevelForLevelIndex(i - 1);
				}

			}
			
			// The XP passed every threshold, so the last level is reached, subject to the same
			// gate rule.
			var maxIndex = levels.Count - 1;
			if (levels[maxIndex].Metric == "server.LevelGate")
            {
                if (SatisfiedLevelCapRequirement(GetLevelForLevelIndex(maxIndex)))
                {
                    return GetLevelForLevelIndex(maxIndex);
                }
                else
                {
                    return GetLevelForLevelIndex(maxIndex - 1);
                }
			}
			return GetLevelForLevelIndex(maxIndex);
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Calculates the level you will be at when you reach a certain amount of xp.
		/// If the additional xp quantity causes you to pass a level gate, that level gate will not be included in
		/// the calculation of your new level.
		/// </summary>
		public int GetAbsoluteLevelForXP(int xp)
		{
			// Scans from index 0 and compares thresholds only; unlike GetNewLevelForAddedXp it
			// does not consult level gates.
			var levels = AchievementData.Achievements.Level;

			for (var i = 0; i < levels.Count; i++)
			{
				if (xp < levels[i].MetricQuantity)
				{
					// XP below the first threshold gives index -1, which maps to level 1.
					return GetLevelForLevelIndex(i - 1);
				}
			}

			return GetLevelForLevelIndex(levels.Count - 1);
		}

		//-------------------------------------------------------------------------------------
		public int GetIndexForLevel(int level)
		{
			// Level numbers start two above list indexes: level 2 is index 0, level 5 is index 3,
			// and level 1 becomes -1, outside the list.
			return level - 2;
		}

		//-------------------------------------------------------------------------------------
		public int GetLevelForLevelIndex(int levelIndex)
		{
			var level = levelIndex + 2;
			// Any index of -2 or lower gives level 0 or below, which trips this assertion; the
			// value is still returned.
			WoFDebug.AssertFormatted(level > 0, "You requested level number for levelIndex {0} which returned negative level {1}", levelIndex, level);
			return level;
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Returns true if the player is currently at their max level.
		/// </summary>
		/// <returns></returns>
		public bool AtLastLevel()
		{
			var levels = AchievementData.Achievements.Level;
			// True only when the current level's index is the last entry of the Level list.
			return GetIndexForLevel(AchievementData.Level) == levels.Count - 1;
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Returns the number of the level gate we will reach next given our current level.
		/// </summary>
		public int? GetNextLevelGate()
		{
			return GetNextLevelGate(AchievementData.Level);
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Returns the number of the level gate we will reach next given our current level.
		/// </summary>
		public int? GetNextLevelGate(int currentLevel)
		{
			// The search starts at the level after the current one, so a gate at the current level
			// is not returned. From level 4 it starts at index 3, which is level 5.
			var levelIndex = GetIndexForLevel(currentLevel + 1);
			var levels = AchievementData.Achievements.Level;
			for (var i = levelIndex; i < AchievementData.Achievements.Level.Count; i++)
			{
				// Level gates are marked by the metric name "server.LevelGate"; the first one
				// found is returned as a level number.
				if (levels[i].Metric == "server.LevelGate")
				{
					return GetLevelForLevelIndex(i);
				}
			}

			return null;
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Returns true if you have collected the required prizes OR queued prizes in the client will complete the collection
		/// </summary>
		public bool WillPassLevelGate(int xpToAdd, List<Prize> collectiblePrizes = null, bool isClaimCollectionSummary = false)
		{
			// While the current level belongs to the tutorial location, passing only needs enough
			// XP for the first level of the location after it.
			if (InventoryManager.Instance.GetLocationForLevel(AchievementData.Level).Location.Key == LocationKey.Tutorial)
			{
				var locations = LocationService.Instance.GetLocations(true);
				// Special case for the first level -- get out of the tutorial as soon as possible.
				WoFDebug.Assert(locations.Count > 1, "Oh dear, why don't you have the first location after tutorial loaded? That shouldn't be possible.");
				// Index 1 of the full location list is taken as the first location after the
				// tutorial, so at least two locations must be loaded.
				var arcadeLocation = locations[1];
				return HasXpForLevel(arcadeLocation.LevelRangeStart, xpToAdd);
			}

			var nextLevelGate = GetNextLevelGate();
			// No gate lies ahead, so there is no gate to pass.
			if (nextLevelGate == null)
			{
				return false;
			}

			var levelGateIndex = nextLevelGate.Value;

			// Passing needs both enough XP for the gate level and a met requirement.
			var hasXp = HasXpForLevel(levelGateIndex, xpToAdd);
			// The requirement can be met in three ways: it is a collection summary, the stats
			// already satisfy the gate, or the given prizes will complete the collection of the
			// location of the level before the gate.
			var hasSatisfiedLevelCapRequirement = isClaimCollectionSummary   // Special case: If it's a collection summary then don't care about collecting the treasure for the gate.
                || SatisfiedLevelCapRequirement(levelGateIndex)
                || InventoryService.Instance.WillCollectionBeComplete(
				collectiblePrizes,
				InventoryManager.Instance.GetLocationForLevel(levelGateIndex - 1)
					.Location.Key);

			return hasXp && hasSatisfiedLevelCapRequirement;
		}

		//-------------------------------------------------------------------------------------
		public bool IsLevelGate(int levelNumber)
		{
			// Levels outside the Level list give null here and never count as gates.
			var levelForAchievement = GetAchievementForLevel(levelNumber);
			return levelForAchievement != null && levelForAchievement.Metric == "server.LevelGate";
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// returns true if you are at a level where you need passport, but you don't meet requirements
		/// </summary>
		public bool AtLevelCapWithoutPassport()
		{
			return AtLevelCapWithoutPassport(AchievementData.Level);
		}

		//-------------------------------------------------------------------------------------
		public bool AtLevelCapWithoutPassport(int level, List<Prize> newPrizesWon = null)
		{
			var nextLevel = level + 1;

			// Only a level right below a gate can be capped.
			if (!IsLevelGate(nextLevel))
			{
				return false;
			}

			// Stars in the new prizes count as XP, so a win can carry the player up to the gate
			// within this check.
			var xpFromWin = GetXpFromPrizes(newPrizesWon);
			var hasEnoughXp = HasXpForLevel(nextLevel, xpFromWin);

			// Capped means the XP for the gate is there but its requirement is not, even counting
			// the new prizes.
			return !SatisfiedLevelCapRequirement(nextLevel, newPrizesWon) && hasEnoughXp;
		}

		//-------------------------------------------------------------------------------------
		private int GetXpFromPrizes(IEnumerable<Prize> prizes)
		{
			// Every prize whose CommodityKey is "Stars" adds its quantity; no prizes gives 0.
			var xpFromWin = 0;
			if (prizes == null)
				return 0;
			foreach (var prize in prizes)
			{
				if(prize.CommodityKey == "Stars")
					xpFromWin += prize.Quantity;
			}
			
			return xpFromWin;
		}

		//-------------------------------------------------------------------------------------
		public bool SatisfiedLevelCapRequirement(int level, List<Prize> newPrizesWon = null)
		{
			WoFDebug.Assert(LocationService.Instance.GetLocations(true).Count > 1, "You have <= 1 location. Something is terribly wrong.");
			// Levels outside the Level list have no achievement and are reported as not satisfied.
			var achievementForLevel = GetAchievementForLevel(level);

			if (achievementForLevel == null)
			{
				return false;
			}

			// The gate's requirement is read from its metadata and checked against the device
			// user's stats.
			var hasRequirement = AchievementTracker.HasSatisfiedLevelCapRequirement(UserStatsService.Instance.DeviceUserDtoStats, achievementForLevel.GetMetadata());

			if (hasRequirement)
			{
				return true;
			}

			// As a fallback, the requirement also counts as met when the new prizes will complete
			// the collection of the location of the player's current level, which is not
			// necessarily the location of the level passed in.
			var collectionWillBeCompleted = InventoryService.Instance.WillCollectionBeComplete(newPrizesWon, InventoryManager.Instance.GetLocationForLevel(AchievementData.Level).Location.Key);
			return collectionWillBeCompleted;
		}

		//-------------------------------------------------------------------------------------
		private bool HasXpForLevel(int level, int xpToAdd = 0)
		{
			var levelIndex = GetIndexForLevel(level);
			// Levels outside the Level list give Int32.MaxValue here, so the XP test fails for
			// them.
			var levelXP = TotalXpNeededForLevelIndex(levelIndex);
			return AchievementData.XP + xpToAdd >= levelXP;
		}

		//-------------------------------------------------------------------------------------
		public LevelUpInfo GetLevelUpInfo(List<Prize> prizesWonInShow, bool isClaimCollectionSummary = false)
		{
			if (prizesWonInShow == null)
				prizesWonInShow = new List<Prize>();

			Reward collectedStarReward = null;
			// Only the first Stars prize is used as the collected reward and its count as the XP
			// to add; later Stars prizes are ignored here.
			foreach (var prize in prizesWonInShow)
			{
				if (prize.CommodityKey == "Stars")
				{
					collectedStarReward = prize.ToReward();
					break;
				}
			}

			var xpToAdd = collectedStarReward == null ? 0 : collectedStarReward.Count;

			var oldLevel = AchievementData.Level;
			// Each flag below is computed from the same XP and prizes, before any of them are
			// applied to AchievementData.
			var newLevel = GetNewLevelForAddedXp(xpToAdd);
			var passesLevelGate = WillPassLevelGate(xpToAdd, prizesWonInShow, isClaimCollectionSummary);
			var atCap = AtLevelCapWithoutPassport(newLevel, prizesWonInShow);
			var isNextLevelGate = IsLevelGate(newLevel + 1);
			// The result is also kept in PreviousLevelUpInfo for later reads.
			PreviousLevelUpInfo = new LevelUpInfo(collectedStarReward, xpToAdd, oldLevel, newLevel, passesLevelGate, atCap, isNextLevelGate);
			return PreviousLevelUpInfo;

		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Invoked at the end of tutorial to immediately level up based on the progress caching
		/// </summary>
		public void CacheLevelAchievementsProgressMade(int progress, bool fireAchievementsUpdatedEvent = true)
		{
			// Changes AchievementData in place instead of through its setter, so the setter's
			// callback does not run; the location check, event and cache write are done by hand
			// below.
			AchievementData.XP += progress;

			var level = AchievementData.Achievements.Level;
			foreach (var achievement in level)
			{
				// The same progress is added to every level achievement, since level thresholds
				// are absolute XP totals; each one whose progress reaches its quantity is marked
				// Complete.
				achievement.MetricProgress += progress;
				if (achievement.MetricProgress >= achievement.MetricQuantity)
				{
					if (achievement.Metric == "server.LevelGate")
					{
						// Special case: Mark the level gate complete only if we meet its actual requirement 
						if(AchievementTracker.HasSatisfiedLevelCapRequirement(UserStatsService.Instance.DeviceUserDtoStats, achievement.GetMetadata()))
							achievement.Status = AchievementStatus.Complete;
					}
					else
					{
						achievement.Status = AchievementStatus.Complete;
					}
				}
			}

			var oldLevel = AchievementData.Level;
			// Adding 0 recomputes the level from the XP already updated above, applying the same
			// level-gate rule.
			var newLevel = GetNewLevelForAddedXp(0);
			AchievementData.Level = newLevel;
			CheckNewLocationReachedStat(oldLevel);

			if (fireAchievementsUpdatedEvent)
			{
				FireAchievementsUpdatedEvent();
			}

			PersistAchievements();
		}

		//-------------------------------------------------------------------------------------
		private void CheckNewLocationReachedStat(int oldLevel)
		{
			var oldLocation = InventoryManager.Instance.GetLocationForLevel(oldLevel);
			var newLocation = InventoryManager.Instance.GetLocationForLevel(AchievementData.Level);
			// Nothing is sent when the new level has no location or stays in the same location as
			// before.
			if (newLocation == null || (oldLocation != null && newLocation.Location.Id == oldLocation.Location.Id))
				return;

			long currentValue = 0;
			if (UserStatsService.Instance.DeviceUserDtoStatsDict.TryGetValue(WheelStats.ReachLocationFor(newLocation.Location.Key), out currentValue) && currentValue > 0)
			{
				return; // We've already reached this location before. We can exit, no need to send a stat.
			}

			// The current calculator for stats uses diffs (e.g. - delta), but this one REALLY wants the actual value to be sent to the server.
			UserStatsService.Instance.ApplyStatUpdates(UserStatsService.Instance.StatCalculator.ReachLocation(
				UserService.Instance.DeviceUserDtoId,
				newLocation.Location.Key));
		}

		//-------------------------------------------------------------------------------------
		Achievement GetAchievementAndProcessForClaim(string internalMetric, int achievementId)
		{
			// An unknown id for the metric is logged and gives null, and callers then stop the
			// claim.
			var achievement = AchievementData.Find(internalMetric, a => a.Id == achievementId);

			if (achievement == null)
			{
				WoFDebug.LogError("Cannot claim achievement because achievement id {0} for metric {1} cannot be found.".FormatText(achievementId, internalMetric));
				return null;
			}

			// Claiming any daily achievement other than the daily reward one also advances the
			// DAILY_REWARD meta achievement by one step.
			if (achievement.Scope == AchievementScope.Daily && achievementId != Achievement.DailyRewardAchievementId && AchievementData.DailyAchievements.Meta.ContainsKey("DAILY_REWARD"))
			{
				var achievementDailyAchievementCount = AchievementData.DailyAchievements.Meta["DAILY_REWARD"].FirstOrDefault();
				if (achievementDailyAchievementCount != null)
				{
					achievementDailyAchievementCount.MetricProgress++;

					if (achievementDailyAchievementCount.MetricProgress >= achievementDailyAchievementCount.MetricQuantity)
					{
						achievementDailyAchievementCount.Status = AchievementStatus.Complete;
					}
					// The previous progress is passed as one less than the new value, so listeners
					// see the step from old to new.
					NotifyAchievementProgress(new Dictionary<Achievement, long> { { achievementDailyAchievementCount, achievementDailyAchievementCount.MetricProgress - 1	} });
				}
			}

			return achievement;
		}

		//-------------------------------------------------------------------------------------
		public void QueueClaimAchievement(string internalMetric, int achievementId)
		{
			//To pre-calculate the achievements progression even without request
			var achievement = GetAchievementAndProcessForClaim(internalMetric, achievementId);
			
			if (achievement == null)
			{
				return;
			}

			// The status is set locally before any request is sent, so the UI reflects the claim
			// right away.
			achievement.Status = AchievementStatus.Complete;

			if (achievement.Scope == AchievementScope.Daily)
			{
				// A daily achievement already recorded keeps its first recorded progress and only
				// has its status updated; otherwise its current progress is recorded.
				if (PreviousDailyAchievementsProgress.Any(a => a.Key.Id == achievementId))
				{
					PreviousDailyAchievementsProgress.First(a => a.Key.Id == achievementId).Key.Status = AchievementStatus.Complete;
				}
				else
				{
					PreviousDailyAchievementsProgress.Add(achievement, achievement.MetricProgress);
				}
			}

			// The daily reward achievement is never added to PendingAchievements, so it is never
			// sent in a claim batch and is not tracked as a claim.
			if (achievementId != Achievement.DailyRewardAchievementId)
			{
				PendingAchievements.Add(achievementId);
				AnalyticsService.Instance.TrackClaimAchievement(achievement);
			}

			SocialAchievementService.Instance.UpdateAchievment(achievement);
		}

		//-------------------------------------------------------------------------------------
		public void ClaimPendingAchievements(Action<Error> onComplete = null)
		{
			if (PendingAchievements.Count == 0)
			{
				// With nothing pending, the callback still runs, with a null error, and no request
				// is made.
				onComplete.SafeCall(null);
				return;
			}

			// The batch is copied and the list cleared, so claims queued while this request is in
			// flight go into the next batch instead of being sent twice.
			var pendingAchievementsCopy = new List<int>(PendingAchievements);
			PendingAchievements.Clear();

			var request = WheelNetworkRequestFactory.CompleteAchievements(pendingAchievementsCopy, response =>
			{
				if (response.IsSuccess)
				{
					foreach (var id in pendingAchievementsCopy)
					{
						// On success every id in the batch is marked Complete and the result is
						// saved to disk.
						var achievement = AchievementData.Find(a => a.Id == id);
						if (achievement != null)
						{
							achievement.Status = AchievementStatus.Complete;
						}
					}

					PersistAchievements();
				}
				else if (response.Error.ErrorCode.EqualsAny(Errors.Achievements.AchievementAlreadyComplete.ErrorCode, Errors.Achievements.AchievementDoesNotHavePrice.ErrorCode, Errors.Achievements.DailyAchievementNotActiveToday.ErrorCode, Errors.Achievements.InvalidAchievement.ErrorCode, Errors.Achievements.NoProgressSupplied.ErrorCode, Errors.Achievements.UnableToDebitCost.ErrorCode))
				{
					// Update achievements state to fix UI if previously queued achievements no longer valid
					UpdateAchievements(error => WoFDebug.Log("Update Achievements after ClaimPending error (original error:{0}): {1}".FormatText(response.Error,  error)), NetworkRequestPriority.High);
				}
				else
				{
					// Any other failure puts the batch back into PendingAchievements, skipping ids
					// already re-added, so a later call retries them.
					foreach (var id in pendingAchievementsCopy)
					{
						if (!PendingAchievements.Contains(id))
						{
							PendingAchievements.Add(id);
						}
					}
				}

				// Cleared before the callback and queue handling, so ConsumeClaimQueue can make
				// the next queued claim the active one.
				ActiveClaimPendingAchievementsRequest = null;

				onComplete.SafeCall(response.Error);
				var claimQueueEmpty = ConsumeClaimQueue();

				// Deferred refreshes run only after no claim request is left active, so their
				// result cannot be overwritten by a claim still in flight.
				if (claimQueueEmpty)
				{
					ConsumeUpdateQueue();
				}
			});

			// Only one claim request is active at a time; later batches wait in the claim queue in
			// order.
			if (ActiveClaimPendingAchievementsRequest == null)
			{
				QueueClaimPendingAchievementsRequest(request);
			}
			else
			{
				EnqueueClaimRequest(request);
			}
		}

		void QueueClaimPendingAchievementsRequest(WheelNetworkRequest request)
		{
			// Marked active before queuing, which makes UpdateAchievements defer any refresh from
			// this point on.
			ActiveClaimPendingAchievementsRequest = request;
			WheelNetworkService.QueueNetworkRequest(request);

			// Update inventory to be sure that inventory has all improvements applied to gifts etc.
			var inventoryUpdateRequest = InventoryService.Instance.UpdateInventory();
			// The inventory refresh depends on the claim request, so it runs after the claim and
			// sees the rewards it grants.
			inventoryUpdateRequest.DependsOn = request;
		}

		//Using queues instead of events because race conditions are tricky to reason about.
		Queue<WheelNetworkRequest> ClaimPendingAchievementsClaimQueue
		{ get; set; }
		/// <summary>
		/// Deferred UpdateAchievements calls, held until the claim queue is empty; each keeps its
		/// callback, dependent request and priority.
		/// </summary>
		Queue<UpdateAchievementsRequestParams> ClaimPendingAchievementsUpdateQueue
		{ get; set; }

		/// <summary>
		/// Non-null while a claim request is in flight; UpdateAchievements and
		/// ClaimPendingAchievements check it to choose between sending now and queuing.
		/// </summary>
		WheelNetworkRequest ActiveClaimPendingAchievementsRequest { get; set; }

		void EnqueueClaimRequest(WheelNetworkRequest request)
		{
			ClaimPendingAchievementsClaimQueue.Enqueue(request);
		}

		bool ConsumeClaimQueue()
		{
			if (ClaimPendingAchievementsClaimQueue.Count > 0)
			{
				// Starting the next queued claim makes it the active request, so the update queue
				// keeps waiting.
				var item = ClaimPendingAchievementsClaimQueue.Dequeue();
				if (item != null)
				{
					QueueClaimPendingAchievementsRequest(item);
				}

				// True means no claim was started, which tells the caller it may run the deferred
				// refreshes.
				return item == null;
			}

			return true;
		}

		void EnqueueUpdateRequest(UpdateAchievementsRequestParams requestParams)
		{
			ClaimPendingAchievementsUpdateQueue.Enqueue(requestParams);
		}

		void ConsumeUpdateQueue()
		{
			if (ClaimPendingAchievementsUpdateQueue.Count > 0)
			{
				// Queued refreshes are split into those with and without a dependent request, and
				// the queue is cleared before any new request is made.
				var simpleRequests = new Queue<UpdateAchievementsRequestParams>();
				var dependentRequests = new Queue<UpdateAchievementsRequestParams>();
				foreach (var request in ClaimPendingAchievementsUpdateQueue)
				{
					if (request.DependentRequest == null)
					{
						simpleRequests.Enqueue(request);
					}
					else
					{
						dependentRequests.Enqueue(request);
					}
				}
				ClaimPendingAchievementsUpdateQueue.Clear();

				// Each refresh with a dependent request needs its own fetch, because only one
				// request can be the dependency of each dependent; the first also serves all
				// callbacks of the simple refreshes.
				if (dependentRequests.Count > 0)
				{
					bool firstRequest = false;
					foreach (var request in dependentRequests)
					{
						if (!firstRequest)
						{
							firstRequest = true;
							DoUpdateAchievements(error =>
							{
								request.OnComplete.SafeCall(error);
								DoCallUpdateRequestCallbacks(simpleRequests, error);
							}, request.DependentRequest, request.Priority);
						}
						else
						{
							// Later dependent refreshes go out at the default High priority, not
							// the priority they were queued with.
							DoUpdateAchievements(request.OnComplete, request.DependentRequest);
						}
					}
				}
				else
				{
					// With no dependent requests, one fetch at the default High priority serves
					// every queued callback, so three deferred refreshes cost one network call.
					DoUpdateAchievements(error =>
					{
						DoCallUpdateRequestCallbacks(simpleRequests, error);
					});
				}
			}
		}

		private void DoCallUpdateRequestCallbacks(Queue<UpdateAchievementsRequestParams> requests, Error error)
		{
			foreach (var request in requests)
			{
				// Each callback is isolated, so one throwing does not stop the rest from running.
				try
				{
					request.OnComplete.SafeCall(error);
				}
				catch (Exception exception)
				{
					WoFDebug.LogException(exception);
				}
			}
		}

		/// <summary>
		/// Holds the arguments of an UpdateAchievements call deferred while a claim request is
		/// active.
		/// </summary>
		class UpdateAchievementsRequestParams
		{
			public UpdateAchievementsRequestParams(Action<Error> onComplete, WheelNetworkRequest dependentRequest, NetworkRequestPriority priority)
			{
				OnComplete = onComplete;
				DependentRequest = dependentRequest;
				Priority = priority;
			}

			public Action<Error> OnComplete { get; private set; }
			public WheelNetworkRequest DependentRequest { get; private set; }
			public NetworkRequestPriority Priority { get; private set; }
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Get the current state of the players achievements from the backend. If there is an active
		/// ClaimAchievement request in the queue, then the call will be delayed until it completes. This is done so fast requests
		/// that are incomplete (e.g. - because the player completed a show) do not overwrite the response from
		/// the slower but more complete ClaimAchievement request.
		/// </summary>
		public void UpdateAchievements(Action<Error> onComplete, NetworkRequestPriority priority)
		{
			UpdateAchievements(onComplete, null, priority);
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Get the current state of the players achievements from the backend. If there is an active
		/// ClaimAchievement request in the queue, then the call will be delayed until it completes. This is done so fast requests
		/// that are incomplete (e.g. - because the player completed a show) do not overwrite the response from
		/// the slower but more complete ClaimAchievement request.
		/// </summary>
		public void UpdateAchievements(Action<Error> onComplete = null, WheelNetworkRequest dependentRequest = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
		{
			// While a claim is in flight the call is queued, and ConsumeUpdateQueue sends it once
			// the claim queue is empty.
			if (ActiveClaimPendingAchievementsRequest != null)
			{
				EnqueueUpdateRequest(new UpdateAchievementsRequestParams(onComplete, dependentRequest, priority));
			}
			else
			{
				DoUpdateAchievements(onComplete, dependentRequest, priority);
			}
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Requests the current state of the players achievements from the backend and applies the response.
		/// </summary>
		private void DoUpdateAchievements(Action<Error> onComplete, WheelNetworkRequest dependentRequest = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
		{
			var request = WheelNetworkRequestFactory.GetAchievements(response =>
			{
				ProcessAchievementResponse(response);
				onComplete.SafeCall(response.Error);
			}, priority);

			// The dependent request is set to depend on this fetch, so it waits until the fresh
			// achievement state has been requested.
			if (dependentRequest != null)
			{
				dependentRequest.DependsOn = request;
			}

			WheelNetworkService.QueueNetworkRequest(request);
		}

		//-------------------------------------------------------------------------------------
		void ProcessAchievementResponse(Response<AchievementResponse> response)
		{
			// A failure is logged, but any data that came back is still applied.
			if (!response.IsSuccess)
			{
				WoFDebug.LogError("{0} : {1}".FormatText(response.Error.ErrorCode, response.Error.Message));
			}

			if (response.Data != null)
			{
				// The assignment goes through the setter, whose callback handles the location
				// check, level tracking, event and cache write.
				AchievementData = response.Data;
			}
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Returns the first achievement owned by the player that has a reward with the given commodity key.
		/// </summary>
		public Achievement GetAchievementWithReward(string commodityKey)
		{
			// Searches all of the player's achievements and returns the first with a matching
			// reward, or null.
			return AchievementData.Find(a => a.AchievementRewards != null && a.AchievementRewards.Any(reward => reward.CommodityKey == commodityKey));
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Returns the all achievements with a meta key owned by the player that has a reward with the given commodity key.
		/// This both returns 'open', in progress, and ready to claim achievements.
		/// </summary>
		public List<Achievement> GetAchievementsWithReward(string commodityKey)
		{
			return AchievementData.FindAllMetaAchievements(a => a.AchievementRewards != null && a.AchievementRewards.Any(reward => reward.CommodityKey == commodityKey));
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Grab the achievement for a specific level (assuming one exists).
		/// </summary>
		/// <returns></returns>
		public Achievement GetAchievementForLevel(int levelNumber)
		{
			var index = GetIndexForLevel(levelNumber);

			// Levels below 2 and beyond the list end are logged and give null.
			if (index < 0 || index >= AchievementData.Achievements.Level.Count)
			{
				WoFDebug.Log("Warning: Level " + levelNumber + " has no achievement data because it is out of range");
				return null;
			}

			return AchievementData.Achievements.Level[index];
		}

		//-------------------------------------------------------------------------------------
		public List<AchievementReward> GetLevelupRewards(int oldLevel, int newLevel)
		{
			var levelUpAwards = new List<AchievementReward>();
			// Collects rewards for each level after oldLevel up to and including newLevel: from 3
			// to 5 it gathers levels 4 and 5, and oldLevel equal to newLevel gives an empty list.
			for (var i = oldLevel + 1; i <= newLevel; i++)
			{
				var levelAchievement = AchievementData.GetLevelAchievement(i);
				if (levelAchievement == null)
				{
					// A missing level trips an assertion and adds nothing; the loop carries on
					// with the next level.
					WoFDebug.AssertFormatted(false, "No Achievement found for Level: {0}", i);
				}
				else if (levelAchievement.AchievementRewards != null)
				{
					levelUpAwards.AddRange(levelAchievement.AchievementRewards);
				}
			}

			return levelUpAwards;
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Called when we know the achievements have changed. Typically this occurs in two cases
		/// 1) API response contains achievements, and achievements differ from local copy
		/// 2) We made local changes and know they are valid and need to notify those that are interested
		/// </summary>
		public void FireAchievementsUpdatedEvent()
		{
			// The local player profile's level is synced before listeners are told, so they read
			// the new level from either source.
			if (PlayerProfileService.Instance.LocalPlayerProfile != null)
			{
				PlayerProfileService.Instance.LocalPlayerProfile.Player.Level = AchievementData.Level;
			}

			DomainEvents.Raise(new AchievementsUpdatedEvent(AchievementData));
		}

		//-------------------------------------------------------------------------------------
		private void AchievementsUpdated()
		{
			// Raising the event before saving means listeners see the change even though the disk
			// copy is written just after.
			FireAchievementsUpdatedEvent();
			PersistAchievements();
		}

		//-------------------------------------------------------------------------------------
		private void PersistAchievements()
		{
			// Writes the whole current response to the disk cache key that the constructor reads
			// at startup.
			DiskBasedCache.Set(WheelCacheKeys.AchievementKey, _achievementData.Value);
		}

		//-------------------------------------------------------------------------------------
		public void Reset()
		{
			// The null callback means clearing the data raises no event and leaves the disk cache
			// unchanged.
			_achievementData.SetValue(new AchievementResponse(), null);
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Handles the event of a round ending by tracking the achievements earned in the standard or bonus round.
		/// </summary>
		public void RoundHasEnded(ShowModel showModel, RoundBase round)
		{
			// Tutorial shows add no achievement progress.
			if (showModel.IsTutorial)
			{
				return;
			}

			var metrics = new Dictionary<string, int>();

			// Only standard and bonus rounds fill the metrics; any other round type passes an
			// empty dictionary on.
			if (round is StandardRoundModel)
			{
				AchievementTracker.TrackStandardRoundAchievements(showModel.DeviceHumanStandardRecord, metrics);
			}
			else if (round is BonusRound)
			{
				AchievementTracker.TrackBonusRoundAchievements(showModel.DeviceBonusRecord, round.Puzzle, metrics);
			}

			IncrementAndNotifyAchievementProgress(metrics);
		}

		//-------------------------------------------------------------------------------------
		public void ShowCreated()
		{
			// Starts a new per-show total; it must run before any turn, round or show end is
			// tracked, since IncrementAndNotifyAchievementProgress enumerates it.
			MetricsEarnedDuringShow = new Dictionary<string, int>();
		}

		//-------------------------------------------------------------------------------------
		public void WatchIncentAd(Achievement achievement, Action<bool> onComplete)
		{
			// The achievement is credited whatever happens with the ad: when no video is
			// available, when showing it fails, and when it finishes.
			if (AdsService.Instance.IsIncentivizedVideoAvaliable)
			{
                AdsService.Instance.ShowIncentivizedVideo(null, (string message) =>
                {
                    WoFDebug.LogError("[ADS] error showing incentivized video for achievements (onShowFailed(" + message + ")). Crediting anyway.");
                    ClaimAdAchievement(achievement, onComplete);
                },
                () =>
                {
                    ClaimAdAchievement(achievement, onComplete);
                }
                );
			}
			else
			{
				WoFDebug.LogError("[ADS] error showing incentivized video for achievements (IncentivizedLoaded = false). Crediting anyway.");
				ClaimAdAchievement(achievement,onComplete);
			}
		}

		//-------------------------------------------------------------------------------------
		void ClaimAdAchievement(Achievement achievement, Action<bool> onComplete)
		{
			// Queues the claim locally, reports success and loads the next ad; the claim reaches
			// the server later through ClaimPendingAchievements.
			QueueClaimAchievement(achievement.Metric,achievement.Id);
			onComplete.SafeCall(true);
			AdsService.Instance.LoadIncentivizedAd();
		}

		//-------------------------------------------------------------------------------------
		public void Handle(StatsUpdatedEvent evt)
		{
			// Progress is recomputed from the main stats for main achievements and from the daily
			// stats for daily achievements.
			var achievements = AchievementTracker.SetProgresssFromStats(AchievementData.Achievements, evt.UserStats);
			var daily = AchievementTracker.SetProgresssFromStats(AchievementData.DailyAchievements, evt.UserDailyStats);
			foreach (var kvp in daily)
			{
				// Daily results are merged into the main results; an achievement in both takes its
				// daily value.
				achievements[kvp.Key] = kvp.Value;
			}
			NotifyAchievementProgress(achievements);
		}

		//-------------------------------------------------------------------------------------
		public void Handle(ShowEndEvent evt)
		{
			if (evt.ShowModel.IsTutorial)
			{
				return;
			}

			var allPuzzles = new Dictionary<int, Puzzle>();
			// Puzzles are keyed by id, so if both rounds share a puzzle id the bonus round's
			// puzzle is the one kept.
			if (evt.ShowModel.Show.StandardRound != null)
			{
				allPuzzles[evt.ShowModel.Show.StandardRound.Puzzle.PuzzleId] = evt.ShowModel.Show.StandardRound.Puzzle;
			}
			if (evt.ShowModel.Show.BonusRound != null)
			{
				allPuzzles[evt.ShowModel.Show.BonusRound.Puzzle.PuzzleId] = evt.ShowModel.Show.BonusRound.Puzzle;
			}

			var updatedAchievements = AchievementTracker.TrackShowAchievements(evt.Request, allPuzzles, UserService.Instance.DeviceUserDtoId);

			IncrementAndNotifyAchievementProgress(updatedAchievements);
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Track achievements for ones that can be earned on a spin by spin basis.
		/// </summary>
		public void EndTurn(Turn turn, RoundBase round)
		{
			// Tutorial and bot turns are skipped only in standard rounds; turns in other round
			// types are always tracked.
			var standardRoundModel = round as StandardRoundModelBase;
			if (standardRoundModel != null)
			{
				if (standardRoundModel.IsTutorial || standardRoundModel.IsBotTurn)
				{
					return;
				}
			}

			var metrics = new Dictionary<string, int>();

			AchievementTracker.TrackTurnAchievements(turn, round.Puzzle, metrics);

			IncrementAndNotifyAchievementProgress(metrics);
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Given a collection of metric updates, determine which achievements need to be updated and then persist that change
		/// and notify the user.
		/// </summary>
		private void IncrementAndNotifyAchievementProgress(Dictionary<string, int> metrics)
		{
			// We copy local updates when we get achievement stats, so we do some inverting of them here.
			foreach (KeyValuePair<string, int> kvp in MetricsEarnedDuringShow)
			{
				// Subtracts what this show already applied, so a repeated total counts only its
				// new part. With 3 applied and 5 incoming, 2 is added; an incoming 3 is dropped as
				// already counted.
				if (metrics.ContainsKey(kvp.Key))
				{
					if (metrics[kvp.Key] == kvp.Value)
						metrics.Remove(kvp.Key);
					else
						metrics[kvp.Key] -= kvp.Value;
				}
			}
			// The remaining deltas are added to the per-show totals, so in the example the total
			// becomes 5.
			foreach (KeyValuePair<string, int> kvp in metrics)
			{
				if (!MetricsEarnedDuringShow.ContainsKey(kvp.Key))
					MetricsEarnedDuringShow[kvp.Key] = 0;
				MetricsEarnedDuringShow[kvp.Key] += kvp.Value;
			}

			var tracker = AchievementData.Achievements;
			// Only the main achievement collection is matched against these metrics; daily
			// achievements advance through stats updates instead.
			var achievements = AchievementTracker.DetermineAchievementProgress(tracker, AchievementTrackingMethod.ServerDetectsAndTracks, metrics);
			AchievementTracker.IncrementAchievementProgress(achievements);
			NotifyAchievementProgress(achievements);
		}

		//-------------------------------------------------------------------------------------
		private void NotifyAchievementProgress(Dictionary<Achievement, long> updatedAchievements)
		{
			// An empty update raises no events and skips the cache write.
			if (updatedAchievements.Count == 0)
			{
				return;
			}

			// Don't fire events if there's nothing to fire for.
			foreach (var kvp in updatedAchievements)
			{
				// Each event carries the new progress and the value passed in, which callers
				// supply as the previous progress.
				DomainEvents.Raise(new AchievementProgressMadeEvent(kvp.Key, kvp.Key.MetricProgress, kvp.Value));
				if (kvp.Key.Status == AchievementStatus.Complete)
				{
					// Each Complete achievement in the update sets the flag and is announced
					// again, even if it was already Complete before this call.
					HasNewAchievementsToShow = true;
					PresentAchievementUnlocked(kvp.Key);
				}
				if (kvp.Key.Scope == AchievementScope.Daily)
				{
					HasNewProgressOnDailyAchievements = true;
					if (kvp.Key.Status == AchievementStatus.Complete)
					{
						HasNewCompletedDailyAchievements = true;
					}
					
					if (PreviousDailyAchievementsProgress == null)
					{
						PreviousDailyAchievementsProgress = new Dictionary<Achievement, long>();
					}
					
					//帮助记录未更新之前的每日成就的进度，因为后面SetProgresssFromStats会计算阈值，
					//如果初始进度设置过于靠后，会导致因进度超出新阈值而无法正确设定完成状态 因为是历史的数据，新的会被覆盖掉
					//记录首次的进度
					if (PreviousDailyAchievementsProgress.All(achievement => achievement.Key.Id != kvp.Key.Id))
					{
						// Only the first recorded progress for an achievement id is kept; later
						// updates for the same id leave it unchanged.
						PreviousDailyAchievementsProgress[kvp.Key] = kvp.Value;
					}
				}
			}
			// One event and one cache write cover the whole batch.
			AchievementsUpdated();
		}

		//-------------------------------------------------------------------------------------
		private void PresentAchievementUnlocked(Achievement achievement)
		{
			AnalyticsService.Instance.TrackAchievement(achievement);
			UIService.Instance.ToastAchievementBanner(achievement);
			DomainEvents.Raise(new AchievementCompleteEvent(achievement));
		}

		//-------------------------------------------------------------------------------------
		public void Handle(ApplicationLostFocusEvent evt)
		{
			// Losing focus sends any pending claims.
			ClaimPendingAchievements();
		}

		//-------------------------------------------------------------------------------------
		public void Handle(UserLoggedOutEvent evt)
		{
			// Logging out clears the in-memory achievement state but leaves the disk cache
			// untouched.
			Reset();
		}

		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Updates achievements after the player changes their name successfully.
		/// </summary>
		public void Handle(UserInfoUpdatedEvent evt)
		{
			// Counts as a name change only when the display name is set and is not "Guest".
			if (evt.User.DisplayName != null && evt.User.DisplayName != "Guest")
			{
				// The first meta achievement for the "server.HasChangedName" metric is taken; it
				// only advances while Incomplete, so repeated renames add progress once.
				var achievement = AchievementData.Achievements.FindMeta("server.HasChangedName", m => true);
				if (achievement != null && achievement.Status == AchievementStatus.Incomplete)
				{
					// Advances the achievement by one step and notifies listeners like any other
					// progress.
					var achievements = new Dictionary<Achievement, long> { { achievement, 1 } };
					AchievementTracker.IncrementAchievementProgress(achievements);
					NotifyAchievementProgress(achievements);
				}
			}
		}
	}
}
