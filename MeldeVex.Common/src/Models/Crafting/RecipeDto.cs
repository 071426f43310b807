/*
 * A recipe made of a title and description, with two InventoryAdjustmentDto values: one for the
 * ingredients it uses and one for the rewards it gives.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Crafting
{
    [ProtoContract]
    public class RecipeDto
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string Title { get; set; }

        [ProtoMember(3)]
        public string Description { get; set; }

        [ProtoMember(4)]
        public InventoryAdjustmentDto Ingredients { get; set; }

        [ProtoMember(5)]
        public InventoryAdjustmentDto Rewards { get; set; }
    }
}
