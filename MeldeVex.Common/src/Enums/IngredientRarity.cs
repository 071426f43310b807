/*
 * Ingredient rarities ranked from 0 for Common up to 5 for Exotic, so comparing the numbers
 * follows the listed order.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum IngredientRarity
    {

        [ProtoEnum]
        Common = 0,
        [ProtoEnum]
        Uncommon = 1,
        [ProtoEnum]
        Rare = 2,
        [ProtoEnum]
        Epic = 3,
        [ProtoEnum]
        Legendary = 4,
        [ProtoEnum]
        Exotic = 5
    }
}
