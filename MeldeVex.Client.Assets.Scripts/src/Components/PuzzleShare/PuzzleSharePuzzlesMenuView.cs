/*
 * Turns clicks on the create-puzzle button into the CreatePuzzleButtonPressed event once Init has
 * registered the click, exposes a placeholder transform and ignores the hardware back button.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleSharePuzzlesMenuView : View
    {
        [SerializeField]
        UIButton _createPuzzleButton;

        [SerializeField]
        Transform _patPlaceholder;

        internal event EventHandler CreatePuzzleButtonPressed;


        internal void Init()
        {
            _createPuzzleButton.RegisterOnClickDelegate(OnCreatePuzzleButtonPressed);
        }
            
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        /// <summary>
        /// Exposed for other code to parent content under; this view does nothing with it itself.
        /// </summary>
        internal Transform PatPlaceholder { get { return _patPlaceholder; } }

        void OnCreatePuzzleButtonPressed()
        {
            CreatePuzzleButtonPressed.InvokeIfNotNull(this);
        }
    }
}
