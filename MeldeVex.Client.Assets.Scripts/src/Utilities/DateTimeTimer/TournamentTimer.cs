using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Common.Models.Tournaments;


namespace MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer
{
    /// <summary>
    /// Counts down to a tournament's LastEntry time. It shows days while at least one day remains,
    /// otherwise hours, minutes and seconds.
    /// </summary>
    public class TournamentTimer : DateTimeTimerModel
    {
        private TournamentHeader _tournamentHeader;

        public TournamentTimer() : base()
        {
        }

        public TournamentTimer(TournamentHeader tournamentHeader) : base()
        {
            TournamentHeader = tournamentHeader;
        }

        #region Properties

        public TournamentHeader TournamentHeader
        {
            get { return _tournamentHeader; }
            set
            {
                // A null or unplayable header is ignored, and the previous header and timer stay
                // as they were.
                if (value == null || !TournamentService.IsTournamentTimePlayable(value))
                {
                    return;
                }

                _tournamentHeader = value;

                WoFDebug.Assert(_tournamentHeader.LastEntry.HasValue, "Attempting to start a tournament timer for a tournament with no Last Entry Time configured!");

                if (TournamentService.IsTournamentTimePlayable(TournamentHeader))
                {
                    // This Start call happens before the unit choice below, because
                    // HighestTimeUnitForTimeRemaining reads the new TimeRemaining.
                    Start(_tournamentHeader.LastEntry.Value);
                }

                // The unit is chosen when the header is set. A countdown that drops below a
                // day switches to hours, minutes and seconds when it is next formatted.
                HighestTimeUnitToDisplay = HighestTimeUnitForTimeRemaining == TimeUnit.Day ? TimeUnit.Day : TimeUnit.Hour;    //For tournaments, days are displayed while at least a day remains. Otherwise, hours, minutes and seconds are displayed.
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// This is empty so far to keep the parent implementation.
        /// However, this can be overriden to include information like "Starts in" etc. in the future.
        /// </summary>
        public override string FormattedTimePrefix
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        ///   A formatted string of the timeRemaining
        /// </summary>
        public override string FormattedTimeRemaining()
        {
            if (HighestTimeUnitToDisplay == TimeUnit.Day && HighestTimeUnitForTimeRemaining != TimeUnit.Day)
            {
                HighestTimeUnitToDisplay = TimeUnit.Hour;
            }
            if (HighestTimeUnitToDisplay == TimeUnit.Day)
            {
                // The labels are hardcoded English, and Days is truncated, so 1 day 20 hours shows
                // "1 Day".
                return string.Format("{0} {1}", TimeRemaining.Days, TimeRemaining.Days == 1 ? "Day" : "Days");
            }
            return base.FormattedTimeRemaining();
        }
        #endregion
    }
}
