/*
 * Maps each owned commodity key to its line item; the constructor starts OwnedItems as an empty
 * dictionary rather than null.
 */
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class InventoryResponse
    {
        [ProtoMember(1)]
        public Dictionary<string, UserInventoryLineItemDto> OwnedItems { get; set; }

        public InventoryResponse()
        {
            OwnedItems = new Dictionary<string, UserInventoryLineItemDto>();
        }
    }
}
