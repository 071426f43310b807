/*
 * Plays the level-up stage of a reward summary as nested coroutines, each started on
 * CoroutineExecutor and awaited before the next begins. Co_AdditionalSequence gates everything on
 * Config.AllowLevelUpDialogues, then may run the first-show tutorial step, presents rewards per
 * level gained, and finally handles a level gate unlock. All steps read Config.LevelUpInfo, which
 * must be set beforehand; the tutorial step replaces it, and the later steps see the replaced
 * value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
	public partial class ShowRewardLevelUpSequence : ShowRewardBaseSequence
	{
		public ShowRewardLevelUpSequence(ShowRewardConfig config) : base(config)
		{

		}

		public virtual IEnumerator Co_AdditionalSequence()
		{
			WoFDebug.Assert(Config.LevelUpInfo != null, "Somehow LevelUpInfo did not get set!");
			if (Config.AllowLevelUpDialogues)
			{
				bool shouldPresentLevelUpRewards = Config.ShouldPresentLevelUpRewards;

				// Before the second show the tutorial step handles the level up, so the generic
				// level-up reward presentation is suppressed.
				if (!TutorialService.Instance.AfterSecondShow) // Level ups for the first show before a destination are handled by finishing the tutorial
				{
					shouldPresentLevelUpRewards = false;
					yield return CoroutineExecutor.StartCoroutine(Co_TutorialFirstShowJustCompleted());
				}

				yield return CoroutineExecutor.StartCoroutine(Co_LevelSequence(shouldPresentLevelUpRewards));
				// Config.LevelUpInfo is read here, after the tutorial step may have replaced it.
				yield return CoroutineExecutor.StartCoroutine(Co_UnlockLevelGate(Config.LevelUpInfo));
			}
		}

		private IEnumerator Co_TutorialFirstShowJustCompleted()
		{
			// Takes the larger of the earned XP and the tutorial's required XP, so the rebuilt
			// LevelUpInfo reaches that level; e.g. 40 earned and 100 required gives 100.
			var overrideRewardXp = Math.Max(Config.LevelUpInfo.RewardXp.Count, TutorialService.Instance.GetRequiredXpForPreShowFinishedLevel());
			// Fake prize with correct amount to be legit for AchievementService.GetLevelUpInfo(). Note: We must clear LevelUpInfo at the end of the RewardSummary since we are breaking our promise to AchievementService.
			Config.LevelUpInfo = AchievementService.Instance.GetLevelUpInfo(new List<Prize>{ new Prize(CommodityKeys.XP, overrideRewardXp) }, false);
			yield return CoEx.YieldForCallback(CoroutineExecutor, TutorialService.Instance.LevelUpToFirstLocation);
		}

		/// <summary>
		/// Presents the level-up rewards, one group per level gained, when they are to be
		/// presented; otherwise nothing runs.
		/// </summary>
		private IEnumerator Co_LevelSequence(bool shouldPresentLevelUpRewards)
		{
			if (!shouldPresentLevelUpRewards)
			{
				yield break;
			}

			var levelUpInfo = Config.LevelUpInfo;
			var rewards = new List<List<AchievementReward>>();
			// Builds one reward group per level gained: OldLevel 3 and NewLevel 5 yield groups for
			// 3 to 4 and 4 to 5.
			for (var level = levelUpInfo.OldLevel + 1; level <= levelUpInfo.NewLevel; level++)
			{
				rewards.Add(AchievementService.Instance.GetLevelupRewards(level - 1, level));
			}

			yield return CoEx.YieldForCallback(CoroutineExecutor, onComplete => UIService.Instance.ShowLevelUpRewards(levelUpInfo.OldLevel, levelUpInfo.NewLevel, rewards, onComplete));
		}

		private IEnumerator Co_UnlockLevelGate(LevelUpInfo levelUpInfo)
		{
			if (levelUpInfo.ShouldUnlockLevelGate == false)
			{
				yield break;
			}
			WoFDebug.Log("***** Unlocked level gate for new location");
			// Each call waits for its callback, so the passport alert finishes before the
			// collectibles screen closes and the new-location sound plays.
			yield return CoEx.YieldForCallback<LocationInfo>(CoroutineExecutor, RewardService.Instance.ShowRedeemPassportAlert, Config.NewLocation);
			yield return CoEx.YieldForCallback(CoroutineExecutor, RewardService.Instance.CloseCollectiblesScreen);
			PatAudioManager.Instance.PlayAudio(PatAudioClip.WorldTour.NewLocation);
			if (Config.WorldTourManager != null)
			{
				yield return CoEx.YieldForCallback<LevelUpInfo>(CoroutineExecutor, Config.WorldTourManager.RewardLevelUpSequenceComplete, Config.LevelUpInfo);
			}
		}
	}
}
