/*
 * Displays one special contestant row. It exposes the container for the opponent's profile,
 * stretches to the width of a given transform, shows the opponent's name, and raises PlayPressed
 * when the play button is clicked.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SpecialContestantEntryView : View
    {
                #pragma warning disable 0649

        [SerializeField] private Transform _playerProfileSpawnContainer;

        [SerializeField] private GridCellStretch _gridCellStretch;

        [SerializeField] private UILabel _opponentNameLabel;

        [SerializeField] private UIButton _playButton;

        #pragma warning restore 0649

        internal Transform PlayerProfileSpawnContainer
        {
            get { return _playerProfileSpawnContainer; }
        }

        internal Transform WidthStretchTransform
        {
            // Write-only. Stretches the row to the width of the given transform through its
            // GridCellStretch.
            set { _gridCellStretch.StretchToWidth(value); }
        }

        internal string OpponentName
        {
            set { _opponentNameLabel.text = value; }
        }

        internal event EventHandler PlayPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        /// <summary>
        /// The click is registered in Awake, so PlayPressed can fire as soon as the object exists;
        /// the base depth of 30 matches the depth the controller gives its profile child.
        /// </summary>
        private void Awake()
        {
            _playButton.RegisterOnClickDelegate(OnPlayButtonPressed);

            BaseDepth = 30;
        }

        private void OnPlayButtonPressed()
        {
            PlayPressed.InvokeIfNotNull(this);
        }
    }
}
