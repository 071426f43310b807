/*
 * Holds inspector-set timing values for the world tour show summary, readable only from within the
 * same assembly. Round delays cover the gaps between player scores and the waits before the
 * winner, the result player and the result score. Final-results delays cover cleanup start, player
 * headers, the gaps between round count-ups and the wait before the winner. Nothing here uses the
 * values; other code reads the getters to pace its animations.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Summaries;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowSummary
{
    public class WorldTourShowSummaryView : ShowSummaryView
    {
        /// <summary>
        /// These are plain floats with no range checks, so zero or negative values pass unchanged
        /// to every reader.
        /// </summary>
        [SerializeField]
        private float _delayBetweenRoundPlayerScores;

        [SerializeField]
        private float _delayBeforeRoundWinner;

        [SerializeField]
        private float _delayBeforeRoundResultPlayer;

        [SerializeField]
        private float _delayBeforeRoundResultScore;        

        [SerializeField]
        private float _delayAfterFinalResultsStartCleanup;

        [SerializeField]
        private float _delayAfterFinalResultsPlayerHeaders;

        [SerializeField]
        private float _delayBetweenFinalResultsRoundCountUps;

        [SerializeField]
        private float _delayBeforeFinalResultsWinner;

        internal float DelayBetweenRoundPlayerScores
        {
            get { return _delayBetweenRoundPlayerScores; }
        }

        internal float DelayBeforeRoundWinner
        {
            get { return _delayBeforeRoundWinner; }
        }

        internal float DelayBeforeRoundResultPlayer
        {
            get { return _delayBeforeRoundResultPlayer; }
        }

        internal float DelayBeforeRoundResultScore
        {
            get { return _delayBeforeRoundResultScore; }
        }

        /// <summary>
        /// The final-results getters follow the same read-only pattern as the round getters above.
        /// </summary>
        internal float DelayAfterFinalResultsStartCleanup
        {
            get { return _delayAfterFinalResultsStartCleanup; }
        }

        internal float DelayAfterFinalResultsPlayerHeaders
        {
            get { return _delayAfterFinalResultsPlayerHeaders; }
        }

        internal float DelayBetweenFinalResultsRoundCountUps
        {
            get { return _delayBetweenFinalResultsRoundCountUps; }
        }

        internal float DelayBeforeFinalResultsWinner
        {
            get { return _delayBeforeFinalResultsWinner; }
        }
    }
}
