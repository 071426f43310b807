/*
 * Legacy snapshot of a player's holdings as a protobuf message. Each currency or flag is held as a
 * single InventoryItem subclass, and collectibles, vanity frames and gift boxes are held in lists.
 * The constructor starts the three lists empty so that FindInventoryItem can enumerate them
 * without null checks. FindInventoryItem is the one lookup here, and it walks the slots in a fixed
 * order using a predicate the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Inventory
{
    [Obsolete("Use inventory/v2 models, remove after 3.16")]
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public partial class Inventory
    {
        [ProtoMember(1)]
        public LegacyTicket Tickets { get; set; }

        [ProtoMember(2)]
        public LegacyDollar Dollars { get; set; }

        [ProtoMember(3)]
        public LegacyXP XP { get; set; }

        [ProtoMember(4)]
        public List<LegacyCollectible> Collectibles { get; set; }

        [ProtoMember(5)]
        public LegacyDiamond Diamonds { get; set; }

        [ProtoMember(6)]
        public LegacyHint Hints { get; set; }

        [ProtoMember(7)]
        public LegacyTicketCapIncrease TicketCapIncrease { get; set; }

        [ProtoMember(8)]
        public LegacyRemoveAds RemoveAds { get; set; }

        [ProtoMember(9)]
        public List<LegacyVanityFrame> VanityFrames { get; set; }

        [ProtoMember(10)]
        public List<GiftBoxItem> GiftBoxes { get; set; }

        [ProtoMember(11)]
        public LegacyH2HCurrency H2HCurrency { get; set; }

        /// <summary>
        /// The three lists start empty. FindInventoryItem enumerates them directly, so setting one
        /// to null makes any search that reaches it throw.
        /// </summary>
        public Inventory()
        {
            Collectibles = new List<LegacyCollectible>();
            VanityFrames = new List<LegacyVanityFrame>();
            GiftBoxes = new List<GiftBoxItem>();
        }

        /// <summary>
        /// Returns the first item that matches the predicate, or null if nothing matches. It tests
        /// the single items in declaration order from Tickets to H2HCurrency and skips nulls, then
        /// checks collectibles, then gift boxes, then vanity frames. Example: with i =&gt;
        /// i.CommodityId == 7, a collectible with id 7 is returned only when no single item has id
        /// 7.
        /// </summary>
        public InventoryItem FindInventoryItem(Func<InventoryItem, bool> predicate)
        {
            if (Tickets != null && predicate(Tickets))
                return Tickets;

            if (Dollars != null && predicate(Dollars))
                return Dollars;

            if(XP != null && predicate(XP))
                return XP;

            if(Diamonds != null && predicate(Diamonds))
                return Diamonds;

            if(Hints != null && predicate(Hints))
                return Hints;

            if(TicketCapIncrease != null && predicate(TicketCapIncrease))
                return TicketCapIncrease;

			if(H2HCurrency != null && predicate(H2HCurrency))
				return H2HCurrency;

            // Returns inside the loop on the first match, so this behaves like FirstOrDefault
            // without a null result.
            foreach (var collectible in Collectibles.Where(collectible => predicate(collectible)))
                return collectible;

            foreach (var giftBox in GiftBoxes.Where(g => predicate(g)))
                return giftBox;

            return VanityFrames.FirstOrDefault(frame => predicate(frame));
        }
    }
}
