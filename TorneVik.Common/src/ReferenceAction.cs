/*
 * Protobuf enum of in-game actions with explicit values 0 to 6; TurnBonusRoll is zero, so an unset
 * value reads as TurnBonusRoll rather than no action.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum ReferenceAction
    {
        [ProtoEnum]
        TurnBonusRoll = 0,
        [ProtoEnum]
        Rewind = 1,
        [ProtoEnum]
        ResetExpiration = 2,
        [ProtoEnum]
        PayAhead = 3,
        [ProtoEnum]
        Resurrection = 4,
        [ProtoEnum]
        DoOver = 5,
        [ProtoEnum]
        ExtraCredit = 6
    }
}
