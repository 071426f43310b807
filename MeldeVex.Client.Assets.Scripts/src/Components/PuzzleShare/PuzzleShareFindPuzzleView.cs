/*
 * Holds the find-puzzle screen's placeholders for Pat, the keyboard and the board. It also turns a
 * hardware back press into BackButtonPressed.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare {
    public class PuzzleShareFindPuzzleView : View
    {
        [SerializeField] private Transform _patPlaceholder;
        [SerializeField] private Transform _keyboardPlaceholder;
        [SerializeField] private Transform _boardPlaceholder;

        #region Events

        internal event EventHandler BackButtonPressed;

        #endregion

        #region Life Cycle

        /// <summary>
        /// Unlike the keyboard view, this view responds to the hardware back button and routes it
        /// through OnBackButtonPressed.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse {
            get {
                return HardwareBackButtonSupport.Respond;
            }
        }

        #endregion

        internal Transform PatPlaceholder { get { return _patPlaceholder; } }
        internal Transform KeyboardPlaceholder { get { return _keyboardPlaceholder; } }
        internal Transform BoardPlaceholder { get { return _boardPlaceholder; } }

        /// <summary>
        /// Raises BackButtonPressed with this view as sender; the find controller listens to it
        /// while the screen is shown.
        /// </summary>
        public override void OnBackButtonPressed() {
            BackButtonPressed.InvokeIfNotNull(this);
        }
    }
}
