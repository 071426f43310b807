using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum FormFactor
    {
        /// <summary>
        /// Numbers are implied by order, so new form factors must be appended.
        /// </summary>
        [ProtoEnum]
        Unknown,
        // http://en.wikipedia.org/wiki/Smartphone
        [ProtoEnum]
        Smartphone,
        // http://en.wikipedia.org/wiki/Feature_phone
        // BAD, need a better name that does not include "phone"
        //
        // Don't use this enum, unless you have a really good reason.
        //
        // Consider instead to only change the GameBoard.resolution.
        [ProtoEnum]
        FeaturePhone,
        // http://en.wikipedia.org/wiki/Table_PC_(device)
        [ProtoEnum]
        Tablet,
        // http://en.wikipedia.org/wiki/Portable_media_player
        [ProtoEnum]
        PortableMediaPlayer,
        // http://en.wikipedia.org/wiki/Desktop_computer
        [ProtoEnum]
        Desktop,
        // http://en.wikipedia.org/wiki/Video_game_console
        [ProtoEnum]
        Console,
        // http://en.wikipedia.org/wiki/Phablet
        [ProtoEnum]
        Phablet,
    }
}
