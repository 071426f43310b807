/*
 * Protobuf response carrying a list of legacy vanity frames, registered for use inside the generic
 * Response wrapper.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Inventory;
using TorneVik.Common;

namespace MeldeVex.Common.Models.VanityFrames
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<VanityFramesListResponse>))]
    [Obsolete("should use the inventory/v2 api to get vanity frames in inventory, remove after 3.16")]
    public class VanityFramesListResponse
    {
        [ProtoMember(1)]
        public List<LegacyVanityFrame> VanityFrames { get; set; }
    }
}
