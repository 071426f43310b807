/*
 * Decides whether the player may open leaderboards by combining the access flags from the wheel
 * championship and head-to-head services.
 */
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Leaderboards
{
	public class LeaderboardsService : Singleton<LeaderboardsService>
	{
		/// <summary>
		/// The default, Any, allows access when either mode does; All needs both. Both composite
		/// cases recurse into the single-mode cases. Any other enum value returns false.
		/// </summary>
		public bool IsAccessToLeaderboardsAllowed(
			AllowedLeaderboards leaderboards = AllowedLeaderboards.Any)
		{
			switch (leaderboards) {
			case AllowedLeaderboards.WheelChampionship:
				return WorldTourLeaderboardsService.Instance.IsAccessToLeaderboardsAllowed;
			case AllowedLeaderboards.HeadToHead:
				return SocialChallengeGamesService.Instance.IsAccessToLeaderboardsAllowed;
			case AllowedLeaderboards.All:
				return IsAccessToLeaderboardsAllowed(
					AllowedLeaderboards.WheelChampionship) &&
					IsAccessToLeaderboardsAllowed(AllowedLeaderboards.HeadToHead);
			case AllowedLeaderboards.Any:
				return IsAccessToLeaderboardsAllowed(
					AllowedLeaderboards.WheelChampionship) ||
					IsAccessToLeaderboardsAllowed(AllowedLeaderboards.HeadToHead);
			default:
				return false;
			}
		}
	}
}
