/*
 * Unity view for one tournament leaderboard row. It holds the serialized labels, the highlight
 * object and the player spawn container, all of which its controller fills in.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
    public class TournamentLeaderboardEntryView : View
    {
        [SerializeField] private UILabel _rankLabel;
        [SerializeField] private UILabel _scoreLabel;
        [SerializeField] private UILabel _playerNameLabel;
        [SerializeField] private Transform _playerSpawnContainer;

        [SerializeField]
        private GameObject _highlight;

        internal Transform PlayerSpawnContainer
        {
            get { return _playerSpawnContainer; }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        internal void SetRank(long number)
        {
            // Example: rank 12 shows as "#12".
            _rankLabel.text = "#" + number;
        }

        internal void SetScore(long score)
        {
            // The score goes through the shared currency formatter with a dollar sign and medium
            // length.
            _scoreLabel.text = LongExtensions.CurrencyFormatForLong(score, DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.DollarSign, true, 0, false, true);
        }

        internal void SetName(string playerName)
        {
            _playerNameLabel.text = playerName;
        }

        internal void SetHighlightActive(bool show)
        {
            // Turns the highlight object on or off; the row controller turns it on for the device
            // user's entry.
            _highlight.SetActive(show);
        }

    }
}
