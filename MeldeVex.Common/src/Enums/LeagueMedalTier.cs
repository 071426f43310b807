/*
 * Medal tiers numbered 1 to 4. No member has the value 0, which is the value of an unset field.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum LeagueMedalTier
    {

        [ProtoEnum]
        Bronze = 1,
        [ProtoEnum]
        Silver = 2,
        [ProtoEnum]
        Gold = 3,
        [ProtoEnum]
        Platinum = 4
    }
}
