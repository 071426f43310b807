/*
 * Protobuf-serialised local record of how many ads were shown and when the last gift box ad
 * appeared.
 */
using ProtoBuf;
using System;

namespace MeldeVex.Client.Assets.Scripts.Services.Ads
{
    [ProtoContract]
    public class AdsLocalInfo
    {
        public AdsLocalInfo() { }
        
        [ProtoMember(1)]
        public int TimesShowed { get; set; }

        [ProtoMember(2)]
        public DateTime LocalTimeLastGiftBoxAdShown { get; set; }
    }
}
