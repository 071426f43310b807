/*
 * Social gift request kinds: GiftSend 0, GiftRequest 1, GiftPhantom 2.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum SocialGiftRequestType
    {

        [ProtoEnum]
        GiftSend = 0,
        [ProtoEnum]
        GiftRequest = 1,
        [ProtoEnum]
        GiftPhantom = 2
    }
}
