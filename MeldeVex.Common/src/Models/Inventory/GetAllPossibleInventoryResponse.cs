/*
 * Protobuf response that carries a legacy Inventory next to three separate lists of collectibles,
 * vanity frames and gift boxes. The lists are held apart from the inventory as unowned items. The
 * ProtobufGenericType attribute ties the type to Response<>.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Inventory
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public partial class GetAllPossibleInventoryResponse
    {
        [ProtoMember(1)]
        public Inventory Inventory { get; set; }

        [ProtoMember(2)]
        public List<LegacyCollectible> UnownedCollectibles { get; set; }

        [ProtoMember(3)]
        public List<LegacyVanityFrame> UnownedVanityFrames { get; set; }

        [ProtoMember(4)]
        public List<GiftBoxItem> UnownedGiftBoxes { get; set; }
    }
}
