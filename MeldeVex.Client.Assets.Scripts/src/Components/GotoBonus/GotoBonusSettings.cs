/*
 * Holds the button labels and result lines shown when moving on to a bonus round. There are full
 * and short label variants, and world tour, social challenge, tournament and fast play each have a
 * lost line and a won line.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.GotoBonus
{
    public static class GotoBonusSettings
    {
        public const string PlayWinnersWheelFullText = "CONTINUE";
        public const string PlayBonusFullText = "PLAY BONUS ROUND";
        public const string PlayWinnersWheelShortText = "GIFT BOX";
        public const string PlayBonusShortText = "PLAY BONUS!";
        public const string FastTournamentEndShowText = "CONTINUE";

        /// <summary>
        /// WorldTourLostText and TournamentLostText hold the same text, as do
        /// SocialChallengeLostText and FastPlayLostText; editing one does not change its twin.
        /// </summary>
        public const string WorldTourLostText = "Play the Bonus Game for a chance to keep your prizes!";
        public const string WorldTourWonText = "Let's head over to the Bonus Round to earn a Gift Box!";

        public const string SocialChallengeLostText = "Better luck next time!";
        public const string SocialChallengeWonText = "You earned a Gift Box!";

        public const string TournamentLostText = "Play the Bonus Game for a chance to keep your prizes!";
        public const string TournamentWonText = "Let's head over to the Bonus Round to earn more Cash!";

        public const string FastPlayLostText = "Better luck next time!";
        public const string FastPlayWonText = "Great job! Come back later to see the results!";
    }
}
