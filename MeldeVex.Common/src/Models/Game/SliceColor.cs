using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Game
{
    //these values are directly used for serialization
    // they are also directly mapped into the Sql DLL
    [JsonNumeric]
    [ProtoContract]
    public enum SliceColor
    {
        /// <summary>
        /// Black is zero, so a colour that is never set reads as Black. The numbers are stored and
        /// sent as they are, so add new colours at the end and never reorder.
        /// </summary>
        [ProtoEnum]
        Black = 0,

        [ProtoEnum]
        Lavender = 1,
        
        [ProtoEnum]
        Yellow = 2,
        
        [ProtoEnum]
        Blue = 3,
        
        [ProtoEnum]
        White = 4,
        
        [ProtoEnum]
        Red = 5,
        
        [ProtoEnum]
        Pink = 6,
        
        [ProtoEnum]
        Green = 7,
        
        [ProtoEnum]
        Orange = 8,

        /// <summary>
        /// None is the colour set for wedges that do not use their own colour.
        /// </summary>
        [ProtoEnum]
        None = 9,

        [ProtoEnum]
        Gold = 10,

        [ProtoEnum]
        Neutral = 11,

        [ProtoEnum]
        MoneyNeutral = 12,

        [ProtoEnum]
        SpecialLabel = 13,
    }
}
