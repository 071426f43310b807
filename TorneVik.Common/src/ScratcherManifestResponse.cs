/*
 * Protobuf response mapping string keys to scratcher inventory adjustments.
 */
namespace TorneVik.Common
{
    using System.Collections.Generic;
    using ProtoBuf;
    using TorneVik.Common;

    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class ScratcherManifestResponse
    {
        [ProtoMember(1)]
        public Dictionary<string, InventoryAdjustmentDto> ScratcherInventoryAdjustments { get; set; }
    }
}
