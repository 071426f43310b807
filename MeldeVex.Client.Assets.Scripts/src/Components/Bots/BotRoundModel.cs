/*
 * Holds per-player bot state for one round as counters and flags. The bot's turn logic updates
 * them through the Will/Did methods and reads them back through read-only properties. Round totals
 * (vowels, turns, bad wedges) grow for the object's whole lifetime. The per-turn good-spin flag
 * and good-vowel count are cleared by ResetForTurnStart or ResetGoodTurnState.
 */
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Common.Models.Shows;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Bots
{
    public class BotRoundModel
    {
        private readonly ShowOutcome _desiredOutcome;

        public BotRoundModel(int playerId)
        {
            PlayerId = playerId;
            GoodVowelsBoughtThisRound = 0;
            VowelsBoughtThisRound = 0;
            TurnsPlayed = 0;
            // Starts at -2 because the constructor's ResetForTurnStart call raises it to -1; each
            // later turn start adds one, so the second turn sees 0.
            TutorialGuessIndex = -2;
            BadWedgesLanded = 0;
            BadWedgeLastTurn = false;

            var currentShow = Singleton<ShowService>.Instance.CurrentShow.Show;

            _desiredOutcome = default(ShowOutcome);

            ResetForTurnStart();
        }

        public int PlayerId { get; private set; }

        public ShowOutcome DesiredOutcome
        {
            get { return _desiredOutcome; }
        }

        public bool GoodSpunThisTurn { get; private set; }

        public int GoodVowelsBoughtThisTurn { get; private set; }

        public int GoodVowelsBoughtThisRound { get; private set; }

        public int VowelsBoughtThisRound { get; private set; }

        public int TurnsPlayed { get; private set; }

        public int BadWedgesLanded { get; private set; }

        public int TutorialGuessIndex { get; private set; }
        
        public bool BadWedgeLastTurn { get; private set; }

        public void ResetForTurnStart()
        {
            GoodSpunThisTurn = false;
            GoodVowelsBoughtThisTurn = 0;
            TutorialGuessIndex++;
        }

        /// <summary>
        /// Clears the same per-turn fields as ResetForTurnStart but does not advance
        /// TutorialGuessIndex.
        /// </summary>
        public void ResetGoodTurnState()
        {
            GoodSpunThisTurn = false;
            GoodVowelsBoughtThisTurn = 0;
        }

        public void WillSpinGood(bool good)
        {
            GoodSpunThisTurn = good;
        }

        public void WillLandBadWedge(bool badWedge)
        {
            BadWedgeLastTurn = badWedge;
        }

        public void DidLandBadWedge()
        {
            BadWedgesLanded++;
        }

        /// <summary>
        /// Every vowel counts toward the round total; only good ones also count toward both
        /// good-vowel tallies.
        /// </summary>
        public void DidChooseVowel(bool good)
        {
            VowelsBoughtThisRound++;

            if (good)
            {
                GoodVowelsBoughtThisTurn++;
                GoodVowelsBoughtThisRound++;
            }
        }

        public void TurnEnded()
        {
            TurnsPlayed++;
        }
    }
}
