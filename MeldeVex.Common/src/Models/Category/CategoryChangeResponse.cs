/*
 * A response payload for a category change, carrying the show id and boost count along with prize
 * drops, bot tuning and a standard round.
 */
using ProtoBuf;
using TorneVik.Common;
using MeldeVex.Common.Models.Bots;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Shows.Prizes;

namespace MeldeVex.Common.Models.Category
{
    [ProtoContract]   
    [ProtobufGenericType(typeof (Response<>))]
    public class CategoryChangeResponse
    {
        [ProtoMember(1)]
        public int CategoryBoostCount { get; set; }
        [ProtoMember(2)]
        public string ShowId { get; set; }
        /// <summary>
        /// Cost and change limit are nullable, so an unset value arrives as null rather than 0.
        /// </summary>
        [ProtoMember(3)]
        public int? CategoryBoostCost { get; set; }
        [ProtoMember(4)]
        public int? MaxCategoryBoostChangeLimit { get; set; }
        [ProtoMember(5)]
        public ShowPrizeDrops PrizeDrops { get; set; }
        [ProtoMember(6)]
        public BotTuning BotTuning { get; set; }
        [ProtoMember(7)]
        public StandardRound StandardRound { get; set; }
    }
}
