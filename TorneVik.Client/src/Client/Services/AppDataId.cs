/*
 * Protobuf-serializable holder for one id string, set to a fresh random GUID whenever constructed.
 */
using System;
using ProtoBuf;

namespace TorneVik.Client.Services
{
    [ProtoContract]
    public class AppDataId
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        public AppDataId()
        {
            Id = Guid.NewGuid().ToString();
        }
    }
}
