/*
 * Round model for an asynchronous challenge in which only the device user plays on this client.
 * IndexOfPlayerWithTurn is fixed at 0, so every turn belongs to the human and TurnNumber counts
 * that player's turns. Solving sets PlayerSolvedPuzzle directly instead of going through round
 * records. The opponent's results come from the attached TurnBasedGame.
 */
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.RoundRecord;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using UnityEngine;
using MeldeVex.Common.Models.Round;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnBasedChallenge
{
    public class TurnBasedChallengeRoundModel : StandardRoundModelBase
    {
        /// <summary>
        /// Delay the challenge manager waits in AnimateEndOfTurn before continuing.
        /// </summary>
        public readonly float TurnEndDelay = 1.75f;

        public TurnBasedChallengeRoundModel(ShowModel show, StandardRound round, TurnBasedGame turnBasedGame)
            : base(show, round)
        {
            TurnBasedGame = turnBasedGame;
        }

        public TurnBasedGame TurnBasedGame { get; set; }

        public override int IndexOfPlayerWithTurn { get { return 0; } }

        public override void CurrentPlayerSolved()
        {
            PlayerSolvedPuzzle = true;
        }

        public TurnBasedRoundResult OpponentTurnResults
        {
            get
            {
                // Finds the player in the game other than the device user and returns that
                // player's round.
                return TurnBasedGame.GetOtherPlayer(Singleton<UserService>.Instance.DeviceUserDtoId).Round;
            }
        }
    }
}
