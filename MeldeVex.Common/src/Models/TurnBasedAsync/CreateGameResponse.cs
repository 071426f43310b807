/*
 * Protobuf contract sent back when a turn-based game is created, pairing the new game with its
 * inventory adjustments.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Round;
using TorneVik.Common;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<CreateGameResponse>))]
    public class CreateGameResponse
    {
        /// <summary>
        /// Field numbers 1 and 2 fix the wire layout, so they must stay unchanged.
        /// </summary>
        [ProtoMember(1)]
        public TurnBasedGame Game { get; set; }

        /// <summary>
        /// Inventory changes applied when the game was created.
        /// </summary>
        [ProtoMember(2)]
        public InventoryAdjustmentDto Adjustments { get; set; }
    }
}
