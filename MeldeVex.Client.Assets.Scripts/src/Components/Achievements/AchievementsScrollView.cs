/*
 * Scrollable list panel for one achievements tab, either main or daily missions. Init configures
 * the grid with a custom sort and sets which header parts show: a Google Play achievements button
 * on the main tab, or a reset timer on the daily tab. SetAchievements toggles the not-available
 * message from the collection's meta list and re-lays out the grid, while the timer methods update
 * the countdown text. OnSortAchievement orders grid entries with the timer entry first, then
 * ready-to-claim, incomplete and completed achievements, each group by Order.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Achievements;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
	public class AchievementsScrollView : View
	{
		/// <summary>
		/// Passed to the grid as smoothTweenStrength for its repositioning animation.
		/// </summary>
		private const float ScrollViewTweenStrength = 6;
		/// <summary>
		/// Id of the entry that the sort places ahead of every other entry.
		/// </summary>
		private const int DailyResetTimerAchievementId = -5000;

		internal event EventHandler GoogleAchievementButtonClicked;

		[SerializeField]
		private GameObject _timerContainer;
		[SerializeField]
		private GameObject _googleplayAchievementContainer;
		[SerializeField]
		private UIButton _googlePlayAchievementButton;
		[SerializeField]
		private UILabel _timerLabel;
		[SerializeField]
		private UIScrollView _scrollView;
		[SerializeField]
		private UIWidget _scrollViewContainer;
		[SerializeField]
		private GameObject _notAvailableContainer;
		[SerializeField]
		private AnimaticCollection _animaticCollection;

		[SerializeField]
		public UIGrid ScrollGrid;

		private AchievementsView.AchievementTabType AchievementTabType { get; set; }
		/// <summary>
		/// True only on the daily missions tab; it gates the timer and Google Play button logic.
		/// </summary>
		private bool IsTimedAchievements { get { return AchievementTabType == AchievementsView.AchievementTabType.DailyMissions; } }

		public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

		public void Init(AchievementsView.AchievementTabType achievementTabType, bool isGoogleLoggedIn)
		{
			AchievementTabType = achievementTabType;

			_scrollView.panel.depth = UISettings.BaseDepths.PlayerHeaderDepths.AchievementsScrollPanelDepth;
			ScrollGrid.sorting = UIGrid.Sorting.Custom;
			// The grid applies OnSortAchievement on every Reposition; with hideInactive off,
			// inactive entries still take grid slots.
			ScrollGrid.onCustomSort = OnSortAchievement;
			ScrollGrid.smoothTweenStrength = ScrollViewTweenStrength;
			ScrollGrid.hideInactive = false;
			// Both header containers start hidden, and the switch below turns on the one the tab
			// needs.
			_googleplayAchievementContainer.SafeDeactivate();
			_timerContainer.SafeDeactivate();

			_googlePlayAchievementButton.RegisterOnClickDelegateIfButtonNotNull(OnGoogleAchievementButtonClicked);

			switch (achievementTabType)
			{
				case AchievementsView.AchievementTabType.Main:
					_timerContainer.SafeDeactivate();
					UpdateGooglePlayAchievementButton(isGoogleLoggedIn);
					break;
				case AchievementsView.AchievementTabType.DailyMissions:
					_timerContainer.SafeActivate(); //Daily mission timer is dependent on server response
					break;
			}
		}

		internal void UpdateGooglePlayAchievementButton(bool isGoogleLoggedIn)
		{
			// The daily tab never shows the Google button, so login changes there leave the layout
			// unchanged.
			if (IsTimedAchievements)
			{
				return;
			}

			if (isGoogleLoggedIn)
			{
				_googleplayAchievementContainer.SafeActivate();
			}
			else
			{
				_googleplayAchievementContainer.SafeDeactivate();
				// Without the button, the scroll container is re-anchored so the list can extend
				// over the freed header space.
				SetAnchorToIgnoreHeaderContainer();
			}
		}

		/// <summary>
		/// Re-anchors the scroll container to this view, keeping its current left, bottom and right
		/// offsets but setting the top offset to 0. It then refreshes anchors from the container
		/// down to the scroll view and the grid, so the child rects pick up the new bounds in the
		/// same call.
		/// </summary>
		private void SetAnchorToIgnoreHeaderContainer()
		{
			var leftAnchor = _scrollViewContainer.leftAnchor;
			var bottomAnchor = _scrollViewContainer.bottomAnchor;
			var rightAnchor = _scrollViewContainer.rightAnchor;
			_scrollViewContainer.SetAnchor(gameObject, leftAnchor.absolute, bottomAnchor.absolute, rightAnchor.absolute, 0);

			_scrollViewContainer.UpdateAnchors();
			_scrollView.GetComponent<UIRect>().UpdateAnchors();
			ScrollGrid.GetComponent<UIRect>().UpdateAnchors();
		}

		public void SetAchievements(AchievementCollection achievementCollection)
		{
			// Availability depends only on the Meta list: null or empty shows the not-available
			// message, and on the daily tab also hides the timer.
			SetAchievementsAvailable(!achievementCollection.Meta.IsNullOrEmpty());

			ResetScrollView();
		}


		private void SetAchievementsAvailable(bool available)
		{
			_notAvailableContainer.SafeSetActive(!available);

			if (IsTimedAchievements)
			{
				_timerContainer.SafeSetActive(available);
			}
		}

		public void SetAchievementTimer(string timeRemaining)
		{
			// Activates the timer container on any tab, even if Init or SetAchievementsAvailable
			// hid it.
			if (_timerContainer.activeSelf == false)
			{
				_timerContainer.SetActive(true);
			}
			_timerLabel.text = timeRemaining;
		}

		public void OnTimerExpired()
		{
			// Re-lays out the grid and shows the not-available message; the timer container is
			// left as it is.
			ResetScrollView();
			_notAvailableContainer.SetActive(true);
		}

		public void ResetScrollView()
		{
			ScrollGrid.Reposition();
		}

		#region EventHandlers

		private void OnGoogleAchievementButtonClicked()
		{
			GoogleAchievementButtonClicked.InvokeIfNotNull(this);
		}

		#endregion

		public override ISkippableIntroOutro IntroOutroAnimation { get { return _animaticCollection; } }

		/// <summary>
		/// Comparison for the grid's custom sort, where a negative result puts A first. Entries
		/// with matching statuses compare by Order; otherwise ReadyForCompletion comes before
		/// Incomplete, which comes before Complete. Example: A Incomplete and B Complete gives -1,
		/// so A is placed first; A Incomplete and B ReadyForCompletion gives 1.
		/// </summary>
		private int OnSortAchievement(Transform transformA, Transform transformB)
		{
			// Each grid child is expected to hold an AchievementEntryView somewhere beneath it;
			// inactive children are included in the search.
			var componentA = transformA.GetComponentsInChildren<AchievementEntryView>(true)[0];
			var componentB = transformB.GetComponentsInChildren<AchievementEntryView>(true)[0];

			if (componentA == null || componentB == null)
			{
				WoFDebug.LogError("Cannot sort achievements because AchievementComponent not found. Should never happen!");
				return 0;
			}

			if (componentA.ActiveAchievement.Id == DailyResetTimerAchievementId ||
				componentB.ActiveAchievement.Id == DailyResetTimerAchievementId)
			{
				return componentB.ActiveAchievement.Id == DailyResetTimerAchievementId ? 1 : -1;
			}

			var statusA = componentA.ActiveAchievement.Status;
			var statusB = componentB.ActiveAchievement.Status;

			if (statusA == statusB)
			{
				return componentA.ActiveAchievement.Order.CompareTo(componentB.ActiveAchievement.Order);
			}

			if (statusA == AchievementStatus.ReadyForCompletion)
			{
				return -1;
			}
			if (statusA == AchievementStatus.Complete)
			{
				return 1;
			}
			if (statusA == AchievementStatus.Incomplete)
			{
				return statusB == AchievementStatus.ReadyForCompletion ? 1 : -1;
			}

			// Reached for status values other than the three handled above; the pair is then
			// treated as equal.
			WoFDebug.LogError("No Sort logic activated for achievement components. Did Achievement's Status enum change?");
			return 0;
		}
	}
}
