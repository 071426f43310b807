namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
	/// <summary>
	/// Instances of this class are passed to <see cref="PlayerViewController.Init"/> to control the display
	/// of badges in the player view if any are applicable. Use the static properties to get instances for commonly
	/// used display modes.
	/// </summary>
	public class PlayerViewBadgeMode
	{
		/// <summary>
		/// If true and the provided player qualifies, the view will display the league badge image and name.
		/// </summary>
		public bool DisplayWorldTourLeague { get; set; }

		/// <summary>
		/// If true and the provided player qualifies, the view will display the player's social match rank title.
		/// </summary>
		public bool DisplaySocialChallengeLeaderBoardRank { get; set; }

		/// <summary>
		/// Factory to return a new instance of <see cref="PlayerViewBadgeMode"/> that displays social leaderboard ranks.
		/// </summary>
		public static PlayerViewBadgeMode SocialChallengeLeaderBoard
		{
			get { return new PlayerViewBadgeMode {DisplaySocialChallengeLeaderBoardRank = true}; }
		}

		/// <summary>
		/// Factory to return a new instance of <see cref="PlayerViewBadgeMode"/> that displays world tour league badges.
		/// </summary>
		public static PlayerViewBadgeMode WorldTourLeague
		{
			get { return new PlayerViewBadgeMode {DisplayWorldTourLeague = true}; }
		}
	}
}
