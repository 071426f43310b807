/*
 * Event arguments that carry one turn-based game list item, fixed at construction and readable but
 * not settable by handlers.
 */
using System;
using MeldeVex.Common.Models.TurnBasedAsync;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class GoToDestinationSelectArgs : EventArgs
    {
        public GoToDestinationSelectArgs(TurnBasedGameListItem game)
        {
            Game = game;
        }

        public TurnBasedGameListItem Game { get; private set; }
    }
}
