/*
 * String identifiers for the four World Tour notification kinds: season start, time awareness,
 * award claim and league update.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards {
  public static class WorldTourNotificationType {

    public const string SeasonStart = "season_start";
    public const string TimeAwareness = "time_awareness";
    public const string AwardClaim = "award_claim";
    public const string LeagueUpdate = "league_update";
  }
}
