/*
 * Protobuf-serialisable map from LocationKey to a count of unseen collectibles. The constructor
 * starts it empty, so the map is non-null by default.
 */
using ProtoBuf;
using System.Collections.Generic;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Services.Inventory
{
    [ProtoContract]
    public class UnseenCollectibles
    {
        [ProtoMember( 1 )]
        public Dictionary<LocationKey, int> UnseenCollectiblesCount { get; set; }

        public UnseenCollectibles()
        {
            UnseenCollectiblesCount = new Dictionary<LocationKey, int>();
        }
    }
}
