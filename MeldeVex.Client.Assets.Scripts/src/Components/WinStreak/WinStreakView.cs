/*
 * Shows a row of streak meter cells, one per gift box, and animates them after a match. Init
 * rebuilds the cells from the streak count and the ordered gift box ids, marking earlier cells
 * completed and the current one in progress. PlayProgressAnimation runs the transition intro. On a
 * win it fills the current cell; on a loss it drains cells back to a lower index. It then plays
 * the transition outro before calling onComplete. Every step shares CurrentStreak and
 * WinStreakMeterCells, and Init must run before any animation because it creates the cell list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.GiftBox;

namespace MeldeVex.Client.Assets.Scripts.Components.WinStreak
{
    using EventArgs = System.EventArgs;

    public partial class WinStreakView : View
    {
        [Header("Description")]
        [SerializeField] private GameObject _descriptionRoot;
        [SerializeField] private Transform _descriptionRootPositionForTwoRowGrid;
        [SerializeField] private UILabel _giftBoxTitle;
        [SerializeField] private UILabel _subTitle;

        [SerializeField]
        [Header("Meter Cells")]
        private UIGrid _meterCellGrid;
        [SerializeField] private List<UIWidget> _meterCellWidgets;
        [SerializeField] private WinStreakMeterCell _meterCell;

        [Header("Animations")]
        [SerializeField] private UIAnimation _transitionAnimation;
        [SerializeField] private SingleAnimation _winStreakLostAnimation;
        [SerializeField] private SingleAnimation _winStreakCompleteAnimation;

        [Header("DEBUG EDITOR ONLY")]
        [SerializeField] private int _DEBUG_currentStreak = 3;
        [SerializeField] private int _DEBUG_progressDropAmount = 5;

        /// <summary>
        /// Built by Init in the same order as the gift boxes, so index i is the cell for box i and
        /// the cell for the current streak sits at index CurrentStreak.
        /// </summary>
        private List<WinStreakMeterCell> WinStreakMeterCells { get; set; }
        public override HardwareBackButtonSupport HardwareBackButtonResponse => HardwareBackButtonSupport.Ignore;

        private int CurrentStreak { get; set; }
        internal bool DescriptionActive { set { _descriptionRoot.SetActive(value); } }
        /// <summary>
        /// A null or empty title hides the label instead of showing an empty one.
        /// </summary>
        internal string GiftBoxTitle { set { _giftBoxTitle.SafeSetActive(!string.IsNullOrEmpty(value)); _giftBoxTitle.text = value; } }
        internal string Subtitle { set { _subTitle.text = value; } }

        #region View Lifecycle

        protected override void OnAwake()
        {
            base.OnAwake();

            // The title stays hidden until a controller assigns GiftBoxTitle.
            _giftBoxTitle.SafeDeactivate();
        }

        internal void Init(int currentStreak, List<string> giftBoxes, bool needAnimateReward)
        {
            // The list must exist before InitWinStreakCells, whose first step clears it.
            WinStreakMeterCells = new List<WinStreakMeterCell>();

            CurrentStreak = currentStreak;
            InitWinStreakCells(CurrentStreak, giftBoxes, needAnimateReward);
        }
        #endregion

        #region WinStreak Grid

        private void InitWinStreakCells(int currentStreak, IList<string> giftBoxes, bool needAnimateReward)
        {
            RemoveWinStreakCells();

            for (var i = 0; i < giftBoxes.Count; ++i)
            {
                var cellIndex = i + 1;
                var winStreakMeterCell = _meterCell.InstantiateWithParent(_meterCellGrid.transform, true);
                var giftBox = giftBoxes[i];
                // Only the cell at the current streak's index gets the reward animation flag, and
                // only when needAnimateReward is set.
                winStreakMeterCell.Init(cellIndex, giftBox, needAnimateReward && i == currentStreak);

                // cellIndex is one-based. With a streak of 2 and five boxes, the cells at indices
                // 0 and 1 are completed, index 2 becomes in progress below, and 3 and 4 keep their
                // initial state.
                if (currentStreak >= cellIndex)
                    winStreakMeterCell.State = WinStreakMeterCell.WinStreakCellState.Completed;

                _meterCellGrid.AddChild(winStreakMeterCell.transform);
                WinStreakMeterCells.Add(winStreakMeterCell);
            }

            // When the streak equals or exceeds the number of boxes, no cell is marked in
            // progress.
            if (WinStreakMeterCells.HasIndex(currentStreak))
                WinStreakMeterCells[currentStreak].State = WinStreakMeterCell.WinStreakCellState.InProgress;

            // More boxes than fit on one grid line means a second row, so the description moves to
            // the position set aside for that layout.
            if(giftBoxes.Count > _meterCellGrid.maxPerLine)
                _descriptionRoot.transform.position = _descriptionRootPositionForTwoRowGrid.transform.position;
        }
        #endregion

        #region ANIMATION Start Play

        internal void PlayProgressAnimation(bool didPlayerWin, StreakMechanic streakMechanic = null, Action onComplete = null, bool skipIntro = false)
        {
            // Both paths end in the same internal call; skipIntro only drops the wait for the
            // intro animation.
            if (skipIntro)
            {
                PlayProgressAnimationInternal(didPlayerWin, streakMechanic, onComplete);
            }
            else
            {
                _transitionAnimation.PlayIntro(() =>
                {
                    PlayProgressAnimationInternal(didPlayerWin, streakMechanic, onComplete);
                });
            }
        }

        private void PlayProgressAnimationInternal(bool didPlayerWin, StreakMechanic streakMechanic = null, Action onComplete = null)
        {
            if (didPlayerWin)
            {
                FillStreakProgress(CurrentStreak, () =>
                {
                    PlayTransitionToBonusResult(onComplete);
                });
            }
            else
            {
                // Used as the index to fall back to. It stays 0, draining the whole meter, when no
                // mechanic is given or the mechanic resets on loss. Otherwise, with a streak of 5,
                // six cells and PositionDropOnLoss 2, it is 3; with PositionDropOnLoss 7 it floors
                // at 0.
                var progressDropAmount = 0;
                
                if (streakMechanic != null && !streakMechanic.ResetStreakOnLoss)
                {
                    var clampedCurrentStreak = Mathf.Clamp(CurrentStreak, 0, WinStreakMeterCells.Count);
                    progressDropAmount = Math.Max(0, clampedCurrentStreak - streakMechanic.PositionDropOnLoss);
                }

                ResetProgress(progressDropAmount, () =>
                {
                    PlayTransitionToBonusResult(onComplete);
                });
            }
        }

        private void PlayTransitionToBonusResult(Action onComplete)
        {
            _transitionAnimation.PlayOutro(onComplete);
        }

        /// <summary>
        /// Fills the cell at currentStreak to full. If a next cell exists, it becomes the one in
        /// progress and onComplete runs at once. If the filled cell was the last, the completion
        /// animation plays first. A streak already past the last cell skips the fill and calls
        /// onComplete directly. CurrentStreak itself is not changed here.
        /// </summary>
        private void FillStreakProgress(int currentStreak = 0, Action onComplete = null)
        {
            if (WinStreakMeterCells.HasIndex(currentStreak))
            {
                WinStreakMeterCells[currentStreak].UpdateProgressBar(1, () =>
                {
                    var nextStreakIndex = currentStreak + 1;

                    if (WinStreakMeterCells.HasIndex(nextStreakIndex))
                    {
                        WinStreakMeterCells[nextStreakIndex].State = WinStreakMeterCell.WinStreakCellState.InProgress;
                        MagicMomentManager.Dispatch(MagicMomentType.CurrentWinStreakProgressFilled);
                        onComplete.SafeCall();
                    }
                    else
                    {
                        MagicMomentManager.Dispatch(MagicMomentType.AllWinStreakProgressFilled);
                        PlayWinStreakCompletedAnimation(onComplete);
                    }
                });
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        private void PlayWinStreakCompletedAnimation(Action onComplete)
        {
            // The collector hands out one callback per animation started here, and onComplete is
            // passed to it through SetReady only after all of them are registered.
            var callbackCollector = new CoEx.CallbackCollector();
            if (_winStreakCompleteAnimation != null)
            {
                _winStreakCompleteAnimation.Play(callbackCollector.AddCallback(null));
            }

            if (!WinStreakMeterCells.IsNullOrEmpty())
            {
                foreach (var meterCell in WinStreakMeterCells)
                {
                    meterCell.PlayWinStreakCompleted(callbackCollector.AddCallback(null));
                }
            }

            callbackCollector.SetReady(onComplete);
        }

        private void ResetProgress(int resetToIndex, Action onComplete = null)
        {
            // Runs as a coroutine on this component, so the view's GameObject has to be active for
            // the drain to proceed.
            StartCoroutine(Co_ResetProgress(resetToIndex, onComplete));
        }

        /// <summary>
        /// The streak-lost animation plays first. Then the cells drain one at a time, from the cell
        /// that was in progress down to resetToIndex, and the cell at resetToIndex becomes the one
        /// in progress. For example, a streak of 4 reset to 2 drains cells 4, 3 and 2.
        /// </summary>
        private IEnumerator Co_ResetProgress(int resetToIndex, Action onComplete = null)
        {
            MagicMomentManager.Dispatch(MagicMomentType.WinStreakProgressLost);

            if (_winStreakLostAnimation != null)
            {
                yield return this.YieldForCallback(done => _winStreakLostAnimation.Play(done));
            }

            // The start is clamped to the last cell, so a streak beyond the meter begins draining
            // there; with an empty list the start is -1 and nothing drains. Each drain waits for
            // the previous one to finish.
            for (var i = Math.Min(CurrentStreak, WinStreakMeterCells.Count - 1); i >= resetToIndex; --i)
            {
                var cell = WinStreakMeterCells[i];
                yield return this.YieldForCallback(done => cell.UpdateProgressBar(0f, done));
            }

            // The stored streak drops to the reset index so a later fill starts from that cell.
            CurrentStreak = resetToIndex;
            if (WinStreakMeterCells.HasIndex(resetToIndex))
                WinStreakMeterCells[resetToIndex].State = WinStreakMeterCell.WinStreakCellState.InProgress;

            onComplete.SafeCall();
        }

        private void RemoveWinStreakCells()
        {
            // Clears the cell list and then destroys every child of the grid, so cells from an
            // earlier Init never stay behind.
            WinStreakMeterCells.Clear();
            foreach (var child in _meterCellGrid.GetChildList())
            {
                _meterCellGrid.RemoveChild(child);
                child.gameObject.DestroyImmediatelyIfNeeded();
            }
        }
        #endregion
    }
}
