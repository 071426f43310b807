/*
 * Extension helpers for bot logic; IsCommon counts a letter as common when its Frequency value is
 * below the current show's BotTuning common-frequency threshold.
 */
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Shows;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Bots
{
    static class BotExtensions
    {
        public static bool IsCommon(this Letter letter)
        {
            return letter.Frequency() < Singleton<ShowService>.Instance.CurrentShow.Show.BotTuning.CommonFrequencyThreshold;
        }

        public static void LogBotCadenceData(this Show show)
        {
        }
    }
}
