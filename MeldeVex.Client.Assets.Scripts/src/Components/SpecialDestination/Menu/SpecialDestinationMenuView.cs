/*
 * Drives a Unity menu view for a special destination, showing the time left, a souvenir progress
 * bar, a grid of collectible cells, a play button with a free or paid look, and an animated footer
 * of buttons. Init wires the play button, sets the view depths, builds the cells and sets the play
 * cost. Later calls to SetupCollectibleCells refresh the same cells in place. Clicks on the play
 * button, on collectible cells and on the hardware back button are raised again as this view's own
 * events, with the view as sender.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Utilities.Fader;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Menu
{
    public class SpecialDestinationMenuView : View
    {
        private const int DefaultCollectibleCount = 6;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        [SerializeField]
        private UILabel _timeRemainingLabel;

        /// <summary>
        /// One parent transform per collectible slot, matched to collectibles by index; its count
        /// limits how many cells can be created.
        /// </summary>
        [SerializeField]
        private List<Transform> _collectibleGrid;

        [SerializeField]
        private SpecialDestinationCollectibleCell _collectibleCellPrefab;

        [SerializeField]
        private UIGrid _rewardGrid;

        [SerializeField]
        private List<Color> _wheelColors;

        [SerializeField]
        private Transform _managementButtonsSpawnContainer;

        [SerializeField]
        private UIWidget _helpButtonSpawnContainer;

        [SerializeField]
        private FaderBase _progressBar;

        [SerializeField]
        private UILabel _progressLabel;

        [SerializeField]
        private GameObject _footerContainer;

        [SerializeField]
        private AnimaticCollection _footerAnimaticCollection;

        [SerializeField]
        private GameObject _collectiblesLockedPanel;

        [Header("Play button")]
        [SerializeField]
        private AnimaticCollection _playButtonAnimaticCollection;

        [SerializeField]
        private UIButton _playButton;

        [SerializeField]
        private UILabel _playCostLabel;

        [SerializeField]
        private GameObject _freePlayObject;

        [SerializeField]
        private GameObject _paidPlayObject;

        internal event EventHandler BackButtonPressed;
        internal event EventHandler PlayButtonPressed;
        internal event EventHandler<CollectibleButtonPressedEventArgs> CollectibleButtonPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _animaticCollection; }
        }

        internal string TimeRemaining
        {
            set
            {
                // A null or empty value shows "EVENT ENDED" instead of a time.
                _timeRemainingLabel.SafeSetText(string.IsNullOrEmpty(value) ? "EVENT ENDED" : value);
            }
        }

        internal Transform ManagementButtonsSpawnContainer
        {
            get { return _managementButtonsSpawnContainer; }
        }

        internal UIWidget HelpButtonSpawnContainer
        {
            get { return _helpButtonSpawnContainer; }
        }

        internal void UpdateSouvenirsProgressBar(int currentProgress, int totalProgress, bool animate = true)
        {
            // Both values are cast to float before dividing, so the ratio is not cut down to an
            // integer; for example 3 of 6 gives 0.5 and the label reads "3/6".
            var progressT = (float)currentProgress / (float)totalProgress;

            // When animate is true, the ratio is assigned to TargetT; otherwise ForceT is called
            // with it. The label below is set in both cases.
            if (animate)
            {
                _progressBar.TargetT = progressT;
            }
            else
            {
                _progressBar.ForceT(progressT);
            }

            _progressLabel.SafeSetText(string.Format("{0}/{1}", currentProgress, totalProgress));
        }

        private int PlayCost
        {
            set
            {
                // Any cost above zero shows the paid object, and zero or below shows the free
                // object. The label text is set from the value either way.
                var isPaid = value > 0;
                _playCostLabel.text = value.ToString();
                _paidPlayObject.SafeSetActive(isPaid);
                _freePlayObject.SafeSetActive(!isPaid);
            }
        }

        internal OrientationInfo GetProgressBarOrientationInfo
        {
            get
            {
                // Yields null when no progress bar is assigned.
                return _progressBar != null ? _progressBar.transform.GetOrientationInfo() : null;
            }
        }

        /// <summary>
        /// Stays null until SetupCollectibleCells first runs with a non-null collection.
        /// PlayIntroAnimations loops over this list, so the view expects it to be filled before the
        /// intro plays.
        /// </summary>
        internal List<SpecialDestinationCollectibleCell> CollectibleCells { get; private set; }

        /// <summary>
        /// Uses the Current completion state for the first build. That state only matters if the
        /// cells already exist and are updated.
        /// </summary>
        internal void Init(CollectibleCollection collectibleCollection, int completions, int playCost)
        {
            _playButton.RegisterOnClickDelegateIfButtonNotNull(OnPlayButtonPressed);

            BaseDepth = 1;
            BasePanelDepth = 550;

            SetupCollectibleCells(collectibleCollection, CollectibleRewardCompletionState.Current);

            PlayCost = playCost;
        }


        internal void SetupCollectibleCells(CollectibleCollection collectibleCollection,
                                           CollectibleRewardCompletionState collectionState)
        {
            // A null collection leaves the cells exactly as they were.
            if (collectibleCollection == null)
            {
                return;
            }

            // The first call creates one cell per collectible. Every later call indexes into the
            // existing cells, so the collection must not have more items than it had on that first
            // call.
            if (CollectibleCells == null)
            {
                CollectibleCells = new List<SpecialDestinationCollectibleCell>();

                for (int i = 0; i < collectibleCollection.Count; ++i)
                {
                    var collectibleCell = CreateCollectibleCell(collectibleCollection[i], i);
                    CollectibleCells.Add(collectibleCell);
                }
            }
            else
            {
                for (int i = 0; i < collectibleCollection.Count; ++i)
                {
                    // Only this update path passes collectionState to the cells. Newly created
                    // cells get only the collectible.
                    CollectibleCells[i].UpdateCollectible(collectibleCollection[i], collectionState);
                }
            }
        }

        public OrientationInfo GetCollectibleCellOrientation(int index)
        {
            // Returns null when GetValueOrNull gives no slot transform for the index.
            var parent = _collectibleGrid.GetValueOrNull(index);

            return parent == null ? null : parent.GetOrientationInfo();
        }

        private SpecialDestinationCollectibleCell CreateCollectibleCell(Collectible collectible, int index)
        {
            // Cells are placed by index into the fixed slot list, so a collection larger than the
            // grid fails this assertion.
            WoFDebug.Assert(index < _collectibleGrid.Count, "Too many collectibles for our collectible grid");

            var collectibleCell = _collectibleCellPrefab.InstantiateWithParent(_collectibleGrid[index]);
            // Resetting the local transform puts the new cell at its slot's origin, whatever the
            // prefab's own transform was.
            collectibleCell.transform.ResetLocalTransform();

            // The handler is attached before Init runs, so any click is forwarded through
            // CollectibleButtonPressedHandler.
            collectibleCell.CollectibleButtonPressed += CollectibleButtonPressedHandler;
            collectibleCell.Init(collectible);
            return collectibleCell;
        }

        private void ResetRewardGrid()
        {
            foreach (var child in _rewardGrid.GetChildList())
            {
                _rewardGrid.RemoveChild(child);
                child.gameObject.DestroyImmediatelyIfNeeded();
            }

            _rewardGrid.repositionNow = true;
        }

        internal void SetButtonsActive(bool active, bool animate, Action onComplete = null)
        {
            // With animation, the footer is switched on first so that either the intros or the
            // outros can play, and onComplete is handed to them. Without animation, or with no
            // footer collection, the footer is toggled directly and onComplete runs at once.
            if (animate && _footerAnimaticCollection != null)
            {
                _footerContainer.SafeSetActive(true);

                if (active)
                {
                    _footerAnimaticCollection.PlayIntros(onComplete);
                }
                else
                {
                    _footerAnimaticCollection.PlayOutros(onComplete);
                }
            }
            else
            {
                _footerContainer.SafeSetActive(active);
                onComplete.SafeCall();
            }
        }

        /// <summary>
        /// Works like SetButtonsActive, but for the play button and its own animatic collection.
        /// </summary>
        internal void SetPlayButtonActive(bool active, bool animate, Action onComplete = null)
        {
            if (animate && _playButtonAnimaticCollection != null)
            {
                _playButton.SafeSetActive(true);

                if (active)
                {
                    _playButtonAnimaticCollection.PlayIntros(onComplete);
                }
                else
                {
                    _playButtonAnimaticCollection.PlayOutros(onComplete);
                }
            }
            else
            {
                _playButton.SafeSetActive(active);
                onComplete.SafeCall();
            }
        }

        internal void SetCollectiblesLockedPanelEnabled(bool enabled)
        {
            _collectiblesLockedPanel.SafeSetActive(enabled);
        }

        public override void OnBackButtonPressed()
        {
            // Raises BackButtonPressed, with this view as sender.
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnPlayButtonPressed()
        {
            PlayButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Forwards the cell's event args unchanged, but replaces the sender with this view.
        /// </summary>
        private void CollectibleButtonPressedHandler(object sender, CollectibleButtonPressedEventArgs args)
        {
            CollectibleButtonPressed.InvokeIfNotNull(this, args);
        }

        public override void PlayIntroAnimations(Action onComplete)
        {
            // Each cell's button intro starts with no callback. Only the base intro is given
            // onComplete, so the caller is not told when the cell animations finish.
            foreach (var collectibleCell in CollectibleCells)
            {
                collectibleCell.CollectibleButton.PlayIntroAnimation(null);
            }

            base.PlayIntroAnimations(onComplete);
        }
    }
}
