/*
 * Tracks the user's losing streak across sessions in a disk cache and uses it to decide whether a
 * sandbagging bot is needed. BotService registers for ShowEndEvent in Init. On a win, each show
 * end replaces the stored BotServiceState. On a loss, it stamps the window start if this is the
 * first loss, bumps the count and saves. NeedSandbaggingBot reads the same stored state and
 * compares the time since the window opened, and the loss count, with limits from
 * GameConfigurations.Bots.
 */
using System;
using ProtoBuf;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Bots
{
    /// <summary>
    /// Protobuf-serialized record of the streak; a fresh instance opens its window now with zero
    /// losses.
    /// </summary>
    [ProtoContract]
    public class BotServiceState
    {
        public BotServiceState()
        {
            TimeWindowOpen = DateTime.UtcNow;
            ConsecutiveLosses = 0;
        }

        [ProtoMember(1)]
        public DateTime TimeWindowOpen { get; set; }

        [ProtoMember(2)]
        public int ConsecutiveLosses { get; set; }
    }

    public class BotService : Singleton<BotService>, IDomainEventHandler, IDomainEventHandler<ShowEndEvent>
    {
        private static BotServiceState CurrentState
        {
            get
            {
                // Every read goes through the cache and falls back to a fresh state when the key
                // holds nothing yet.
                return DiskBasedCache.GetOrCreate(WheelCacheKeys.BotServiceLocalInfo, () =>
                {
                    return new BotServiceState();
                });
            }

            set
            {
                DiskBasedCache.Set(WheelCacheKeys.BotServiceLocalInfo, value);
            }
        }

        public bool NeedSandbaggingBot
        {
            get
            {
                // check if they've lost long enough
                if ((float)(DateTime.UtcNow - CurrentState.TimeWindowOpen).TotalSeconds > GameConfigurations.Bots.ConsecutiveLossTimeWindow)
                {
                    return false;
                }

                var accomplishmentLevel = Singleton<AchievementService>.Instance.AchievementData.Level;
                // Players at or above the mature level use the mature allowance, others the
                // new-player one; with an allowance of 3, the third loss inside the window turns
                // sandbagging on.
                var losses = accomplishmentLevel >= GameConfigurations.Bots.RubberbandLevelMature
                    ? GameConfigurations.Bots.RubberbandConsecutiveLossesAllowedMature
                    : GameConfigurations.Bots.RubberbandConsecutiveLossesAllowedNew;

                return CurrentState.ConsecutiveLosses >= losses;
            }
        }

        public void Init()
        {
            DomainEvents.RegisterDomainEventHandler<ShowEndEvent>(this);
        }

        public void Handle(ShowEndEvent evt)
        {
            if (evt.Request.DidUserWin)
            {
                CurrentState = new BotServiceState();
                return;
            }
            else
            {
                if (CurrentState.ConsecutiveLosses == 0)
                {
                    CurrentState.TimeWindowOpen = DateTime.UtcNow;
                }

                ++CurrentState.ConsecutiveLosses;
                SaveServiceState();
            }

            // Reached only for losses, because the win branch returns early.
            WoFDebug.LogFormatted(
                "%-%-%-%-%-%-  Game result: {0},  Consecutive losses: {1},  Time window: {2}",
                evt.Request.DidUserWin,
                CurrentState.ConsecutiveLosses,
                CurrentState.TimeWindowOpen
            );
        }

        private static void SaveServiceState()
        {
            DiskBasedCache.Set(WheelCacheKeys.BotServiceLocalInfo, CurrentState);
        }
    }
}
