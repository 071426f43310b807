/*
 * Shows one league leaderboard row: it formats rank, score and name into labels and exposes the
 * player transform and grid-stretch component to its owner.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
	public class LeagueLeaderboardEntryPlayerView : View
	{
		[SerializeField] private UILabel _rankLabel;
		[SerializeField] private UILabel _scoreLabel;
		[SerializeField] private UILabel _playerNameLabel;

		[SerializeField] private Transform _playerTransform;

		internal Transform PlayerTransform
		{
			get { return _playerTransform; }
		}

		/// <summary>
		/// Looked up with GetComponent on every access rather than stored.
		/// </summary>
		internal GridCellStretch GridCellStretch
		{
			get { return GetComponent<GridCellStretch>(); }
		}

		internal string PlayerName
		{
			set { _playerNameLabel.text = value; }
		}

		/// <summary>
		/// A rank of 42 shows as "#42".
		/// </summary>
		internal long Rank
		{
			set { _rankLabel.text = string.Format("#{0}", value); }
		}

		/// <summary>
		/// N0 groups thousands with no decimals, so 1234567 shows "1,234,567" under an English
		/// culture.
		/// </summary>
		internal long Score
		{
			set { _scoreLabel.text = value.ToString("N0"); }
		}

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Ignore; }
		}
	}
}
