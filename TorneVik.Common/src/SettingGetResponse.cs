/*
 * Response with string key/value settings, which the constructor creates empty, and an optional
 * HelpShiftUserMetadata that stays null unless it is set.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class SettingGetResponse
    {
        public SettingGetResponse()
        {
            Settings = new Dictionary<string, string>();
        }

        [ProtoMember(1)]
        public Dictionary<string, string> Settings { get; set; }

        [ProtoMember(2)]
        public HelpShiftUserMetadata HelpShiftMetadata { get; set; }
    }
}
