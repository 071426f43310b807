/*
 * Countdown to a league season's end date, using " : " as the separator passed to the base timer.
 * Assigning a non-null Season starts the timer toward its EndDate. A null assignment is ignored
 * and keeps the previous season.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Common.Models.Tournaments.Leagues;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class TournamentLeagueSeasonTimer : DateTimeTimerModel
    {
        private TournamentLeagueSeason _season;

        /// <summary>
        /// A timer built this way stays idle until Season is assigned.
        /// </summary>
        public TournamentLeagueSeasonTimer() : base(" : ")
        {
        }

        public TournamentLeagueSeasonTimer(TournamentLeagueSeason season)
            : base(" : ")
        {
            Season = season;
        }

        public TournamentLeagueSeason Season
        {
            get { return _season; }
            set
            {
                if (value != null)
                {
                    // The end date is compared with UtcNow, so EndDate is expected in UTC.
                    WoFDebug.Assert(value.EndDate > DateTime.UtcNow, "Season timer's end date is before the current time!");
                    _season = value;
                    Start(_season.EndDate);
                }
            }
        }
    }
}
