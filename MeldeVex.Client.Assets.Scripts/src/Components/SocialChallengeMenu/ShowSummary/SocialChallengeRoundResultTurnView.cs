/*
 * Shows the turn-count comparison between two players after a round, plus a turn bonus for whoever
 * used fewer turns. One of the two InitFor methods must run before PlayIntro; each sets
 * TurnWinner, which then decides the intro chain, the bonus animation and how skipping works.
 * PlayIntro chains the label animations through completion callbacks, and the matching SkipToEnd
 * methods follow the same branches. The Delay properties expose inspector timings for the caller
 * to pace the steps.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.ShowSummary
{
    public class SocialChallengeRoundResultTurnView : View
    {
        /// <summary>
        /// Player2UpNext marks the state where the opponent has not finished their turn yet.
        /// </summary>
        private enum TurnBonusWinner
        {
            Tie,
            Player1,
            Player2,
            Player2UpNext
        }

        [SerializeField] private SingleAnimation _p1TurnBonusWin;
        [SerializeField] private SingleAnimation _p2TurnBonusWin;

        [SerializeField] private UILabel _player1TurnCount;
        [SerializeField] private UIAnimation _player1TurnCountAnimation;
        [SerializeField] private UIAnimation _player1TurnLabelAnimation;

        [SerializeField] private UILabel _player2TurnCount;
        [SerializeField] private UIAnimation _player2TurnCountAnimation;
        [SerializeField] private UIAnimation _player2TurnLabelAnimation;

        [SerializeField] private UILabel _player1BonusAmount;
        [SerializeField] private UILabel _player2BonusAmount;
        [SerializeField] private UILabel _player2UpNextLabel;

        [SerializeField] private UIAnimation _rootAnimation;

        [SerializeField] private float _delayAfterPlayerTurnCounts;
        [SerializeField] private float _delayAfterTurnCount;
        [SerializeField] private float _delayAfterTurnAmount;
        [SerializeField] private float _delayAfterTurnAmountCountDuration;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        private TurnBonusWinner TurnWinner { get; set; }
        private bool Player2Resigned { get; set; }

        protected override void OnAwake()
        {
            // Counts and bonus labels start hidden and empty, so only the winner's bonus label
            // ever gets text.
            new MonoBehaviour[] { _player1TurnCount, _player2TurnCount, _player1BonusAmount, _player2BonusAmount }.SafeSetActive(false);

            _player1BonusAmount.text = string.Empty;
            _player2BonusAmount.text = string.Empty;
        }

        internal void InitForPlayerOneCompleted(int player1TurnCount, bool player2Resigned)
        {
            // Stored so PlayIntro can show "RESIGNED" instead of "UP NEXT".
            Player2Resigned = player2Resigned;

            _player1TurnCount.text = player1TurnCount.ToString();
            _player2UpNextLabel.text = "UP NEXT";

            // Player 2's count and label stay hidden while they are up next.
            _player2TurnCount.SafeDeactivate();
            _player2TurnLabelAnimation.SafeDeactivate();
            TurnWinner = TurnBonusWinner.Player2UpNext;
        }

        internal void InitForBothPlayersCompleted(int player1TurnCount, int player2TurnCount, int bonus)
        {
            _player1TurnCount.text = player1TurnCount.ToString();
            _player2TurnCount.text = player2TurnCount.ToString();
            _player2UpNextLabel.SafeDeactivate();

            // Fewer turns wins: 12 against 15 gives Player1, 15 against 12 gives Player2, and
            // equal counts give Tie, which sets no bonus text.
            if (player1TurnCount == player2TurnCount)
                TurnWinner = TurnBonusWinner.Tie;
            else if (player1TurnCount < player2TurnCount)
                TurnWinner = TurnBonusWinner.Player1;
            else
                TurnWinner = TurnBonusWinner.Player2;

            SetBonus(TurnWinner, bonus);
        }

        internal void PlayIntro(Action onComplete)
        {
            _player1TurnCount.gameObject.Activate();

            // Runs in order: player 1 count, player 1 label, then either the up-next label or
            // player 2's count and label. onComplete runs once, at the end of the chain.
            _player1TurnCountAnimation.PlayIntro(() =>
            {
                _player1TurnLabelAnimation.PlayIntro(() =>
                {
                    if (TurnWinner == TurnBonusWinner.Player2UpNext)
                    {
                        _player2UpNextLabel.SafeActivate();

                        if (Player2Resigned)
                            _player2UpNextLabel.text = "RESIGNED";
                        else
                            _player2UpNextLabel.text = "UP NEXT";
                    }
                    else
                        _player2TurnCount.gameObject.Activate();

                    // In the up-next case the chain ends right after player 1's label.
                    if (TurnWinner != TurnBonusWinner.Player2UpNext)
                        _player2TurnCountAnimation.PlayIntro(() =>
                        {
                            _player2TurnLabelAnimation.PlayIntro(onComplete);
                        });
                    else
                        onComplete.SafeCall();
                });
            });
        }

        internal void SkipToEndIntro()
        {
            _player1TurnCountAnimation.SkipToEndIntro();
            _player1TurnLabelAnimation.SkipToEndIntro();

            // Mirrors PlayIntro's branch, so player 2's animations are skipped only when they were
            // part of the intro.
            if (TurnWinner != TurnBonusWinner.Player2UpNext)
            {
                _player2TurnCountAnimation.SkipToEndIntro();
                _player2TurnLabelAnimation.SkipToEndIntro();
            }
        }

        internal void PlayTurnBonusAmountAnimation(Action onComplete)
        {
            // A tie has no bonus animation, so the step completes at once.
            if (TurnWinner == TurnBonusWinner.Tie)
            {
                onComplete.SafeCall();
                return;
            }

            switch (TurnWinner)
            {
                case TurnBonusWinner.Player1:
                    _p1TurnBonusWin.Play(onComplete);
                    break;
                case TurnBonusWinner.Player2:
                    _p2TurnBonusWin.Play(onComplete);
                    break;
            }
        }

        internal void SkipToEndTurnBonusAmountAnimation()
        {
            // Tie and up-next have no bonus animation to jump.
            switch (TurnWinner)
            {
                case TurnBonusWinner.Player1:
                    _p1TurnBonusWin.JumpToEnd();
                    break;
                case TurnBonusWinner.Player2:
                    _p2TurnBonusWin.JumpToEnd();
                    break;
            }
        }

        internal void PlayOutro(Action onComplete)
        {
            _rootAnimation.PlayOutro(onComplete);
        }

        private void SetBonus(TurnBonusWinner winner, int bonus)
        {
            // Produces text such as "<formatted bonus> Turn Bonus", with a dollar sign.
            string bonusText = string.Format("{0} Turn Bonus", bonus.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.DollarSign));

            // A tie leaves both bonus labels empty.
            if (winner == TurnBonusWinner.Player1)
                _player1BonusAmount.text = bonusText;
            else if (winner == TurnBonusWinner.Player2)
                _player2BonusAmount.text = bonusText;
        }

        internal float DelayAfterPlayerTurnCounts { get { return _delayAfterPlayerTurnCounts; } }

        internal float DelayAfterTurnCount { get { return _delayAfterTurnCount; } }

        internal float DelayAfterTurnAmount { get { return _delayAfterTurnAmount; } }

        internal float DelayAfterTurnAmountCountDuration { get { return _delayAfterTurnAmountCountDuration; } }
    }
}
