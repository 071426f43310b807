/*
 * Displays a tournament's leaderboard screen: the title, countdown, prize slots, next-reward panel
 * and tabs, and turns its button clicks into internal events. Init must run before any click can
 * be reported, because it wires each button to a private handler that raises the matching event. A
 * controller subscribes to those events and pushes data back through the write-only properties and
 * Set methods. The view keeps no tournament state beyond what its labels, sprites and button
 * states show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Tournaments;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
	public class TournamentLeaderboardsView : View
	{
		[SerializeField] private UILabel _tournamentTitle;
		[SerializeField] private UILabel _tournamentTimer;
		
		/// <summary>
		/// Paired with _prizesQuantity by index. SetPrizes sizes its loop on _prizesQuantity, so
		/// this list needs at least as many entries.
		/// </summary>
		[SerializeField] private List<UISprite> _prizesSprite;
		[SerializeField] private List<UILabel> _prizesQuantity;

		// next prize
		[SerializeField] private UIWidget _nextRewardHeaderContainer;
		[SerializeField] private UIWidget _nextRewardContainer;
		[SerializeField] private UISprite _nextRewardSprite;
		[SerializeField] private UILabel _yourRankLabel;
		[SerializeField] private UILabel _nextRankLabel;
		[SerializeField] private UILabel _nextRewardQuantity;
		[SerializeField] private UILabel _maxRewardReached;

		// animatic
		[SerializeField] private AnimaticCollection _animaticCollection;

		// Tabs
		[SerializeField] private List<UIButton> _tabs;
		[SerializeField] private UIButton _rewardsButton;
		[SerializeField] private UIButton _yourRankButton;
		[SerializeField] private UIButton _topRanksButton;

		// leaderboard scroll view container
		[SerializeField] public Transform ScrollViewSpawnContainer;

		// play button
		[SerializeField] private TournamentEntryScreen.TournamentPlayButton _playButton;

		/// <summary>
		/// The values double as indexes into _tabs (Global is 0, Buddy is 1), so the inspector
		/// order of _tabs must follow them.
		/// </summary>
		public enum LeaderboardTab
		{
			Global,
			Buddy
		}

		internal event EventHandler BackButtonPressed;
		internal event EventHandler GlobalTabButtonPressed;
		internal event EventHandler FriendsTabButtonPressed;
		internal event EventHandler RewardsButtonPressed;
		internal event EventHandler YourRankButtonPressed;
		internal event EventHandler TopRanksButtonPressed;
		internal event EventHandler PlayButtonPressed;

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Respond; }
		}

		internal List<UIButton> Tabs
		{
			get { return _tabs; }
		}

		internal PurchaseButton PlayButton
		{
			get { return _playButton; }
		}

		/// <summary>
		/// Write-only, and the title is shown upper-cased: "Spring Cup" appears as "SPRING CUP".
		/// </summary>
		internal string TournamentTitle
		{
			set { _tournamentTitle.text = value.ToUpper(); }
		}

		/// <summary>
		/// Write-only. A null rank shows "--" and disables the your-rank button, so the player
		/// cannot jump to a position they do not have.
		/// </summary>
		internal long? PlayerRank
		{
			set
			{
				_yourRankLabel.text = value.HasValue ? value.Value.RankFormat(false) : "--";
				_yourRankButton.isEnabled = value.HasValue;
			}
		}

		/// <summary>
		/// Sets the base depth to zero and hooks each tab and button to its forwarding handler.
		/// Tabs are looked up by their LeaderboardTab index.
		/// </summary>
		internal void Init()
		{
			BaseDepth = 0;
			_tabs[(int) LeaderboardTab.Global].RegisterOnClickDelegateIfButtonNotNull(OnGlobalTabButtonPressed);
			_tabs[(int) LeaderboardTab.Buddy].RegisterOnClickDelegateIfButtonNotNull(OnFriendsTabButtonPressed);
			_rewardsButton.RegisterOnClickDelegateIfButtonNotNull(OnRewardsButtonPressed);
			_yourRankButton.RegisterOnClickDelegateIfButtonNotNull(OnYourRankButtonPressed);
			_topRanksButton.RegisterOnClickDelegateIfButtonNotNull(OnTopRanksButtonPressed);
			_playButton.Button.RegisterOnClickDelegateIfButtonNotNull(OnPlayButtonPressed);
		}

		internal void SetTournamentTimer(string formattedTime)
		{
			_tournamentTimer.text = formattedTime;
		}

		/// <summary>
		/// Fills prize slot i from rankPrizes[i], showing only the first prize of each rank. With 3
		/// slots, a list of 2 ranks changes nothing, while a list of 5 fills slots 0 to 2 and
		/// ignores the rest. A rank with no prizes leaves its slot as it was.
		/// </summary>
		internal void SetPrizes(List<TournamentRankPrize> rankPrizes)
		{
			var numberOfPrizeSlots = _prizesQuantity.Count;
			if (!rankPrizes.IsNullOrEmpty() && (rankPrizes.Count >= numberOfPrizeSlots))
			{
				for (var i = 0; i < numberOfPrizeSlots; i++)
				{
					var rankPrize = rankPrizes[i];

					if (rankPrize.Prizes.IsNullOrEmpty())
					{
						continue;
					}

					// Prizes should be sorted on the server!
					var prize = rankPrize.Prizes[0];
					_prizesQuantity[i].text = prize.PrizeQuantityFormat();
					_prizesSprite[i].spriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(prize.CommodityKey);
				}
			}
		}

		/// <summary>
		/// Shows the next reward to unlock, or the max-reward label when there is none. The label
		/// and the two next-reward containers are toggled in opposite directions, so only one of
		/// the two states is visible after the call.
		/// </summary>
		internal void SetRanks(PrizeRankStanding prizeRankStanding)
		{
			// for when you've reached the max rank and there's no next rank
			if ((prizeRankStanding == null) || (prizeRankStanding.RankPrize == null) || prizeRankStanding.RankPrize.Prizes.IsNullOrEmpty())
			{
				_maxRewardReached.gameObject.Activate();
				GameObjectExtensions.Deactivate(_nextRewardHeaderContainer.gameObject, _nextRewardContainer.gameObject);
				return;
			}

			var nextPrize = prizeRankStanding.RankPrize.Prizes[0];

			_maxRewardReached.gameObject.Deactivate();
			GameObjectExtensions.Activate(_nextRewardHeaderContainer.gameObject, _nextRewardContainer.gameObject);

			_nextRankLabel.text = prizeRankStanding.RankPrize.GetFormattedRankThreshold();
			_nextRewardQuantity.text = nextPrize.PrizeQuantityFormat();
			_nextRewardSprite.spriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(nextPrize.CommodityKey);
		}

		public override ISkippableIntroOutro IntroOutroAnimation
		{
			get { return _animaticCollection; }
		}

		/// <summary>
		/// Hides the countdown once entry closes and lets the play button switch to its closed
		/// state. Passing false shows the timer again.
		/// </summary>
		internal void SetTournamentEntryClosed(bool ended)
		{
			_tournamentTimer.gameObject.SafeSetActive(!ended);
			_playButton.SetEntryClosed(ended);
		}

		internal void UpdateTournamentEntryClosedLabel(int minutes)
		{
			_playButton.UpdateEntryTimerLabel(minutes);
		}

		/// <summary>
		/// Each On...Pressed handler only raises its event, so a click with no subscriber does
		/// nothing.
		/// </summary>
		private void OnGlobalTabButtonPressed()
		{
			GlobalTabButtonPressed.InvokeIfNotNull(this);
		}

		private void OnFriendsTabButtonPressed()
		{
			FriendsTabButtonPressed.InvokeIfNotNull(this);
		}

		private void OnTopRanksButtonPressed()
		{
			TopRanksButtonPressed.InvokeIfNotNull(this);
		}

		private void OnYourRankButtonPressed()
		{
			YourRankButtonPressed.InvokeIfNotNull(this);
		}

		private void OnRewardsButtonPressed()
		{
			RewardsButtonPressed.InvokeIfNotNull(this);
		}

		private void OnPlayButtonPressed()
		{
		    PlayButtonPressed.InvokeIfNotNull(this);
		}

		/// <summary>
		/// Shows or hides both rank-jump buttons together.
		/// </summary>
		internal void SetRankButtonsVisible(bool show)
		{
			_yourRankButton.SafeSetActive(show);
			_topRanksButton.SafeSetActive(show);
		}

		/// <summary>
		/// Reached because HardwareBackButtonResponse is Respond. It only raises BackButtonPressed,
		/// leaving navigation to the subscriber.
		/// </summary>
		public override void OnBackButtonPressed()
		{
			BackButtonPressed.InvokeIfNotNull(this);
		}
	}
}
