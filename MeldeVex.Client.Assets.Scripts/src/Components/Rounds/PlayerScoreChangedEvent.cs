/*
 * Domain event pairing a player index with a score. Both values are fixed by the constructor,
 * because the setters are private.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds
{
    public class PlayerScoreChangedEvent : IDomainEvent
    {
        public PlayerScoreChangedEvent(int playerIndex, int score)
        {
            PlayerIndex = playerIndex;
            Score = score;
        }

        public int PlayerIndex { get; private set; }
        public int Score { get; private set; }
    }
}
