/*
 * Lays out one collection as a grid of CollectibleButtons under a titled panel. The first Init
 * creates the buttons from the prefab, scales each one to fit the panel width, sizes the grid
 * cells from the button widget and lays out the grid. Later Init calls reuse those buttons and
 * only refresh their contents. The refresh, completed, locked and reveal methods address buttons
 * by item index or key, so any collection passed later must line up with the one used to build
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles {
    public class CollectibleCollectionCell : MonoBehaviour {
        [SerializeField] private UILabel _title;
        [SerializeField] private UIPanel _gridPanel;
        [SerializeField] private UIGrid _collectiblesGrid;
        [SerializeField] private Transform _collectiblePrefab;
        [Header("Scale Setting")]
        [Header("For Artist Use Only")]
        [SerializeField] private float _boarderOffset;
        [SerializeField] private float _maxScale;
        [SerializeField] private float _minScale;
        [Header("Columns Limitation")]
        [SerializeField] private float _maxAmountPerLine;
        [SerializeField] private float _minAmountPerLine;

        public string Title { get { return _title.text; } }
        public List<CollectibleButton> CollectibleButtons { get; private set; }

        public void Init(CollectibleCollection collectibleCollection, Action<string> onButtonPressed) {
            _title.text = collectibleCollection.Name;

            // Buttons are built only on the first call. A later collection must not have more
            // items than the first, because the refresh indexes these buttons by position.
            if (CollectibleButtons == null) {
                CollectibleButtons = new List<CollectibleButton>();

                for (int i = 0; i < collectibleCollection.Count; i++) {
                    Transform collectibleButtonTransform = Instantiate(_collectiblePrefab);
                    WoFDebug.Assert(collectibleButtonTransform != null);

                    CollectibleButton collectibleButton = collectibleButtonTransform.GetComponent<CollectibleButton>();
                    collectibleButton.gameObject.InitTransform(_collectiblesGrid.transform);
                    // Each button reports its Value, the collectible key, to the shared handler.
                    collectibleButton.ButtonClickHandler = onButtonPressed;
                    CollectibleButtons.Add(collectibleButton);
                    // Scale depends only on the item count and the measured button, so buttons
                    // from one prefab share the same scale.
                    collectibleButton.ButtonParentLocalScale = CalculateButtonScale(collectibleCollection.Count, collectibleButton);
                    ChangeGridCellSizeByItem(collectibleButton);
                    collectibleButton.PlayIntroAnimation();
                }

                // The grid layout is applied only when the cell is active. Otherwise maxPerLine
                // and the reposition are not set here, and later Init calls skip this block.
                if (gameObject.activeInHierarchy) {
                    _collectiblesGrid.maxPerLine = GetGridMaxPerLine(collectibleCollection.Count);
                    _collectiblesGrid.repositionNow = true;
                }
            }

            UpdateCollectiblesCount(collectibleCollection);
        }

        internal void UpdateCollectiblesCount(CollectibleCollection collectibleCollection) {
            for (int i = 0; i < collectibleCollection.Count; i++) {
                CollectibleButtons[i].SetupFromCollectible(collectibleCollection[i]);
            }
        }

        internal void SetCompletedState(CollectibleCollection collectibleCollection) {
            for (int i = 0; i < collectibleCollection.Count; i++) {
                CollectibleButtons[i].SetCompletedState(collectibleCollection[i]);
            }
        }

        internal void SetLockedState(CollectibleCollection collectibleCollection) {
            for (int i = 0; i < collectibleCollection.Count; i++) {
                CollectibleButtons[i].SetLockedState(collectibleCollection[i]);
            }
        }

        internal void PlayRevealAnimation(List<Collectible> collectibles) {
            for (int i = 0; i < collectibles.Count; i++) {
                // Buttons are matched by key, and collectibles without a button are skipped.
                var collectibleButton = CollectibleButtons.Find(item => item.Value == collectibles[i].Key);
                if (collectibleButton != null) {
                    collectibleButton.PlayRevealAnimation();
                }
            }
        }

        private Vector3 CalculateButtonScale(int count, CollectibleButton collectibleButton) {
            // Column width is the panel width divided by the columns plus the border offset, and
            // the scale is that width over the button's measured width. A 1000-wide panel with 4
            // columns and offset 1 gives 200, so a 100-wide button yields 2 before the limits are
            // applied.
            float widthLimitation = (_gridPanel.width / (GetGridMaxPerLine(count) + _boarderOffset));
            float collectableButtonWidth = NGUIMath.CalculateRelativeWidgetBounds(collectibleButton.gameObject.transform).size.x;
            float scale = (widthLimitation / collectableButtonWidth);

            return Math.Max(Math.Min(_maxScale, scale), _minScale) * Vector3.one;
        }

        private int GetGridMaxPerLine(int count) {
            // Aims for two rows: 7 items give ceil(3.5) = 4 per line, then clamped. The minimum is
            // applied last, so it wins if it exceeds the maximum.
            var maxLineCheck = Math.Ceiling(count / 2f);
            return (int)Math.Max(Math.Min(maxLineCheck, _maxAmountPerLine), _minAmountPerLine);
        }

        private void ChangeGridCellSizeByItem(CollectibleButton collectibleButton) {
            UIWidget collectibleButtonWidget = collectibleButton.GetComponent<UIWidget>();
            // Cell size uses the widget's own width and height, and each button overwrites it, so
            // the last button sets the final size.
            _collectiblesGrid.cellWidth = collectibleButtonWidget.width;
            _collectiblesGrid.cellHeight = collectibleButtonWidget.height;
        }
    }
}
