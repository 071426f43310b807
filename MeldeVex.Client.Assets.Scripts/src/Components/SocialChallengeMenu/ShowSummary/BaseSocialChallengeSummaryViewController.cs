/*
 * Serves as the base controller for social challenge summaries and reads all game data by casting
 * the inherited ShowResult to SocialChallengeShowResult. Players are ordered with the device
 * player first and the opponent second, and the view's avatar collection follows that order.
 * ViewDidLoad completes a tutorial prompt, sets every avatar to a zero money score, then
 * overwrites each avatar with its round score. Several inherited hooks (show progress, progress
 * bar, screen animation) are left empty, so subclasses drive the sequencing. They use NeedSkip and
 * SkipButtonPressedHandler to cut animations short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.Results;
using MeldeVex.Client.Assets.Scripts.Components.Summaries;
using MeldeVex.Client.Assets.Scripts.Components.Summaries.Components;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Common.Models.TurnBasedAsync;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.ShowSummary
{
    public abstract class BaseSocialChallengeSummaryViewController : ShowSummaryViewController
    {
        protected override string GotoBonusPrefabName { get { return "SocialChallengeGotoBonusView"; } }

        /// <summary>
        /// The cast throws InvalidCastException if ShowResult holds any other result type.
        /// </summary>
        protected StandardRound RoundToSummarize { get { return ((SocialChallengeShowResult)ShowResult).TurnBasedGame.Round; } }

        /// <summary>
        /// A new list is built on every get, with the device player at index 0 and the opponent at
        /// index 1.
        /// </summary>
        protected List<Player> PlayersForSummary
        {
            get
            {
                SocialChallengeShowResult socialChallengeShowResult = (SocialChallengeShowResult)ShowResult;
                TurnBasedGame turnBasedGame = socialChallengeShowResult.TurnBasedGame;
                List<Player> actualPlayersOrder = new List<Player>()
                {
                    turnBasedGame.Players[turnBasedGame.GetDevicePlayerIndex()],
                    turnBasedGame.Players[turnBasedGame.GetOpponentPlayerIndex()]
                };
                return actualPlayersOrder;
            }
        }

        /// <summary>
        /// Uses the same indices as PlayersForSummary, typed as TurnBasedPlayer, so elements of
        /// Players must be assignable to both types.
        /// </summary>
        protected List<TurnBasedPlayer> TurnBasedPlayersForSummary
        {
            get
            {
                SocialChallengeShowResult socialChallengeShowResult = (SocialChallengeShowResult)ShowResult;
                TurnBasedGame turnBasedGame = socialChallengeShowResult.TurnBasedGame;
                List<TurnBasedPlayer> actualPlayersOrder = new List<TurnBasedPlayer>()
                {
                    turnBasedGame.Players[turnBasedGame.GetDevicePlayerIndex()],
                    turnBasedGame.Players[turnBasedGame.GetOpponentPlayerIndex()]
                };
                return actualPlayersOrder;
            }
        }

        protected TurnBasedPlayer Player1ForSummary
        {
            get
            {
                SocialChallengeShowResult socialChallengeShowResult = (SocialChallengeShowResult)ShowResult;
                TurnBasedGame turnBasedGame = socialChallengeShowResult.TurnBasedGame;
                return turnBasedGame.Players[turnBasedGame.GetDevicePlayerIndex()];
            }
        }

        protected TurnBasedPlayer Player2ForSummary
        {
            get
            {
                SocialChallengeShowResult socialChallengeShowResult = (SocialChallengeShowResult)ShowResult;
                TurnBasedGame turnBasedGame = socialChallengeShowResult.TurnBasedGame;
                return turnBasedGame.Players[turnBasedGame.GetOpponentPlayerIndex()];
            }
        }

        protected override bool UseProgressBar { get { return false; } }

        public TurnBasedGame TurnBasedGame { get { return ((SocialChallengeShowResult)ShowResult).TurnBasedGame; } }

        /// <summary>
        /// Only SkipButtonPressedHandler sets this, and nothing here clears it; subclasses read it
        /// to jump to the end of their steps.
        /// </summary>
        protected bool NeedSkip { get; set; }

        protected BaseSocialChallengeSummaryViewController()
        {

        }

        public void Init(SocialChallengeShowResult showResult, List<Player> playerOrder, Action<bool> onComplete,
            Action gotoBonusClosedCallback = null, Action gotoBonusQuittedCallback = null, bool isDebugShowResult = false)
        {
            // Set before base.Init, so the flag is already in place while base initialisation
            // runs.
            IsDebugShowResult = isDebugShowResult;

            base.Init(showResult, playerOrder, onComplete, gotoBonusClosedCallback, gotoBonusQuittedCallback);
        }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Reaching this summary counts as completing the first social summary tutorial prompt.
            TutorialService.Instance.CompletePrompt(TutorialPrompt.CompletedFirstSocialSummary, true, false);

            List<Player> players = PlayersForSummary;
            InitPlayers(players);

            // Each avatar is found by UserId, switched to money display and reset to a
            // dollar-formatted zero.
            foreach (SummaryPlayerAvatarViewController avatarViewController in players.Select(player => SummaryPlayerAvatarCollection.GetPlayerAvatar(player.UserId)))
            {
                avatarViewController.IsScoreMoney = true;
                avatarViewController.SetScore(0.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.DollarSign), 0);
            }

            // These calls then replace the zero with the round score and the head-to-head icon
            // when the player has a round.
            SetupStartingScoreForPlayerAvatar(Player1ForSummary);
            SetupStartingScoreForPlayerAvatar(Player2ForSummary);
        }

        protected void SetupStartingScoreForPlayerAvatar(TurnBasedPlayer player)
        {
            // With no player or no round, the avatar keeps the zero score set in ViewDidLoad.
            if (player == null || player.Round == null)
                return;

            string iconName = "h2h_currency_icon_medium";
            // The round bonus is excluded here; with Round.Score 1500 and a bonus of 500, the
            // avatar shows 1500, and passing true would give 2000.
            int score = ScoreForCurrentRoundSummary(player, false);
            // The symbol is None because the icon set below shows the currency.
            string scoreString = score.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.None);

            SummaryPlayerAvatarViewController avatar = SummaryPlayerAvatarCollection.GetPlayerAvatar(player.UserId);
            avatar.ScoreIconSpriteName = iconName;
            avatar.SetScore(scoreString, score);
        }

        protected int ScoreForCurrentRoundSummary(TurnBasedPlayer player, bool includeRoundBonus)
        {
            WoFDebug.AssertFormatted(player.Round != null, "Trying to access round summary for player but it is null :(");

            // If Round is null, this dereference fails after the assert.
            return player.Round.Score + (includeRoundBonus ? player.GetBonusForRound() : 0);
        }

        protected override string GetPreviousPuzzleAnswer()
        {
            return RoundToSummarize.Puzzle.Answer;
        }

        protected override string GetPreviousRoundTitle()
        {
            return RoundToSummarize.Puzzle.PuzzleType.GetRoundTitle();
        }

        protected override void InitShowProgress()
        {

        }

        protected override void ContinueButtonHandler(object sender, EventArgs eventArgs)
        {
            // Continuing always dismisses with true.
            ViewDismissedCallback.SafeCall(true);
        }

        protected override IEnumerator Co_AnimateScreen()
        {
            yield break;
        }

        protected void SkipButtonPressedHandler(object sender, EventArgs args)
        {
            // The flag is set first, so sequences waiting on other coroutines can also see the
            // skip; only the tracked screen coroutine is skipped directly.
            NeedSkip = true;
            if (AnimateScreenSkippableCoroutine != null)
            {
                AnimateScreenSkippableCoroutine.Skip();
            }
        }

        protected ISkippableCoroutineEnumerator AnimatePlayerAvatarIntro(int index, bool showMoney)
        {
            return this.StartSkippableCoroutine(Co_AnimatePlayerAvatarIntro(index, showMoney));
        }

        /// <summary>
        /// Index refers to the avatar collection's order; only the visibility transition is
        /// awaited, and the money reveal is not waited on.
        /// </summary>
        private IEnumerator Co_AnimatePlayerAvatarIntro(int index, bool showMoney)
        {
            SkippableWaitForCallbacks skippableWait = new SkippableWaitForCallbacks();

            SummaryPlayerAvatarViewController avatar = SummaryPlayerAvatarCollection[index];
            avatar.SetViewIsVisible(true, true, skippableWait.AddCallback());

            if (showMoney)
                avatar.SetScoreVisible(true, true);

            yield return skippableWait;
        }

        protected override IEnumerator Co_UpdateShowProgressBar()
        {
            yield break;
        }
    }
}
