/*
 * Answers show-result queries for a two-player turn-based game. TurnBasedGame must be set before
 * any query. Scores come from each player's LiveScore, and the device player and winner come from
 * SocialChallengeGamesService. Standings hold only the device player and the one other player, so
 * ranks are 0 or 1.
 */
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Common.Models.TurnBasedAsync;

namespace MeldeVex.Client.Assets.Scripts.Components.Results
{
    public class SocialChallengeShowResult : ShowResultBase
    {
        public TurnBasedGame TurnBasedGame { get; set; }
        public override int GetMoneyOfPlayerWithId(int playerId)
        {
            var requestPlayerResult = TurnBasedGame.Players.Find(p => p.UserId == playerId);
            WoFDebug.Assert(requestPlayerResult != null, "Request player not found!");
            // Uses the game's live score rather than totals built from added rounds.
            return requestPlayerResult.LiveScore;
        }

        public override MeldeVex.Common.Models.Game.Player DevicePlayerClone
        {
            get { return (MeldeVex.Common.Models.Game.Player)SocialChallengeGamesService.GetDevicePlayer(TurnBasedGame).Clone(); }
        }

        public override MeldeVex.Common.Models.Game.Player LeadingPlayer
        {
            get
            {
                // The device player is returned as a clone. Otherwise the game's other player is
                // returned.
                return IsDevicePlayerWinning ? DevicePlayerClone : TurnBasedGame.GetOtherPlayer(DevicePlayerClone.UserId);
            }
        }

        public override System.Collections.Generic.List<MeldeVex.Common.Models.Game.Player> PlayerStandings()
        {
            // Starts with the device player. The other player goes after it when the device player
            // is winning and before it otherwise. Example: losing gives [other, device].
            var standings = new System.Collections.Generic.List<MeldeVex.Common.Models.Game.Player>(){DevicePlayerClone};
            var otherPlayer = TurnBasedGame.GetOtherPlayer(standings[0].UserId);
            if (IsDevicePlayerWinning)
            {
                standings.Add(otherPlayer);
            }
            else
            {
                standings.Insert(0, otherPlayer);
            }
            return standings;
        }

        public override bool IsDevicePlayerWinning
        {
            get { return SocialChallengeGamesService.IsDevicePlayerWinning(TurnBasedGame); }
        }

        public override int DevicePlayerRank
        {
            // 0 when the device player is winning, otherwise 1.
            get { return IsDevicePlayerWinning ? 0 : 1; }
        }
    }
}
