/*
 * Protobuf enum of game conditions with implicit values 0 to 3, in declaration order.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum Condition
    {
        GameOver,
        GameComplete,
        Win,
        TurnOver,
    }
}
