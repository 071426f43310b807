/*
 * A row of ShowCounter slots for a tournament's shows. SetShowsPlayed greys out every counter from
 * the played count onward. SetScores sorts the scores from highest to lowest, fills counters in
 * that order, marks the remaining counters as unplayed with no score, and calls onComplete once.
 * Counter screen positions are cached the first time they are read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentHub
{
    public class ShowsPlayedCounterCell : MonoBehaviour
    {
        [SerializeField]
        private List<ShowCounter> _showCounters;

        [SerializeField]
        private UIWidget _baseWidget;

        /// <summary>
        /// Lazily filled cache of counter world positions, rebuilt only when it is empty or its
        /// count differs from the counter list.
        /// </summary>
        private List<Vector3> _showCountersPositions;

        public UIWidget BaseWidget
        {
            get
            {
                return _baseWidget;
            }
        }

        public List<Vector3> ShowCountersPositions
        {
            get
            {
                // Positions are captured when the cache is built, so counters moved afterwards
                // still report their old positions.
                if (_showCountersPositions.IsNullOrEmpty() || _showCountersPositions.Count != _showCounters.Count)
                {
                    _showCountersPositions = new List<Vector3>();
                    foreach (var showCounter in _showCounters)
                    {
                        _showCountersPositions.Add(showCounter.transform.position);
                    }
                }
                return _showCountersPositions;
            }
        }

        public bool ScoresVisible
        {
            set
            {
                foreach (ShowCounter showCounter in _showCounters)
                {
                    showCounter.ScoreIsVisible = value;
                }
            }
        }

        private void Awake()
        {
            // Counters start with no score and no animation.
            ResetScores();
        }

        public void SetShowsPlayed(int numPlayed)
        {
            for (int i = 0; i < _showCounters.Count; i++)
            {
                // With numPlayed 2 and 5 counters, indices 0 and 1 are marked played and indices 2
                // to 4 are greyed out.
                _showCounters[i].Played = (i < numPlayed);
            }
        }

        public void SetScores(List<long> scores, bool playAnimation = true, Action onComplete = null)
        {
            if (scores == null)
            {
                // A null list clears every counter without animation and completes at once.
                ResetScores();
                if (onComplete != null)
                {
                    onComplete();
                }
            }
            else
            {
                // Sorts the caller's list in place, highest first: [300, 900, 500] becomes [900,
                // 500, 300], so the best score lands in the first counter.
                scores.Sort((x, y) => y.CompareTo(x));
                for (int i = 0; i < _showCounters.Count; i++)
                {
                    // onComplete goes only to the last counter that gets a real score, or to the
                    // last counter when there are more counters than scores. With 2 scores and 5
                    // counters, index 1 gets it; with no scores, index -1 never matches and
                    // onComplete is called after the loop instead.
                    Action onCompleteWrapper = i == Math.Min(scores.Count, _showCounters.Count) - 1 ? onComplete : null;
                    // Scores beyond the number of counters are ignored.
                    if (i < scores.Count)
                    {
                        _showCounters[i].UpdateScore(scores[i], playAnimation, onCompleteWrapper);
                        _showCounters[i].Played = true;
                    }
                    else
                    {
                        _showCounters[i].UpdateScore(null, playAnimation, onCompleteWrapper);
                        _showCounters[i].Played = false;
                    }
                }
                // This also covers a cell with no counters, where the loop never runs.
                if (Math.Min(scores.Count, _showCounters.Count) == 0 && onComplete != null)
                {
                    onComplete();
                }
            }
        }

        private void ResetScores()
        {
            foreach (ShowCounter showCounter in _showCounters)
            {
                showCounter.UpdateScore(null, false);
            }
        }
    }
}
