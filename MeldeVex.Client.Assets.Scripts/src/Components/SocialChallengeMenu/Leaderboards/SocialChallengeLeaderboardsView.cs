/*
 * Extends LeaderboardsView with what the social challenge leaderboard controller needs: an anchor
 * widget for its weekly progress panel, a badge texture hook and a score format override.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using DecimalExtensions = MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.DecimalExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards
{
	public class SocialChallengeLeaderboardsView : LeaderboardsView
	{
		/// <summary>
		/// The controller creates one scroll view per value, in declaration order, and casts a
		/// value to int as the start index, so the declaration order and the list index must stay
		/// aligned.
		/// </summary>
		public enum SocialChallengeLeaderboardsTabType
		{
			MyTitle,
			AllPlayers,
			MyFriends
		}

#pragma warning disable 649 // Field is never assigned to and will always have its default value null
		[SerializeField]
		[Header("Head to Head Leaderboards")]
		private UIWidget _h2HInfoContainer;
		[SerializeField]
		private UITexture _myTitleBadgeTexture;
#pragma warning restore 649 // Field is never assigned to and will always have its default value null

		internal UIWidget H2HInfoContainer { get { return _h2HInfoContainer; } }

		/// <summary>
		/// Null textures are skipped, so the badge keeps the texture it last showed.
		/// </summary>
		internal Texture PlayerScopeBadgeTexture { set { if (value != null)_myTitleBadgeTexture.SafeSetTexture(value); } }

		protected override DecimalExtensions.CurrencyFormatSettings DefaultScoreCurrencyFormatSettings
		{
			get
			{
				return new DecimalExtensions.CurrencyFormatSettings(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.H2HCurrency, true);
			}
		}
	}
}
