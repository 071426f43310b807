/*
 * Three rarities, sent by number: Common 0, Rare 1, Uncommon 2.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum Rarity
    {

        [ProtoEnum]
        Common = 0,
        [ProtoEnum]
        Rare = 1,
        [ProtoEnum]
        Uncommon = 2
    }
}
