/*
 * Builds the tournament-end acknowledgment from a win result: the upper-cased tournament name as
 * the title, the player's rank and the first prize won. When the result lists no prizes, it logs
 * an error and Prize stays null, which the view checks before showing a reward.
 */
using System;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert
{
    public class TournamentEndAlertModel : AlertModel
    {
        public Prize Prize { get; private set; }
        public long? Rank { get; private set; }

        public TournamentEndAlertModel(TournamentWinResult winResult) : base(AlertType.Acknowledgment, string.Empty, string.Empty)
        {
            ViewResourceName = "TournamentEndAlertView";
            TitleText = winResult.TournamentHeader.Name.ToUpper();
            Rank = winResult.TournamentPlayer.Rank;
            DismissButtonText = "CONTINUE";

            SetReward(winResult);
        }

        private void SetReward(TournamentWinResult winResult)
        {
            if (winResult.PrizesWon.IsNullOrEmpty())
            {
                WoFDebug.LogError("No prizes awarded to player from TournamentWinResult!");
                return;
            }

            // Only the first prize is kept; any further prizes are ignored.
            Prize = winResult.PrizesWon[0];
        }
    }
}
