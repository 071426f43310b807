/*
 * Encodes and decodes four legacy inventory item types to and from the protobuf wire format, using
 * protobuf-net's ProtoReader and ProtoWriter inside the Serializers type model. Every item carries
 * fields 1 to 7, taken from its InventoryItem part: id, quantity, name, mapped value, item type,
 * metadata map and key. LegacyTicket adds fields 101 to 104 for its cap and recharge values. Each
 * Read loops over field headers until the message ends and creates the target on the first field,
 * so a passed-in instance is filled in place and an empty message still yields a new one. Each
 * Write checks the exact runtime type, then emits fields in ascending number order, leaving out
 * null strings, empty nullables and null maps.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using MeldeVex.Common.Models.Gamification;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Services;
using TorneVik.Common;

namespace MeldeVex.Client
{
    public sealed partial class Serializers : TypeModel
    {
        /// <summary>
        /// Decodes a LegacyRemoveAds from b, merging into a when it is not null. Only field numbers
        /// 1 to 7 are mapped, and every other number is skipped, so extra fields sent for a richer
        /// item type are dropped instead of failing the read.
        /// </summary>
        private static LegacyRemoveAds Read(LegacyRemoveAds a, ProtoReader b)
        {
            // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends
            // the loop; num holds the field number of each header in turn.
            for (int num; (num = b.ReadFieldHeader()) > 0;)
            {
                switch (num)
                {
                    case 1:
                        // Each case creates the object lazily, so an instance passed in by the
                        // caller is reused. NoteObject registers a new instance with the reader at
                        // once, before any of its fields are filled.
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyRemoveAds(), b);
                        }

                        ((InventoryItem)a).CommodityId = b.ReadInt32();
                        break;
                    case 2:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyRemoveAds(), b);
                        }

                        ((InventoryItem)a).Quantity = b.ReadInt32();
                        break;
                    case 3:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyRemoveAds(), b);
                        }

                        // A null result leaves Name as it was, so reading into an existing item
                        // never clears it.
                        var text = b.ReadString();
                        if (text != null)
                        {
                            ((InventoryItem)a).Name = text;
                        }

                        break;
                    // A present field 4 always produces a value, while an absent one leaves
                    // MappedValue untouched; this matches Write, which omits the field when
                    // MappedValue is null.
                    case 4:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyRemoveAds(), b);
                        }

                        ((InventoryItem)a).MappedValue = new int?(b.ReadInt32());
                        break;
                    case 5:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyRemoveAds(), b);
                        }

                        // Wire values are mapped explicitly: 0 becomes Unknown and 2 becomes Ads.
                        // Any other number, such as 1, reaches ThrowEnumException and fails the
                        // whole read.
                        var itemType = default(CommodityItemType);
                        // num is reused to hold the enum value; that is harmless because the for
                        // loop overwrites it with the next header.
                        num = b.ReadInt32();
                        switch (num)
                        {
                            case 0:
                                itemType = CommodityItemType.Unknown;
                                break;
                            case 2:
                                itemType = CommodityItemType.Ads;
                                break;
                            default:
                                b.ThrowEnumException(typeof(CommodityItemType), num);
                                break;
                        }

                        ((InventoryItem)a).ItemType = itemType;
                        break;
                    case 6:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyRemoveAds(), b);
                        }

                        var dictionary2 = ((InventoryItem)a).Metadata;
                        // dictionary3 keeps the original reference, so the property is only set
                        // when a new dictionary had to be created; an existing map is filled in
                        // place.
                        var dictionary3 = dictionary2;
                        if (dictionary2 == null)
                        {
                            dictionary2 = new System.Collections.Generic.Dictionary<string, string>();
                        }

                        // Map entries arrive as repeated field-6 sub-items. Keeping the field
                        // number lets TryReadFieldHeader consume the next header only if it is
                        // also 6, so a run of adjacent entries is read in one pass. A later,
                        // non-adjacent field 6 re-enters this case and appends to the same map.
                        num = b.FieldNumber;
                        do
                        {
                            var key = default(System.Collections.Generic.KeyValuePair<string, string>);
                            // Each entry is length-delimited: StartSubItem limits the reader to
                            // that entry, and EndSubItem restores the outer message once the entry
                            // has been read.
                            var token = ProtoReader.StartSubItem(b);
                            // key only selects the KeyValuePair overload of Read; the pair it
                            // returns is the decoded entry.
                            var value = Read(key, b);
                            // The entry is added through ICollection.Add, which on Dictionary acts
                            // like Add(key, value). A key that is already present, whether from an
                            // earlier entry or from a map the caller supplied, throws.
                            ProtoReader.EndSubItem(token, b);
                            ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>)dictionary2).Add(value);
                        } while (b.TryReadFieldHeader(num));

                        if (dictionary3 != dictionary2)
                        {
                            ((InventoryItem)a).Metadata = dictionary2;
                        }

                        break;
                    case 7:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyRemoveAds(), b);
                        }

                        text = b.ReadString();
                        if (text != null)
                        {
                            ((InventoryItem)a).CommodityKey = text;
                        }

                        break;
                    // Unknown field numbers still create the object, so the result is not null
                    // even when no field is recognised; SkipField steps over the value according
                    // to its wire type.
                    default:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyRemoveAds(), b);
                        }

                        b.SkipField();
                        break;
                }
            }

            // Reached when the message has no fields at all, for example a zero-length sub-item;
            // the caller still gets a fresh LegacyRemoveAds rather than null.
            if (a == null)
            {
                ProtoReader.NoteObject(a = new LegacyRemoveAds(), b);
            }

            return a;
        }

        /// <summary>
        /// Encodes a LegacyTicket: the seven InventoryItem fields first, then its own fields 101 to
        /// 104.
        /// </summary>
        private static void Write(LegacyTicket a, ProtoWriter b)
        {
            // Only the exact type is accepted; an instance of a derived type throws instead of
            // being written as a plain LegacyTicket.
            if (a.GetType() != typeof(LegacyTicket))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(LegacyTicket), a.GetType());
            }

            var value = ((InventoryItem)a).CommodityId;
            // The field-1 varint header is the single byte 0x08, which is (1 << 3) | 0.
            // CommodityId and Quantity are written even when 0, so both are always present on the
            // wire.
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            // A negative Int32 is sign-extended as a varint and takes ten bytes; a Quantity of -1,
            // for example, costs ten bytes plus its header.
            ProtoWriter.WriteInt32(value, b);
            var value2 = ((InventoryItem)a).Quantity;
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
            ProtoWriter.WriteInt32(value2, b);
            var name = ((InventoryItem)a).Name;
            // A null Name is left out, and the matching Read then leaves Name unchanged.
            if (name != null)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.String, b);
                ProtoWriter.WriteString(name, b);
            }

            var mappedValue = ((InventoryItem)a).MappedValue;
            // Only a MappedValue that has a value is written, so null survives a round trip as an
            // absent field 4.
            if (mappedValue != null)
            {
                var value3 = mappedValue.GetValueOrDefault();
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, b);
                ProtoWriter.WriteInt32(value3, b);
            }

            var itemType = ((InventoryItem)a).ItemType;
            // The header is written before the value is chosen, so an unmapped enum value throws
            // after the field-5 header is already in the stream. For example, Ads is written as
            // header byte 0x28, which is (5 << 3) | 0, followed by 0x02.
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, b);
            switch (itemType)
            {
                case CommodityItemType.Unknown:
                    {
                        ProtoWriter.WriteInt32(0, b);
                        break;
                    }

                case CommodityItemType.Ads:
                    {
                        ProtoWriter.WriteInt32(2, b);
                        break;
                    }

                default:
                    ProtoWriter.ThrowEnumException(b, itemType);
                    break;
            }

            var metadata = ((InventoryItem)a).Metadata;
            // Each pair becomes its own field-6 sub-item with header byte 0x32, which is (6 << 3)
            // | 2. A null map and an empty map both write nothing, so on reading either one leaves
            // Metadata as it was.
            if (metadata != null)
            {
                foreach (var keyValuePair in metadata)
                {
                    ProtoWriter.WriteFieldHeader(6, WireType.String, b);
                    // StartSubItem opens a length-prefixed block, and EndSubItem fills in the
                    // length once the pair has been written.
                    var token = ProtoWriter.StartSubItem(null, b);
                    Write(keyValuePair, b);
                    ProtoWriter.EndSubItem(token, b);
                }
            }

            var commodityKey = ((InventoryItem)a).CommodityKey;
            if (commodityKey != null)
            {
                ProtoWriter.WriteFieldHeader(7, WireType.String, b);
                ProtoWriter.WriteString(commodityKey, b);
            }

            // Field 101 needs a two-byte header: 101 << 3 = 808, encoded as 0xA8 0x06. Cap is
            // written even when it is 0.
            var value4 = a.Cap;
            ProtoWriter.WriteFieldHeader(101, WireType.Variant, b);
            ProtoWriter.WriteInt32(value4, b);
            var rechargeAmount = a.RechargeAmount;
            // RechargeAmount is written only when it has a value, which mirrors case 102 in Read.
            if (rechargeAmount != null)
            {
                var value5 = rechargeAmount.GetValueOrDefault();
                ProtoWriter.WriteFieldHeader(102, WireType.Variant, b);
                ProtoWriter.WriteInt32(value5, b);
            }

            var rechargeTimeTicks = a.RechargeTimeTicks;
            ProtoWriter.WriteFieldHeader(103, WireType.Variant, b);
            // Both tick values are written as Int64 varints every time, including when they are 0;
            // a negative value takes ten bytes.
            ProtoWriter.WriteInt64(rechargeTimeTicks, b);
            var rechargeStartTimeTicks = a.RechargeStartTimeTicks;
            ProtoWriter.WriteFieldHeader(104, WireType.Variant, b);
            ProtoWriter.WriteInt64(rechargeStartTimeTicks, b);
        }

        /// <summary>
        /// Decodes a LegacyTicket. Fields 1 to 7 fill the InventoryItem part and 101 to 104 fill
        /// the ticket values, with the same lazy creation, in-place merge and skip rules as the
        /// other readers.
        /// </summary>
        private static LegacyTicket Read(LegacyTicket a, ProtoReader b)
        {
            for (int num; (num = b.ReadFieldHeader()) > 0;)
            {
                switch (num)
                {
                    case 1:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        ((InventoryItem)a).CommodityId = b.ReadInt32();
                        break;
                    case 2:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        ((InventoryItem)a).Quantity = b.ReadInt32();
                        break;
                    case 3:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        var text = b.ReadString();
                        if (text != null)
                        {
                            ((InventoryItem)a).Name = text;
                        }

                        break;
                    case 4:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        ((InventoryItem)a).MappedValue = new int?(b.ReadInt32());
                        break;
                    case 5:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        var itemType = default(CommodityItemType);
                        num = b.ReadInt32();
                        // As in the other readers, only wire values 0 and 2 map to an item type;
                        // any other value throws.
                        switch (num)
                        {
                            case 0:
                                itemType = CommodityItemType.Unknown;
                                break;
                            case 2:
                                itemType = CommodityItemType.Ads;
                                break;
                            default:
                                b.ThrowEnumException(typeof(CommodityItemType), num);
                                break;
                        }

                        ((InventoryItem)a).ItemType = itemType;
                        break;
                    case 6:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        var dictionary2 = ((InventoryItem)a).Metadata;
                        var dictionary3 = dictionary2;
                        if (dictionary2 == null)
                        {
                            dictionary2 = new System.Collections.Generic.Dictionary<string, string>();
                        }

                        // Adjacent field-6 entries are consumed together here; a duplicate key
                        // throws, just as it does for LegacyRemoveAds.
                        num = b.FieldNumber;
                        do
                        {
                            var key = default(System.Collections.Generic.KeyValuePair<string, string>);
                            var token = ProtoReader.StartSubItem(b);
                            var value = Read(key, b);
                            ProtoReader.EndSubItem(token, b);
                            ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>)dictionary2).Add(value);
                        } while (b.TryReadFieldHeader(num));

                        if (dictionary3 != dictionary2)
                        {
                            ((InventoryItem)a).Metadata = dictionary2;
                        }

                        break;
                    case 7:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        text = b.ReadString();
                        if (text != null)
                        {
                            ((InventoryItem)a).CommodityKey = text;
                        }

                        break;
                    // Field order is not enforced. Write emits 101 to 104 after the shared fields,
                    // but a payload with them first decodes the same way.
                    case 101:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        // Cap is a plain Int32, so an absent field 101 leaves whatever value the
                        // instance already had.
                        a.Cap = b.ReadInt32();
                        break;
                    case 102:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        // A present field 102 always yields a value; when the field is absent,
                        // RechargeAmount keeps what it had.
                        a.RechargeAmount = new int?(b.ReadInt32());
                        break;
                    case 103:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        // rTicks is shared by cases 103 and 104; each case reads its own Int64
                        // before assigning it.
                        var rTicks = b.ReadInt64();
                        a.RechargeTimeTicks = rTicks;
                        break;
                    case 104:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        rTicks = b.ReadInt64();
                        a.RechargeStartTimeTicks = rTicks;
                        break;
                    default:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicket(), b);
                        }

                        // Unrecognised fields are stepped over, so payloads written by
                        // LegacyTicketCapIncrease or LegacyVanityFrame decode here with only
                        // fields 1 to 7 set.
                        b.SkipField();
                        break;
                }
            }

            // An empty message still yields a new LegacyTicket, registered with NoteObject like
            // the others.
            if (a == null)
            {
                ProtoReader.NoteObject(a = new LegacyTicket(), b);
            }

            return a;
        }

        /// <summary>
        /// Encodes a LegacyTicketCapIncrease with only the seven shared fields; it has no field
        /// numbers of its own.
        /// </summary>
        private static void Write(LegacyTicketCapIncrease a, ProtoWriter b)
        {
            // The exact-type check works as it does for LegacyTicket: an instance of a derived
            // type throws before anything is written.
            if (a.GetType() != typeof(LegacyTicketCapIncrease))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(LegacyTicketCapIncrease), a.GetType());
            }

            var value = ((InventoryItem)a).CommodityId;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            ProtoWriter.WriteInt32(value, b);
            var value2 = ((InventoryItem)a).Quantity;
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
            ProtoWriter.WriteInt32(value2, b);
            var name = ((InventoryItem)a).Name;
            if (name != null)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.String, b);
                ProtoWriter.WriteString(name, b);
            }

            var mappedValue = ((InventoryItem)a).MappedValue;
            if (mappedValue != null)
            {
                var value3 = mappedValue.GetValueOrDefault();
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, b);
                ProtoWriter.WriteInt32(value3, b);
            }

            var itemType = ((InventoryItem)a).ItemType;
            // The item-type header is written unconditionally, and only Unknown and Ads have a
            // wire value.
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, b);
            switch (itemType)
            {
                case CommodityItemType.Unknown:
                    {
                        ProtoWriter.WriteInt32(0, b);
                        break;
                    }

                case CommodityItemType.Ads:
                    {
                        ProtoWriter.WriteInt32(2, b);
                        break;
                    }

                default:
                    ProtoWriter.ThrowEnumException(b, itemType);
                    break;
            }

            var metadata = ((InventoryItem)a).Metadata;
            if (metadata != null)
            {
                // Pairs are written in the dictionary's enumeration order, and Read accepts them
                // in any order.
                foreach (var keyValuePair in metadata)
                {
                    ProtoWriter.WriteFieldHeader(6, WireType.String, b);
                    var token = ProtoWriter.StartSubItem(null, b);
                    Write(keyValuePair, b);
                    ProtoWriter.EndSubItem(token, b);
                }
            }

            var commodityKey = ((InventoryItem)a).CommodityKey;
            if (commodityKey != null)
            {
                ProtoWriter.WriteFieldHeader(7, WireType.String, b);
                ProtoWriter.WriteString(commodityKey, b);
            }
        }

        /// <summary>
        /// Decodes a LegacyTicketCapIncrease. Only fields 1 to 7 are mapped, so fields 101 to 104
        /// from a LegacyTicket payload fall through to SkipField.
        /// </summary>
        private static LegacyTicketCapIncrease Read(LegacyTicketCapIncrease a, ProtoReader b)
        {
            for (int num; (num = b.ReadFieldHeader()) > 0;)
            {
                switch (num)
                {
                    case 1:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicketCapIncrease(), b);
                        }

                        ((InventoryItem)a).CommodityId = b.ReadInt32();
                        break;
                    case 2:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicketCapIncrease(), b);
                        }

                        ((InventoryItem)a).Quantity = b.ReadInt32();
                        break;
                    case 3:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicketCapIncrease(), b);
                        }

                        var text = b.ReadString();
                        if (text != null)
                        {
                            ((InventoryItem)a).Name = text;
                        }

                        break;
                    case 4:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicketCapIncrease(), b);
                        }

                        ((InventoryItem)a).MappedValue = new int?(b.ReadInt32());
                        break;
                    case 5:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicketCapIncrease(), b);
                        }

                        var itemType = default(CommodityItemType);
                        // Wire value 0 maps to Unknown and 2 to Ads; anything else throws.
                        num = b.ReadInt32();
                        switch (num)
                        {
                            case 0:
                                itemType = CommodityItemType.Unknown;
                                break;
                            case 2:
                                itemType = CommodityItemType.Ads;
                                break;
                            default:
                                b.ThrowEnumException(typeof(CommodityItemType), num);
                                break;
                        }

                        ((InventoryItem)a).ItemType = itemType;
                        break;
                    case 6:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicketCapIncrease(), b);
                        }

                        var dictionary2 = ((InventoryItem)a).Metadata;
                        var dictionary3 = dictionary2;
                        if (dictionary2 == null)
                        {
                            dictionary2 = new System.Collections.Generic.Dictionary<string, string>();
                        }

                        // Adjacent field-6 entries are read as one run; each one is a sub-item
                        // decoded by the KeyValuePair overload.
                        num = b.FieldNumber;
                        do
                        {
                            var key = default(System.Collections.Generic.KeyValuePair<string, string>);
                            var token = ProtoReader.StartSubItem(b);
                            var value = Read(key, b);
                            ProtoReader.EndSubItem(token, b);
                            ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>)dictionary2).Add(value);
                        } while (b.TryReadFieldHeader(num));

                        // The property setter is called only when this read had to create the map.
                        if (dictionary3 != dictionary2)
                        {
                            ((InventoryItem)a).Metadata = dictionary2;
                        }

                        break;
                    case 7:
                        if (a == null)
                        {
                            ProtoReader.NoteObject(a = new LegacyTicketCapIncrease(), b);
                        }

                        text = b.ReadString();
                        if (text != null)
                        {
                            ((InventoryItem)a).CommodityKey = text;
                        }

                        break;
                    default:
                        if (a == null)
                        {
                            // The object exists even for an all-unknown payload, so the method
                            // does not return null.
                            ProtoReader.NoteObject(a = new LegacyTicketCapIncrease(), b);
                        }

                        b.SkipField();
                        break;
                }
            }

            if (a == null)
            {
                // A zero-length message produces a default LegacyTicketCapIncrease.
                ProtoReader.NoteObject(a = new LegacyTicketCapIncrease(), b);
            }

            return a;
        }

        /// <summary>
        /// Encodes a LegacyVanityFrame with the same seven shared fields and the same exact-type
        /// check as the other writers.
        /// </summary>
        private static void Write(LegacyVanityFrame a, ProtoWriter b)
        {
            if (a.GetType() != typeof(LegacyVanityFrame))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(LegacyVanityFrame), a.GetType());
            }

            var value = ((InventoryItem)a).CommodityId;
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
            ProtoWriter.WriteInt32(value, b);
            var value2 = ((InventoryItem)a).Quantity;
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
            ProtoWriter.WriteInt32(value2, b);
            var name = ((InventoryItem)a).Name;
            if (name != null)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.String, b);
                ProtoWriter.WriteString(name, b);
            }

            var mappedValue = ((InventoryItem)a).MappedValue;
            if (mappedValue != null)
            {
                var value3 = mappedValue.GetValueOrDefault();
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, b);
                ProtoWriter.WriteInt32(value3, b);
            }

            var itemType = ((InventoryItem)a).ItemType;
            // As in the other writers, the field-5 header goes out before the switch picks 0 or 2.
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, b);
            switch (itemType)
            {
                case CommodityItemType.Unknown:
                    {
                        ProtoWriter.WriteInt32(0, b);
                        break;
                    }

                case CommodityItemType.Ads:
                    {
                        ProtoWriter.WriteInt32(2, b);
                        break;
                    }

                default:
                    // Any ItemType other than Unknown or Ads throws here, so such an item cannot
                    // be written.
                    ProtoWriter.ThrowEnumException(b, itemType);
                    break;
            }

            var metadata = ((InventoryItem)a).Metadata;
            if (metadata != null)
            {
                // An empty map emits no field-6 entries.
                foreach (var keyValuePair in metadata)
                {
                    ProtoWriter.WriteFieldHeader(6, WireType.String, b);
                    var token = ProtoWriter.StartSubItem(null, b);
                    Write(keyValuePair, b);
                    ProtoWriter.EndSubItem(token, b);
                }
            }

            var commodityKey = ((InventoryItem)a).CommodityKey;
            // A null CommodityKey is left out; on reading, an absent field 7 leaves the key
            // unchanged.
            if (commodityKey != null)
            {
                ProtoWriter.WriteFieldHeader(7, WireType.String, b);
                ProtoWriter.WriteString(commodityKey, b);
            }
        }
    }
}
