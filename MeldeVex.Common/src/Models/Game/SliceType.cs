using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Game
{
    //these values are directly used for serialization
    // they are also directly mapped into the Sql DLL
    [JsonNumeric]
    [ProtoContract]
    public enum SliceType
    {
        /// <summary>
        /// Money is zero, so a slice type that is never set reads as Money. The numbers are stored
        /// and sent as they are.
        /// </summary>
        [ProtoEnum]
        Money = 0,
        [ProtoEnum]
        Bankrupt = 1,
        /// <summary>
        /// Value 2 is not used. Leave the gap so stored and sent numbers keep their meaning.
        /// </summary>
        [ProtoEnum]
        LoseATurn = 3,
        [ProtoEnum]
        Prize = 4,
        [ProtoEnum]
        BronzeEnvelope = 5,
        [ProtoEnum]
        SilverEnvelope = 6,
        [ProtoEnum]
        GoldEnvelope = 7,
        /// <summary>
        /// Prize wedges of the gacha wheel (Wheel.GachaWheel), on the next free numbers.
        /// </summary>
        [ProtoEnum]
        Prize2 = 8,
        [ProtoEnum]
        Prize3 = 9,
        [ProtoEnum]
        Prize4 = 10,
        [ProtoEnum]
        Prize5 = 11,
        /// <summary>
        /// A blank slot on the wheel.
        /// </summary>
        [ProtoEnum]
        Empty = 12,
        //power ups start at 1000
        [ProtoEnum]
        FreePlay = 1000,
        [ProtoEnum]
        Multiplier = 1001,
        [ProtoEnum]
        ThreeInOne = 1002,
        [ProtoEnum]
        Surprise = 1003,
        [ProtoEnum]
        FiftyFifty = 1004,
        [ProtoEnum]
        Vowel = 1005,
        [ProtoEnum]
        Mystery = 1006,
        [ProtoEnum]
        Power = 1007,
        [ProtoEnum]
        Express = 1008,
        [ProtoEnum]
        Theft = 1009,
        [ProtoEnum]
        DoubleOrNothing = 1010,
        //leagues start at 1011
        [ProtoEnum]
        BrassLeague = 1011,
        /// <summary>
        /// League slices run from 1011 to 1016, Brass through Diamond, in tier order. A range check
        /// on these numbers depends on that order.
        /// </summary>
        [ProtoEnum]
        BronzeLeague = 1012,
        [ProtoEnum]
        SilverLeague = 1013,
        [ProtoEnum]
        GoldLeague = 1014,
        [ProtoEnum]
        PlatinumLeague = 1015,
        [ProtoEnum]
        DiamondLeague = 1016,
        /// <summary>
        /// Special wedges after the leagues, from 1017; they are special because they are at or
        /// above 1000.
        /// </summary>
        [ProtoEnum]
        YouWillGetRich = 1017,
        [ProtoEnum]
        MinigameWheelWar = 1018,
        [ProtoEnum]
        MinigameCollect = 1019,
        [ProtoEnum]
        MinigameAsteroids = 1020,
        [ProtoEnum]
        MinigameMatch = 1021,
        [ProtoEnum]
        MoneyBuffFlat = 1022,
        [ProtoEnum]
        MoneyBuffNegative = 1023,
        [ProtoEnum]
        MoneyBuffPositive = 1024,
        [ProtoEnum]
        MoneyBuffMultiplier = 1025,
        [ProtoEnum]
        MondayMadness = 1026,
        [ProtoEnum]
        ProtectYourMoneyBank = 1027,
        [ProtoEnum]
        ProtectYourMoneyLoseTurn = 1028,
    }
}
