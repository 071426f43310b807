/*
 * Builds the profile stats section from a WheelUserStats snapshot. SetUserStats creates six groups
 * in a fixed order: overall, world tour, fast play, head to head, tournaments and crafting. Each
 * group reads named stat keys and pairs them with display titles and icon sprite names. All groups
 * are added to the view before its foldout state is refreshed. The world tour group is first added
 * without a passport image. The texture for the player's level location is then loaded
 * asynchronously, and the group is rebuilt with it and passed to the view's UpdateStat.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Stats;
using TorneVik.Common;
using static TorneVik.Common.StandardStats;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class UserStatsSectionContentViewController : ProfileSectionContentViewControllerBase
    {
        private int CurrentUserId { get; set; }

        /// <summary>
        /// Asserts that stats is non-null, and reads player.Level both for the world tour group and
        /// for the passport load. Each call adds entries to the view and does not remove any that
        /// are already there.
        /// </summary>
        public void SetUserStats(int currentUserId, WheelUserStats stats, BasePlayer player)
        {
            WoFDebug.Assert(stats != null, "Stats is null");

            CurrentUserId = currentUserId;

            // Groups are handed to the view in this list order.
            var statGroupsList = new System.Collections.Generic.List<UserStatsSectionContentView.StatGroupData> {
                GetOverallStats(stats), GetWorldTourStats(stats, player), GetFastPlayStats(stats),
                GetHeadToHeadStats(stats), GetTournamentsStats(stats), GetCraftingStats(stats)
            };

            var view = GetView<UserStatsSectionContentView>();
            foreach (var statGroupData in statGroupsList)
            {
                view.AddStatsEntry(statGroupData);
            }

            // Runs once every group has been added, before the passport texture arrives.
            view.UpdateFoldoutState();

            // The callback can fire after the view is gone, which is why the destroyed check comes
            // first. The rebuilt group has the same title and stat values as the first pass. It
            // differs only in carrying the loaded texture on the Furthest Destination row.
            LoadPassportTexture(player.Level, texture =>
             {
                    if (view.IsInvalidOrDestroyed()) return;

                    var worldTourStatData = GetWorldTourStats(stats, player, texture);
                 view.UpdateStat(worldTourStatData);
             });
        }

        /// <summary>
        /// Each row pairs a display title with an icon sprite name and the raw value read for its
        /// stat key.
        /// </summary>
        private UserStatsSectionContentView.StatGroupData GetOverallStats(WheelUserStats stats)
        {
            var boxesOpenedCount = stats.GetStat("GiftBox.Open.All");
            var spinsCount = stats.GetStat("Show.SpinWheel");
            var gamesPlayedCount = stats.GetStat("TotalShowsCompleted");

            return new UserStatsSectionContentView.StatGroupData("OVERALL", new System.Collections.Generic.List<UserStatsSectionContentView.StatData>
            {
                new UserStatsSectionContentView.StatData("Games Played", "overall_games_played", gamesPlayedCount),
                new UserStatsSectionContentView.StatData("Wheel Spins", "total_spins", spinsCount),
                new UserStatsSectionContentView.StatData("Souvenir Boxes Opened", "boxes_opened", boxesOpenedCount)
            });
        }

        /// <summary>
        /// The destination name is looked up from the player's current level each time the group is
        /// built. That row takes a texture in place of an icon sprite name; the texture is null on
        /// the first pass and set after the passport load.
        /// </summary>
        private UserStatsSectionContentView.StatGroupData GetWorldTourStats(WheelUserStats stats, BasePlayer player,
            UnityEngine.Texture passportTexture = null)
        {
            var furthestDestination = Singleton<PlayerProfileService>.Instance.GetLocationForLevel(player.Level).Name;

            var collectionsCompletedCount = stats.GetStat("RedeemCollection");
            var gamesPlayedCount = stats.GetStat("ShowsCompleted");

            return new UserStatsSectionContentView.StatGroupData("WORLD TOUR",
                new System.Collections.Generic.List<UserStatsSectionContentView.StatData>
                {
                    new UserStatsSectionContentView.StatData("Games Played", "world_tour_games_played", gamesPlayedCount),
                    new UserStatsSectionContentView.StatData("Furthest Destination", passportTexture,
                        furthestDestination),
                    new UserStatsSectionContentView.StatData("Collections Completed", "collections_complete",
                        collectionsCompletedCount)
                });
        }

        private UserStatsSectionContentView.StatGroupData GetFastPlayStats(WheelUserStats stats)
        {
            // The diamonds key is built by the Tournaments helper for fast-play prizes of
            // "Diamonds" rather than written as a literal.
            var diamondsWonInFastPlays = stats.GetStat(Tournaments.TotalFastPlayPrizesWonOf("Diamonds"));
            var fastPlayWinsCount = stats.GetStat("WinFastPlay");
            var gamesPlayedCount = stats.GetStat("FastPlaysCompleted");

            return new UserStatsSectionContentView.StatGroupData("FAST PLAY",
                new System.Collections.Generic.List<UserStatsSectionContentView.StatData>
                {
                    new UserStatsSectionContentView.StatData("Games Played", "fast_play_games_played", gamesPlayedCount),
                    new UserStatsSectionContentView.StatData("1st Place Wins", "1st_place_wins", fastPlayWinsCount),
                    new UserStatsSectionContentView.StatData("Diamonds Won", "diamonds_won_icon",
                        diamondsWonInFastPlays)
                });
        }

        private UserStatsSectionContentView.StatGroupData GetHeadToHeadStats(WheelUserStats stats)
        {
            var gamesPlayedCount = stats.GetStat("TurnBased.Play");
            var totalWinsCount = stats.GetStat("TurnBased.Win");
            // Ties are read so they can be added to wins below. For example, 5 wins and 2 ties
            // show "Total Wins" as 7.
            var tiesCount = stats.GetStat("TurnBased.Tie");
            var bestScoreCount = stats.GetStat("HighScore");

            return new UserStatsSectionContentView.StatGroupData("HEAD TO HEAD",
                new System.Collections.Generic.List<UserStatsSectionContentView.StatData>
                {
                    new UserStatsSectionContentView.StatData("Games Played", "head_to_head_games_played",
                        gamesPlayedCount),
                    new UserStatsSectionContentView.StatData("Total Wins", "total_wins", totalWinsCount + tiesCount),
                    new UserStatsSectionContentView.StatData("Best Score", "best_score", bestScoreCount)
                });
        }

        /// <summary>
        /// Games played here is the count of tournament entries, read from "EnterTournament".
        /// </summary>
        private UserStatsSectionContentView.StatGroupData GetTournamentsStats(WheelUserStats stats)
        {
            var gamesPlayedCount = stats.GetStat("EnterTournament");
            var diamondsWonInTournament = stats.GetStat(Tournaments.TotalTournamentPrizesWonOf("Diamonds"));
            var totalWinsCount = stats.GetStat("WinTournament");

            return new UserStatsSectionContentView.StatGroupData("TOURNAMENTS",
                new System.Collections.Generic.List<UserStatsSectionContentView.StatData>
                {
                    new UserStatsSectionContentView.StatData("Games Played", "tournaments_games_played",
                        gamesPlayedCount),
                    new UserStatsSectionContentView.StatData("Total Wins", "total_wins", totalWinsCount),
                    new UserStatsSectionContentView.StatData("Diamonds Won", "diamonds_won_icon",
                        diamondsWonInTournament)
                });
        }

        private UserStatsSectionContentView.StatGroupData GetCraftingStats(WheelUserStats stats)
        {
            var prizePlansRedeemedCount = stats.GetStat("CraftingRecipesRedeemed");
            var prizePlansUnlockedCount = stats.GetStat("PrizePlans");
            var craftingLettersEarnedCount = stats.GetStat("TotalLetters");

            return new UserStatsSectionContentView.StatGroupData("CRAFTING",
                new System.Collections.Generic.List<UserStatsSectionContentView.StatData>
                {
                    new UserStatsSectionContentView.StatData("Crafting Letters Earned", "letters_earned",
                        craftingLettersEarnedCount),
                    new UserStatsSectionContentView.StatData("Prize Plans Unlocked", "plans_unlocked",
                        prizePlansUnlockedCount),
                    new UserStatsSectionContentView.StatData("Prize Plans Redeemed", "plans_redeemed",
                        prizePlansRedeemedCount)
                });
        }

        /// <summary>
        /// Uses the same level-to-location lookup as the destination name, then asks the location
        /// asset helper for that location's passport. Only the texture is forwarded to onComplete
        /// through SafeCall; the location key passed back is dropped.
        /// </summary>
        private void LoadPassportTexture(int playerLevel, System.Action<UnityEngine.Texture> onComplete)
        {
            var location = Singleton<PlayerProfileService>.Instance.GetLocationForLevel(playerLevel);
            Singleton<LocationAssetHelper>.Instance.GetLocationPassport(location.LocationKeyOrNull(), (texture, locationKey) => onComplete.SafeCall(texture));
        }
    }
}
