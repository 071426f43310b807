/*
 * Domain events for social features: a data-free suggested-users signal, three challenge lifecycle
 * events sharing a base that carries the game, and an event carrying the updated game list model.
 */
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Social
{
    /// <summary>
    /// Holds no data; it only signals that suggestions changed.
    /// </summary>
    public class SuggestedUsersUpdatedEvent : IDomainEvent
    {}

    /// <summary>
    /// The private setter means the game is fixed once the constructor runs.
    /// </summary>
    public abstract class SocialChallengeEvent : IDomainEvent
    {
        protected SocialChallengeEvent(TurnBasedGame game)
        {
            Game = game;
        }

        public TurnBasedGame Game { get; private set; }
    }

    public class SocialChallengeStarted : SocialChallengeEvent
    {
        public SocialChallengeStarted(TurnBasedGame game) : base(game)
        {}
    }

    public class SocialChallengePlayed : SocialChallengeEvent
    {
        public SocialChallengePlayed(TurnBasedGame game) : base(game)
        {}
    }

    public class SocialChallengeEnded : SocialChallengeEvent
    {
        public SocialChallengeEnded(TurnBasedGame game) : base(game)
        {
        }
    }

    /// <summary>
    /// Carries the whole updated model.
    /// </summary>
    public class SocialChallengeGameListStateModelUpdatedEvent : IDomainEvent
    {
        public SocialChallengeGameListStateModelUpdatedEvent(SocialChallengeGameListStateModel model)
        {
            Model = model;
        }

        public SocialChallengeGameListStateModel Model { get; private set; }
    }
}
