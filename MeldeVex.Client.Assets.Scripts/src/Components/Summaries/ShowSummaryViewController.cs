/*
 * Runs the end-of-show summary screen; subclasses supply the animation, the progress bar and the
 * player list. Init stores the result, player order and three callbacks, and ViewDidLoad then
 * fills the round title and puzzle answer from the last round. ViewDidAppear starts the subclass
 * animation as a skippable coroutine. When a subclass calls FinishAnimations, the progress bar
 * runs, the continue button animates in, and a press on it reports dismissal with false.
 * ShowGoToBonusView instead overlays a bonus-entry controller. Its start and quit events unhook
 * themselves, report whether the show is over, then run the matching stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Components.GotoBonus;
using MeldeVex.Client.Assets.Scripts.Components.Results;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.Summaries.Components;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Common;

// ReSharper disable once CheckNamespace
namespace MeldeVex.Client.Assets.Scripts.Components.Summaries {
	public abstract class ShowSummaryViewController : ViewController {
		/// <summary>
		/// When true, ViewDidLoad skips the check that a current show exists.
		/// </summary>
		protected bool IsDebugShowResult { get; set; }
		protected ShowResultBase ShowResult { get; set; }
		protected List<Player> PlayerOrder { get; set; }
		protected Action<bool> ViewDismissedCallback { get; set; }
		private Action GotoBonusClosedCallback { get; set; }
		private Action GotoBonusQuittedCallback { get; set; }
		protected SummaryPlayerAvatarCollection SummaryPlayerAvatarCollection { get; private set; }
		protected GotoBonusViewController GotoBonusVC { get; set; }
		protected SkippableCoroutine AnimateScreenSkippableCoroutine { get; set; }

		protected abstract bool UseProgressBar { get; }
		protected abstract IEnumerator Co_AnimateScreen();
		protected abstract IEnumerator Co_UpdateShowProgressBar();
		protected abstract void InitShowProgress();

		/// <summary>
		/// Passed unchanged to InstantiateUiViewController in ShowGoToBonusView, so a subclass that
		/// opens the bonus view must override it.
		/// </summary>
		protected virtual string GotoBonusPrefabName {
			get { return null; }
		}

		/// <summary>
		/// Must run before the view loads, because ViewDidLoad reads ShowResult.LastRound through
		/// the title and answer getters.
		/// </summary>
		public void Init (
				ShowResultBase result,
				List<Player> playerList,
				Action<bool> viewDismissedCallback,
				Action gotoBonusClosedCallback,
				Action gotoBonusQuittedCallback) {
			this.ShowResult = result;
			this.PlayerOrder = playerList;
			this.ViewDismissedCallback = viewDismissedCallback;
			this.GotoBonusClosedCallback = gotoBonusClosedCallback;
			this.GotoBonusQuittedCallback = gotoBonusQuittedCallback;
		}

		protected override void ViewDidLoad () {
			base.ViewDidLoad ();

			if (!this.IsDebugShowResult) {
				WoFDebug.Assert (
					ShowService.Instance.CurrentShow != null,
					"How is show null during show summary?"
				);
			}

			var summaryView = this.GetView<ShowSummaryView> ();
			// The flag is set on the view before InitShowProgress, so the view knows its layout
			// before subclass progress setup runs.
			summaryView.UseProgressBar = this.UseProgressBar;

			if (this.UseProgressBar) {
				this.InitShowProgress ();
			}

			summaryView.RoundOrGameType = GetPreviousRoundTitle ();
			summaryView.SummaryName = GetPreviousPuzzleAnswer ();
		}

		/// <summary>
		/// This is the only place SummaryPlayerAvatarCollection is assigned, so it stays null until
		/// a subclass calls this.
		/// </summary>
		protected void InitPlayers(List<Player> showPlayers) {
			var summaryView = this.GetView<ShowSummaryView>();

			this.SummaryPlayerAvatarCollection =
				new SummaryPlayerAvatarCollection(showPlayers, summaryView.PlayerResultsParent, this);
		}

		protected override void ViewDidAppear () {
			// The animation starts before the music swap. Both bonus tracks are stopped so the
			// looping summary track never overlaps them.
			AnimateScreen ();

			AudioManager.Instance.StopMusic (AudioClipName.Tracks.BonusEntryLoop);
			AudioManager.Instance.StopMusic (AudioClipName.Tracks.BonusWin);
			AudioManager.Instance.PlayMusic (AudioClipName.Tracks.RoundSummaryBackground, loop: true);
		}

		protected override void ViewWillDisappear () {
			ShowSummaryView view = this.GetView<ShowSummaryView> ();
			// Matches the subscription made at the end of Co_FinishAnimations; removing it here
			// keeps a press during the exit from dismissing twice.
			view.ButtonPressed -= ContinueButtonHandler;

			AudioManager.Instance.StopMusic (AudioClipName.Tracks.RoundSummaryBackground);
		}

		protected virtual void ContinueButtonHandler (object sender, EventArgs eventArgs) {
			CoEx.SafeCall (this.ViewDismissedCallback, false);
		}

		private void AnimateScreen () {
			this.AnimateScreenSkippableCoroutine =
				SkippableCoroutineHelper.StartSkippableCoroutine (
					this,
					this.Co_AnimateScreen ()
				);
		}

		protected void FinishAnimations (bool attachButtonHandlers = true) {
			// The coroutine runs on CoEx.Instance rather than on this component.
			CoEx.Instance.StartCoroutine (Co_FinishAnimations (attachButtonHandlers));
		}

		private IEnumerator Co_FinishAnimations (bool attachButtonHandlers) {
			if (this.UseProgressBar) {
				yield return CoEx.Instance.StartCoroutine (Co_UpdateShowProgressBar ());
			}

			var view = this.GetView<ShowSummaryView> ();

			float duration =
				view.AnimateActionButtonIn ();
			
			// The continue handler is attached only after the button's own animation time has
			// passed, so presses during the animation are not handled.
			yield return new WaitForSeconds (duration);

			if (attachButtonHandlers) {
				view.ButtonPressed += ContinueButtonHandler;
			}
		}

		/// <summary>
		/// Reports a floored interpolated value every frame. For example, with duration 2, going
		/// 0→100, after 0.5s it reports floor(100*0.25)=25. The last update happens on the frame
		/// that passes the duration, where the ratio is clamped to 1, so endValue is always
		/// reported last.
		/// </summary>
		protected IEnumerator Co_CountTo (float duration, int initialValue, int endValue, Action<int> onUpdate) {
			var delta = endValue - initialValue;
			var elapsedTime = 0f;

			while (elapsedTime <= duration) {
				elapsedTime += Time.deltaTime;
				onUpdate (Mathf.FloorToInt (initialValue + delta * Mathf.Min (elapsedTime / duration, 1f)));

				yield return 0;
			}
		}

		protected int GetPlayerIndexInRound (List<ResultPlayer> roundPlayers, int userID) {
			// Returns -1 when no player in the round has that user ID.
			return roundPlayers.FindIndex (p => p.UserId == userID);
		}

		protected virtual string GetPreviousRoundTitle() {
			var roundResult = this.ShowResult.LastRound;

			return roundResult.GetPuzzleType().GetRoundTitle();
		}

		protected virtual string GetPreviousPuzzleAnswer() {
			return this.ShowResult.LastRound.Puzzle.Answer;
		}

		protected void ShowGoToBonusView (bool isDebugRoundResult = false) {
			var view = this.GetView<ShowSummaryView>();
			// The action button and progress bar are hidden so only the bonus overlay takes input.
			view.ActionButtonVisible = false;
			view.UseProgressBar = false;

			var socialChallengShowResult = this.ShowResult as SocialChallengeShowResult;
			// turnBasedGame is non-null only for social-challenge results.
			var turnBasedGame = (socialChallengShowResult == null) ? null : socialChallengShowResult.TurnBasedGame;

			Cost entryCost;
			if (isDebugRoundResult) {
				// Debug runs use a zero-diamond cost instead of asking ShowService, which has no
				// current show in that mode.
				entryCost = new Cost("Diamonds", 0);
			} else {
				entryCost = ShowService.Instance.BonusRoundEntryCostForCurrentShow;
			}

			this.GotoBonusVC = ViewControllerExtensions.InstantiateUiViewController<GotoBonusViewController> (GotoBonusPrefabName);

			Action closeButtonPressedCallback = null;
			// A close callback exists only in debug mode, where closing ends the show; otherwise
			// null is passed.
			if (isDebugRoundResult) {
				closeButtonPressedCallback = () => this.RemoveGotoBonusAndDismissView (showOver: true);
			}
			// The first argument is whether the device player's rank is 0.
			this.GotoBonusVC.Init(ShowResult.DevicePlayerRank == 0, entryCost, turnBasedGame, closeButtonPressedCallback);
			this.GotoBonusVC.WentToBonusRound += GotoBonusStartRoundHandler;
			this.GotoBonusVC.QuitShow += GotoBonusQuitShowHandler;

			AddChild(this.GotoBonusVC);
		}

		private void GotoBonusStartRoundHandler (object sender, EventArgs args) {
			this.RemoveGotoBonusAndDismissView (showOver: false, onComplete: this.GotoBonusClosedCallback);
		}

		private void GotoBonusQuitShowHandler (object sender, EventArgs args) {
			// Quitting marks the show over unless the current show is a fast tournament.
			this.RemoveGotoBonusAndDismissView (showOver: !ShowService.Instance.CurrentShow.IsFastTournament, onComplete: this.GotoBonusQuittedCallback);
		}

		/// <summary>
		/// Handlers are removed first so a second event cannot fire this again. The dismissal
		/// callback then runs before onComplete.
		/// </summary>
		private void RemoveGotoBonusAndDismissView (bool showOver, Action onComplete = null) {
			this.GotoBonusVC.WentToBonusRound -= GotoBonusStartRoundHandler;
			this.GotoBonusVC.QuitShow -= GotoBonusQuitShowHandler;

			ViewDismissedCallback.SafeCall (showOver);
			onComplete.SafeCall();
		}
	}
}
