/*
 * Reads bot tuning values, falling back to 1 for fake thinking time and 1.5 for readability delay
 * when the BotTuning reference is null; a non-null tuning's values are returned as stored.
 */
using MeldeVex.Common.Models.Bots;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class BotTuningExtensions
    {
        private const float DefaultFakeThinkingTime = 1f;
        private const float DefaultReadabilityDelay = 1.5f;
        public const float MinThinkingTimeForAnimation = 1.5f;

        public static float GetFakeThinkingTimeOrDefault(this BotTuning botTuning)
        {
            return botTuning != null ? botTuning.FakeThinkingTime : DefaultFakeThinkingTime;
        }

        public static float GetReadabilityDelayOrDefault(this BotTuning botTuning)
        {
            return botTuning != null ? botTuning.ReadabilityDelay : DefaultReadabilityDelay;
        }
    }
}
