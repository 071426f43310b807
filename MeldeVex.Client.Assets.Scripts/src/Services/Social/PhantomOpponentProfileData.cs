/*
 * Protobuf-serializable record of a display name, raw picture bytes and a start time, also tagged
 * with a string-keyed dictionary of itself as a generic type.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Social
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Dictionary<string, PhantomOpponentProfileData>))]
    public class PhantomOpponentProfileData
    {
        public PhantomOpponentProfileData()
        { }

        /// <summary>
        /// Member numbers 1 to 3 are the protobuf field tags, so changing them breaks reading data
        /// already serialized.
        /// </summary>
        [ProtoMember(1)]
        public string DisplayName { get; set; }

        [ProtoMember(2)]
        public byte[] ProfilePicture { get; set; }

        [ProtoMember(3)]
        public DateTime StartTime { get; set; }
    }
}
