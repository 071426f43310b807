/*
 * Protobuf model of one show: its rounds, prize drops, players, location, bot tuning, loot
 * settings and streak level. It also computes a difficulty and picks out the device's player.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Bots;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Shows.Prizes;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Shows
{
    [ProtoContract]
	[ProtobufGenericType(typeof(Response<>))]
    public sealed class Show
    {
        [ProtoMember(1)]
        public string ShowId { get; set; }

        [ProtoMember(4)]
        public StandardRound StandardRound { get; set; }

        [ProtoMember(5)]
        public BonusRound BonusRound { get; set; }

        [ProtoMember(6)]
        public ShowPrizeDrops PrizeDrops { get; set; }

        [ProtoMember(7)]
        public List<Player> Players { get; set; }

        [ProtoMember(8)]
        public int LocationId { get; set; }
        
        [ProtoMember(9)]
        public BotTuning BotTuning { get; set; }

        [ProtoMember(10)]
        public int? CategoryBoostCost { get; set; }

        [ProtoMember(11)]
        public int? MaxCategoryBoostChangeLimit { get; set; }

        [ProtoMember(12)]
        public ShowLootConfigDto LootConfig { get; set; }

        [ProtoMember(13)]
        public List<WedgeLootConfigDto> PrizeWedgeLootConfigs { get; set; }

        [ProtoMember(14)]
        public int StreakLevel { get; set; }

        /// <summary>
        /// A missing round counts as difficulty 0, so a show that has only a standard round still
        /// gets a score.
        /// </summary>
        private int StandardRoundDifficulty => StandardRound?.Puzzle.PuzzleDifficulty ?? 0;
        private int BonusRoundDifficulty => BonusRound?.Puzzle.PuzzleDifficulty ?? 0;

        /// <summary>
        /// The standard round counts twice as much as the bonus round; for example, standard 3 and
        /// bonus 5 give 2*3+5 = 11.
        /// </summary>
        public int ShowDifficulty => 2 * StandardRoundDifficulty + BonusRoundDifficulty;

        /// <summary>
        /// The first Players entry is taken as this device's player; a null or empty list gives
        /// null.
        /// </summary>
        public Player DevicePlayer => (Players == null || Players.Count < 1) ? null : Players[0];
    }
}
