// Stand-in for the game's server: the routes of the profile jobs that do more than read or write a field: achievements
// completed, with their rewards credited; the starting frames a new account holds.
using System.Collections.Generic;
using System.Linq;
using Errors = TorneVik.Common.Errors;
using MeldeVex.Common.Models.Achievements;
using TorneVik.Common;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;

namespace GameServer
{
    internal sealed partial class Routes
    {
        private void ProfileRoutes()
        {
            // A new account holds the starting frames, which the commodities manifest lists.
            foreach (var frame in ProfileContent.StartingFrames)
            {
                Content.Commodities[frame.Key] = frame;
                Content.StartingInventory[frame.Key] = 1;
            }
        }

        /// <summary>
        /// Completes the achievements the client claims, each a level or goal the player has reached and not yet completed,
        /// and credits their rewards; the answer is the player's achievements after.
        /// </summary>
        private static AchievementResponse CompleteAchievements(Account user, AchievementCompleteRequest request)
        {
            var before = Achievements(user);
            var all = before.Achievements.Level
                .Concat(before.Achievements.Meta.Values.SelectMany(goals => goals))
                .Concat(before.DailyAchievements.Meta.Values.SelectMany(goals => goals)).ToList();
            foreach (var id in request.Ids ?? new List<int>())
            {
                var achievement = all.FirstOrDefault(a => a.Id == id) ?? throw Fail(Errors.Achievements.InvalidAchievement);
                if (achievement.Status == AchievementStatus.Incomplete) throw Fail(Errors.Achievements.NoProgressSupplied);
                if (achievement.Status == AchievementStatus.Complete || !user.Granted.Add(ProfileContent.GrantOf(achievement)))
                    throw Fail(Errors.Achievements.AchievementAlreadyComplete);
                user.Adjust(achievement.AchievementRewards.Select(r => new LineItemAdjustmentDto { CommodityKey = r.CommodityKey, Quantity = r.Quantity ?? 0 }));
            }
            return Achievements(user);
        }
    }
}
