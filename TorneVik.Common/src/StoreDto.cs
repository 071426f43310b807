/*
 * Holds the store's storefront mappings keyed by string, plus a version string for the whole
 * store.
 */
using System;
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class StoreDto
    {
        [ProtoMember(1)]
        public Dictionary<string, StoreFrontMappingDto> StoreFronts { get; set; }
        
        [ProtoMember(2)]
        public string Version { get; set; }
    }
}
