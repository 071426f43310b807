using ProtoBuf;
using System;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Social
{
    /// <summary>
    /// Fields shared between server and client versions of the
    /// response object that encapsulates a friend and their status
    /// in relation to the user making the request.
    /// </summary>
    [ProtoContract]
    public sealed class SocialFriend
    {
        [ProtoMember(1)]
        public BasePlayer BasePlayer { get; set; }

        [ProtoMember(2)]
        public DateTime LastInteracted { get; set; }
    }
}
