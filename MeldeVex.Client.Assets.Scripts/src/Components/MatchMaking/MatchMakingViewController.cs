/*
 * Controller for the matchmaking screen. Init stores the show name and type and clears the
 * players-found flag, and it must run before the view loads. ViewDidLoad sets up the view, a
 * loading animation and, for shows with a gift box, a win streak panel. PlayersSet builds the
 * avatar collection and starts the view's reveal coroutine with AnimateInMatchMakingPlayer as its
 * readiness check. The view's PlayersFound event leads to CloseMatchMakingMenu. Music starts on
 * appear, and on ViewWillDisappear it stops and the event is unsubscribed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.Summaries.Components;
using MeldeVex.Client.Assets.Scripts.Components.WinStreak;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Components.LoadingAnimation;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.MatchMaking
{
	public class MatchMakingViewController : ViewController
	{
		#region Events

		public event EventHandler CloseMatchMakingMenu;

		#endregion Events

	    #region ViewController

		protected override void ViewDidLoad()
		{
			var matchMakingView = GetView<MatchMakingView>();
			matchMakingView.Init(ShowName);

			// The loading animation sits under the view's anchor and is shown once the view
			// becomes visible; the first avatar revealed hides it.
			LoadingAnimationVC = this.InstantiateChildUiViewController<LoadingAnimationViewController>(matchMakingView.LoadingAnimAnchor.transform, false);
			LoadingAnimationVC.SetParentWidget(matchMakingView.LoadingAnimAnchor, 0);
			
			// Win Streak
			if (ShowType.HasGiftBox())
			{
				// Streak mechanics are requested at high priority with a null callback. The streak
				// panel is created with no parent and then added under the win streak anchor, and
				// its second Init argument is true only for daily puzzles.
				GiftBoxService.Instance.GetStreakMechanics(null, NetworkRequestPriority.High);
				WinStreakVC = ViewControllerExtensions.InstantiateUiViewController<WinStreakViewController>(null, true);
    			WinStreakVC.Init(null, ShowType == ShowType.DailyPuzzle);
                AddChild(WinStreakVC, matchMakingView.WinStreakAnchor);
			}
		}

		protected override void ViewDidBecomeVisible()
		{
			LoadingAnimationVC.SetViewIsVisible(true);
			UIService.Instance.HideActivityIndicator();
		}
		
		protected override void ViewDidAppear()
		{
			var view = GetView<MatchMakingView>();
			view.PlayersFound += PlayersFoundHandler;
			
			AudioManager.Instance.PlayMusic(AudioClipName.Tracks.Matchmaking, true);
			PatAudioManager.Instance.PlayAudio(PatAudioClip.Show.Matchmaking.Start);
			// On the first social challenge, closing waits for the tutorial prompt. Whichever
			// finishes last, the prompt or the player search, closes the menu.
			if (ShowType == ShowType.SocialChallenge &&
			    TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.EnteredSocialMatchMaking) == false)
			{
				TutorialService.Instance.ShowPrompt("Tut_ShowSocialMatchMaking", () =>
				{
					if (IsPlayersFound)
					{
						CloseMatchMakingMenu.InvokeIfNotNull(this);
					}

					TutorialService.Instance.CompletePrompt(TutorialPrompt.EnteredSocialMatchMaking);
				});
			}
		}
		
		protected override void ViewWillDisappear()
		{
			var view = GetView<MatchMakingView>();
			view.PlayersFound -= PlayersFoundHandler;
			
			AudioManager.Instance.StopMusic(AudioClipName.Tracks.Matchmaking);
		}
		#endregion ViewController
		
		#region Init

		/// <summary>
		/// World tour and tournament use the same prefab name; social challenges use a different
		/// one.
		/// </summary>
		public static readonly string WorldTourMatchMakingPrefab = "MatchMakingView";
		public static readonly string TournamentMatchMakingPrefab = "MatchMakingView";
		public static readonly string SocialChallengeMatchMakingPrefab = "MatchMakingFriendGamesView";
		
        private string ShowName { get; set; }
        private ShowType ShowType { get; set; }
		/// <summary>
		/// ViewDidLoad reads ShowName and ShowType, so this must come first. Clearing
		/// IsPlayersFound drops the result of any earlier search.
		/// </summary>
		public void Init(string showName, ShowType showType)
		{
			ShowName = showName;
			ShowType = showType;
			IsPlayersFound = false;
		}

		/// <summary>
		/// The avatar collection is built before the coroutine starts, because its callback indexes
		/// that collection for indices 0 to players.Count - 1.
		/// </summary>
		public void PlayersSet(List<Player> players)
		{
			var view = GetView<MatchMakingView>();
            List<Transform> playerSpawnContainers = view.PlayerSpawnContainers;

            SpawnPlayerPrefabs(players, playerSpawnContainers);
			view.RandomlyLoadPlayers(players.Count, AnimateInMatchMakingPlayer);
		}

        private SummaryPlayerAvatarCollection SummaryPlayerAvatarCollection { get; set; }
        private LoadingAnimationViewController LoadingAnimationVC { get; set; }

	    public void SetCurrentStreakLevel(int streakLevel)
	    {
	        // Does nothing for shows without a gift box, since no streak panel was created for
	        // them.
	        if (WinStreakVC != null)
            {
	            WinStreakVC.SetStreakLevel(streakLevel);
	        }
	    }

        private WinStreakViewController WinStreakVC { get; set; }
		private bool IsPlayersFound { get; set; }

		private void SpawnPlayerPrefabs(List<Player> players, List<Transform> playerSpawnContainers)
		{
            SummaryPlayerAvatarCollection = new SummaryPlayerAvatarCollection(players, playerSpawnContainers, this);
		}

		/// <summary>
		/// Returns true only once the avatar at index has been retrieved, and only then reveals it
		/// and plays the avatar sound. The view keeps polling the same index, so a false result
		/// simply means another try. An avatar that never arrives before the cap stays hidden.
		/// </summary>
		private bool AnimateInMatchMakingPlayer(int index)
		{
			WoFDebug.Assert((index <= SummaryPlayerAvatarCollection.Count - 1),
				"Index " + index + " is out of range for MatchMakingPlayerVCs!");

            bool animated = SummaryPlayerAvatarCollection[index].IsAvatarRetrieved;
            if (animated)
            {
                LoadingAnimationVC.SetViewIsVisible(false);
			    SummaryPlayerAvatarCollection[index].SetViewIsVisible(true);
				AudioManager.Instance.PlaySound(AudioClipName.Effects.RoundSummariesAvatar);
            }

			return animated;
		}
		
		void PlayersFoundHandler (object sender, EventArgs args)
		{
			// Recorded before the social-challenge check so that the tutorial prompt callback can
			// see the search already finished.
			IsPlayersFound = true;
			// For a social challenge, the menu does not close until the tutorial prompt has been
			// completed; the prompt's callback closes it instead.
			if (ShowType == ShowType.SocialChallenge)
			{
				if (TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.EnteredSocialMatchMaking))
				{
					CloseMatchMakingMenu.InvokeIfNotNull(this);
				}
			}
			else
			{
				CloseMatchMakingMenu.InvokeIfNotNull(this);
			}
		}

		#endregion Init
	}
}
