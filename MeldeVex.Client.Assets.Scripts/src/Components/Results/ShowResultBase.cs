/*
 * Base for show results. It keeps rounds in the order they are added and leaves score and
 * standings queries to subclasses. ShowResult tracks totals from those rounds.
 * SocialChallengeShowResult reads them from a turn-based game.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Shows;

namespace MeldeVex.Client.Assets.Scripts.Components.Results
{
    public abstract class ShowResultBase
    {
        protected ShowResultBase()
        {
            RoundResults = new List<RoundResult>();
        }

        #region Properties

        protected List<RoundResult> RoundResults { get; set; }
        public bool IsDebugSolve { get; set; }
        public ShowOutcome DeducedOutcome { get; set; }


        public RoundResult LastRound
        {
            get
            {
                // Null when no round has been added.
                return RoundResults.Count == 0 ? null : RoundResults.Last();
            } 
        }
        #endregion

        #region AddRoundResult Methods
        /// <summary>
        /// Overrides must call this so LastRound and GetRoundResults see the round.
        /// </summary>
        public virtual void AddRoundResult(RoundResult roundResult)
        {
            RoundResults.Add(roundResult);
        }
        #endregion

        #region Query Methods
        public IEnumerable<RoundResult> GetRoundResults()
        {
            // Select runs lazily, so each enumeration clones the rounds again, and callers never
            // get the stored instances.
            return RoundResults.Select(rr => (RoundResult)rr.Clone());
        }
        public abstract int GetMoneyOfPlayerWithId(int playerId);
        public abstract Player DevicePlayerClone { get; }
        public abstract Player LeadingPlayer { get; }
        public abstract List<Player> PlayerStandings();
        public abstract bool IsDevicePlayerWinning { get; }
        public abstract int DevicePlayerRank { get; }
        #endregion
    }
}
