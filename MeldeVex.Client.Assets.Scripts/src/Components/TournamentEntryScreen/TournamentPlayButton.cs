/*
 * Extends the purchase button with a label that takes the button's place once tournament entry
 * closes, and with a replay-show caption on the cost label.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    public class TournamentPlayButton : PurchaseButton
    {
        [SerializeField]
        private UILabel _EntryClosedLabel;

        public TournamentPlayButton()
        {
        }

        internal void UpdateEntryTimerLabel(int minutes)
        {
            _EntryClosedLabel.SafeSetText(String.Format("Tournament ended! Leaderboards will be resolved in {0} minutes", minutes));
            
            // Switches to the closed state only while the button is still shown; later timer
            // updates change only the label text.
            if (_button != null && _button.gameObject.activeSelf)
            {
                SetEntryClosed(true);
            }
        }

        internal void SetEntryClosed(bool close)
        {
            // The button and the closed label are never visible together.
            _button.gameObject.SafeSetActive(!close);
            _EntryClosedLabel.gameObject.SafeSetActive(close);
        }

        internal void SetLabelReplayShow(int show)
        {
            _buttonHeaderCostLabel.text = string.Format("REPLAY SHOW {0}", show);
        }
    }
}
