/*
 * Stores a last-seen friend count as a protobuf-net contract, with LastFriendsCount written under
 * field number 1.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Client.Assets.Scripts.Services.Analytics
{
    [ProtoContract]
    public class SocialSuiteFriendAnalyticsInfo
    {
        public SocialSuiteFriendAnalyticsInfo()
        {
        }

        public SocialSuiteFriendAnalyticsInfo(int count)
        {
            LastFriendsCount = count;
        }
        
        [ProtoMember(1)]
        public Int32 LastFriendsCount      { get; set; }
    }
}
