/*
 * Builds a fixed tutorial Show with one human player, two preset tutorial players, the tutorial
 * location and wheel, a toss-up solve time of 30 for bots, and a loot table holding only a
 * keychain. Both methods read whether the CompletedTutorialShow prompt is done. That one check
 * picks the human's identity and the puzzle, so a repeat run shows the device user's name and the
 * second puzzle.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Common.Models.Bots;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Shows.Prizes;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;
using TorneVik.Common.PrizeBoxes;

namespace MeldeVex.Client.Assets.Scripts.Services.Tutorial
{
    using Show = MeldeVex.Common.Models.Shows.Show;
    using Wheel = MeldeVex.Common.Models.Game.Wheel;
    public static class StandardRoundTutorialShow
    {
        public static Show CreateStandardRoundTutorialShow()
        {
            // Despite its name, this flag is the CompletedTutorialShow prompt state. It is not a
            // login check.
            bool loggedIn = Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.CompletedTutorialShow);
            // A first-time player gets UserId 0 and the placeholder name "You" for both Name and
            // DisplayName.
            Player humanPlayer = new Player
            {
                UserId = loggedIn ? Singleton<UserService>.Instance.DeviceUserDtoId : 0,
                Name = loggedIn ? Singleton<UserService>.Instance.User.GetDisplayName() : "You",
                DisplayName =  loggedIn ? Singleton<UserService>.Instance.User.GetDisplayName() : "You",
                PlayerType = PlayerType.Human,
                Money = 0
            };

            return new Show
            {
                StandardRound = CreateStandardRound(),
                LocationId = LocationKey.Tutorial.Value,
                Players = new List<Player> { humanPlayer, TutorialSettings.StandardRoundTutorial.Players.Player3,  TutorialSettings.StandardRoundTutorial.Players.Player2},
                BotTuning = new BotTuning
                {
                    TimeToSolveTossUp = 30
                },
                LootConfig = new ShowLootConfigDto {
                    StandardLootConfig = new PrizeBoxTypeDto
                    {
                        Loot = new List<PrizeBoxLootDto>
                        {
                            new PrizeBoxLootDto
                            {
                                // Min and Max are both 1, which fixes the quantity at one, and
                                // Chance is 100.
                                CommodityKey = "C.Keychain",
                                Min = 1,
                                Max = 1,
                                Chance = 100m
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// This method re-reads the same prompt rather than taking the flag as an argument. The
        /// puzzle matches the player identity only while that prompt state is unchanged between the
        /// two reads.
        /// </summary>
        private static StandardRound CreateStandardRound()
        {
           return new StandardRound
            {
                Puzzle = Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.CompletedTutorialShow) ? TutorialSettings.StandardRoundTutorial.Puzzle2: TutorialSettings.StandardRoundTutorial.Puzzle, //Static content
                RoundId = "StandardRoundTutorial",
                Wheel = Wheel.TutorialWheel
            };
        }
    }
}
