/*
 * Converts tournament responses, tickets, three tournament enums, user behavior records and two
 * game statistic records to and from the protobuf wire format, as static Write and Read overloads
 * on the partial Serializers type model. The record writers emit fields in ascending number order.
 * They leave out null references and empty nullables, but always write plain numeric fields. Each
 * record reader loops over field headers until the reader reports none, creates its target lazily,
 * registers it with the reader and skips unknown fields, so an empty message still yields a new
 * instance. Enum values cross the wire as fixed integers, and a value outside the known set throws
 * through the library's enum exception helpers.
 */
namespace MeldeVex.Client
{
    using System;
    using System.Collections.Generic;
    using ProtoBuf;
    using ProtoBuf.Meta;
    using TorneVik.Client.Services;
    using TorneVik.Common;

    public sealed partial class Serializers : TypeModel
    {
        /// <summary>
        /// Reads a tournament list response whose only known field is 1, a repeated embedded
        /// message of tournaments. obj may be an existing instance to merge into, or null, in which
        /// case one is created.
        /// </summary>
        private static TournamentsResponse Read(TournamentsResponse obj, ProtoReader source)
        {
            int fieldNumber;
            // ReadFieldHeader returns 0 at the end of the current message, which ends the loop;
            // any positive number is dispatched below.
            while ((fieldNumber = source.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
                        // The object is created on whichever field arrives first and handed to
                        // NoteObject, so the reader knows about it before its children are read;
                        // every case repeats this because field order on the wire is not fixed.
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new TournamentsResponse(), source);
                        }
                        // list2 keeps the list as it was on entry so that, after reading, the code
                        // can tell whether a new list was made. An existing list is appended to
                        // rather than replaced, so separate runs of field 1 accumulate in one
                        // list.
                        List<TournamentDto> tournaments = obj.Tournaments;
                        List<TournamentDto> list2 = tournaments;
                        if (tournaments == null)
                        {
                            tournaments = new List<TournamentDto>();
                        }
                        // The field number is captured so the loop below keeps consuming
                        // consecutive entries of the same repeated field; a header with another
                        // number stops it and is left for the outer loop.
                        int field = source.FieldNumber;
                        do
                        {
                            List<TournamentDto> instance = tournaments;
                            // Each tournament is a length-prefixed nested message: StartSubItem
                            // limits reading to that item and EndSubItem returns to the outer
                            // message, so the two calls must stay paired around the nested Read.
                            SubItemToken token = ProtoReader.StartSubItem(source);
                            // Passing null makes the nested Read build a fresh TournamentDto for
                            // every entry, so no two items share an instance.
                            TournamentDto item = Read((TournamentDto)null, source);
                            ProtoReader.EndSubItem(token, source);
                            instance.Add(item);
                        }
                        while (source.TryReadFieldHeader(field));
                        // If Tournaments was null on entry, a new list was made and list2 becomes
                        // that list so it is assigned below. If an existing list was reused, list2
                        // becomes null and nothing is assigned, since the items are already in
                        // place. Example: null Tournaments with two entries on the wire ends with
                        // obj.Tournaments set to a new list of two.
                        list2 = (list2 != tournaments) ? tournaments : null;
                        if (list2 != null)
                        {
                            obj.Tournaments = list2;
                        }
                        break;

                    // Unknown field numbers are skipped by their wire type instead of failing, and
                    // they still cause the instance to be created.
                    default:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new TournamentsResponse(), source);
                        }
                        source.SkipField();
                        break;
                }
            }
            // An empty message has no fields at all, so this step keeps the result non-null in
            // every case.
            if (obj == null)
            {
                ProtoReader.NoteObject(obj = new TournamentsResponse(), source);
            }
            return obj;
        }

        /// <summary>
        /// Writes a TournamentStatus as a standalone value wrapped in field 1 with varint encoding.
        /// The header goes out before the switch, so an unknown value throws after the header has
        /// already been written.
        /// </summary>
        private static void Write(TournamentStatus libProp0, ProtoWriter dest)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
            switch (libProp0)
            {
                // Wire numbers run 0 to 5 in the order listed here and must match the cases in the
                // Read overload below; changing one side alone breaks round trips with stored or
                // remote data.
                case TournamentStatus.Disabled:
                    ProtoWriter.WriteInt32(0, dest);
                    break;

                case TournamentStatus.Active:
                    ProtoWriter.WriteInt32(1, dest);
                    break;

                case TournamentStatus.TicketPurchased:
                    ProtoWriter.WriteInt32(2, dest);
                    break;

                case TournamentStatus.Playing:
                    ProtoWriter.WriteInt32(3, dest);
                    break;

                case TournamentStatus.Ended:
                    ProtoWriter.WriteInt32(4, dest);
                    break;

                case TournamentStatus.SubTypeCompleted:
                    ProtoWriter.WriteInt32(5, dest);
                    break;

                // Any value outside the six named members, such as one cast from an arbitrary
                // integer, reaches the library helper, which raises an enum exception instead of
                // writing a number.
                default:
                    ProtoWriter.ThrowEnumException(dest, libProp0);
                    break;
            }
        }

        /// <summary>
        /// Reads a TournamentStatus from the current field, so the caller must already have read
        /// the field header. The obj argument only selects this overload and is never read.
        /// </summary>
        private static TournamentStatus Read(TournamentStatus obj, ProtoReader source)
        {
            // disabled holds the enum's zero default. It is returned only if the throw helper were
            // to return, which the C# language cannot rule out, so the method needs a final
            // return.
            TournamentStatus disabled = new TournamentStatus();
            int num = source.ReadInt32();
            switch (num)
            {
                case 0:
                    return TournamentStatus.Disabled;

                case 1:
                    return TournamentStatus.Active;

                case 2:
                    return TournamentStatus.TicketPurchased;

                case 3:
                    return TournamentStatus.Playing;

                case 4:
                    return TournamentStatus.Ended;

                case 5:
                    return TournamentStatus.SubTypeCompleted;
            }
            // Any integer other than 0 to 5, for example 6 or -1, falls through the switch to this
            // throw.
            source.ThrowEnumException(typeof(TournamentStatus), num);
            return disabled;
        }

        /// <summary>
        /// Writes a TournamentSubType wrapped in field 1 as a varint, using 0, 1 and 2 for the
        /// three named members; the same numbers are used for field 5 of the ticket writer and on
        /// both read sides.
        /// </summary>
        private static void Write(TournamentSubType libProp0, ProtoWriter dest)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
            switch (libProp0)
            {
                case TournamentSubType.Default:
                    ProtoWriter.WriteInt32(0, dest);
                    break;

                case TournamentSubType.HighScore:
                    ProtoWriter.WriteInt32(1, dest);
                    break;

                case TournamentSubType.BestOfTen:
                    ProtoWriter.WriteInt32(2, dest);
                    break;

                default:
                    ProtoWriter.ThrowEnumException(dest, libProp0);
                    break;
            }
        }

        /// <summary>
        /// Maps 0, 1 and 2 back to the three sub types and throws on anything else; like the status
        /// reader, it expects the header to be consumed already and ignores obj.
        /// </summary>
        private static TournamentSubType Read(TournamentSubType obj, ProtoReader source)
        {
            TournamentSubType defaultType = new TournamentSubType();
            int num = source.ReadInt32();
            switch (num)
            {
                case 0:
                    return TournamentSubType.Default;

                case 1:
                    return TournamentSubType.HighScore;

                case 2:
                    return TournamentSubType.BestOfTen;
            }
            source.ThrowEnumException(typeof(TournamentSubType), num);
            return defaultType;
        }

        /// <summary>
        /// Writes a TournamentTicketDto's fields 1 to 7 in order; obj must not be null, because
        /// GetType is called on it first.
        /// </summary>
        private static void Write(TournamentTicketDto obj, ProtoWriter dest)
        {
            // Only the exact type is accepted: an instance of a derived class throws, so members
            // it adds cannot be silently dropped from the output.
            if (obj.GetType() != typeof(TournamentTicketDto))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(TournamentTicketDto), obj.GetType());
            }
            // Reference and nullable fields are written only when present, so a null Id or an
            // empty Game leaves no trace and reads back as whatever the target already holds.
            string id = obj.Id;
            if (id != null)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
                ProtoWriter.WriteString(id, dest);
            }
            string tournamentId = obj.TournamentId;
            if (tournamentId != null)
            {
                ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
                ProtoWriter.WriteString(tournamentId, dest);
            }
            // Game is written as a plain int32 varint whenever it has a value, including zero, so
            // the reader can tell zero from absent.
            int? nullable = obj.Game;
            if (nullable.HasValue)
            {
                int num2 = nullable.GetValueOrDefault();
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
                ProtoWriter.WriteInt32(num2, dest);
            }
            TournamentType? tournamentType = obj.TournamentType;
            if (tournamentType.HasValue)
            {
                TournamentType type = tournamentType.GetValueOrDefault();
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, dest);
                // Wire numbers here are not in member order: SinglePlayerBestOfTen is 4 and
                // SinglePlayerCentral is 3. The same mapping appears in the standalone
                // TournamentType writer and in both readers, and all four must change together.
                switch (type)
                {
                    case TournamentType.MultiplayerStd:
                        ProtoWriter.WriteInt32(0, dest);
                        break;

                    case TournamentType.MultiplayerCentral:
                        ProtoWriter.WriteInt32(1, dest);
                        break;

                    case TournamentType.SinglePlayerStd:
                        ProtoWriter.WriteInt32(2, dest);
                        break;

                    case TournamentType.SinglePlayerBestOfTen:
                        ProtoWriter.WriteInt32(4, dest);
                        break;

                    case TournamentType.SinglePlayerCentral:
                        ProtoWriter.WriteInt32(3, dest);
                        break;

                    case TournamentType.SinglePlayerLimited:
                        ProtoWriter.WriteInt32(5, dest);
                        break;

                    default:
                        ProtoWriter.ThrowEnumException(dest, type);
                        break;
                }
            }
            TournamentSubType? tournamentSubType = obj.TournamentSubType;
            if (tournamentSubType.HasValue)
            {
                TournamentSubType subType = tournamentSubType.GetValueOrDefault();
                ProtoWriter.WriteFieldHeader(5, WireType.Variant, dest);
                switch (subType)
                {
                    case TournamentSubType.Default:
                        ProtoWriter.WriteInt32(0, dest);
                        break;

                    case TournamentSubType.HighScore:
                        ProtoWriter.WriteInt32(1, dest);
                        break;

                    case TournamentSubType.BestOfTen:
                        ProtoWriter.WriteInt32(2, dest);
                        break;

                    default:
                        ProtoWriter.ThrowEnumException(dest, subType);
                        break;
                }
            }
            // Dates go through the library's BclHelpers encoding, which writes a nested message,
            // hence the String (length-delimited) wire type in the header.
            DateTime? available = obj.Available;
            if (available.HasValue)
            {
                DateTime? nullable4 = available;
                DateTime dateTime = nullable4.GetValueOrDefault();
                if (nullable4.HasValue)
                {
                    ProtoWriter.WriteFieldHeader(6, WireType.String, dest);
                    BclHelpers.WriteDateTime(dateTime, dest);
                }
            }
            DateTime? expiration = obj.Expiration;
            if (expiration.HasValue)
            {
                DateTime? nullable5 = expiration;
                DateTime time2 = nullable5.GetValueOrDefault();
                if (nullable5.HasValue)
                {
                    ProtoWriter.WriteFieldHeader(7, WireType.String, dest);
                    BclHelpers.WriteDateTime(time2, dest);
                }
            }
        }

        /// <summary>
        /// Reads a ticket into obj, or into a new instance when obj is null, setting only the
        /// properties whose fields appear. A property absent from the wire keeps its current value,
        /// so merging into an existing ticket overwrites only what the message carries.
        /// </summary>
        private static TournamentTicketDto Read(TournamentTicketDto obj, ProtoReader source)
        {
            // disabledKey and default2 hold the decoded enum values before they are wrapped into
            // nullables; if field 4 or 5 occurs more than once, each occurrence overwrites them
            // and the last one wins.
            TournamentType disabledKey = new TournamentType();
            TournamentSubType default2 = new TournamentSubType();
            int num;
            string text;
            int fieldNumber;
            while ((fieldNumber = source.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new TournamentTicketDto(), source);
                        }
                        text = source.ReadString();
                        if (text != null)
                        {
                            obj.Id = text;
                        }
                        break;

                    case 2:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new TournamentTicketDto(), source);
                        }
                        text = source.ReadString();
                        if (text != null)
                        {
                            obj.TournamentId = text;
                        }
                        break;

                    case 3:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new TournamentTicketDto(), source);
                        }
                        // Wrapping the value in int? marks Game as present even when the value
                        // read is 0.
                        obj.Game = new int?(source.ReadInt32());
                        break;

                    case 4:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new TournamentTicketDto(), source);
                        }
                        // The integer must be one of 0 to 5; anything else throws before the
                        // property is assigned, so the TournamentType already on obj is left
                        // unchanged.
                        num = source.ReadInt32();
                        switch (num)
                        {
                            case 0:
                                disabledKey = TournamentType.MultiplayerStd;
                                break;

                            case 1:
                                disabledKey = TournamentType.MultiplayerCentral;
                                break;

                            case 2:
                                disabledKey = TournamentType.SinglePlayerStd;
                                break;

                            case 3:
                                disabledKey = TournamentType.SinglePlayerCentral;
                                break;

                            case 4:
                                disabledKey = TournamentType.SinglePlayerBestOfTen;
                                break;

                            case 5:
                                disabledKey = TournamentType.SinglePlayerLimited;
                                break;

                            default:
                                source.ThrowEnumException(typeof(TournamentType), num);
                                break;
                        }
                        obj.TournamentType = new TournamentType?(disabledKey);
                        break;

                    case 5:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new TournamentTicketDto(), source);
                        }
                        num = source.ReadInt32();
                        switch (num)
                        {
                            case 0:
                                default2 = TournamentSubType.Default;
                                break;

                            case 1:
                                default2 = TournamentSubType.HighScore;
                                break;

                            case 2:
                                default2 = TournamentSubType.BestOfTen;
                                break;

                            default:
                                source.ThrowEnumException(typeof(TournamentSubType), num);
                                break;
                        }
                        obj.TournamentSubType = new TournamentSubType?(default2);
                        break;

                    case 6:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new TournamentTicketDto(), source);
                        }
                        // Available and Expiration are read as BclHelpers date messages and are
                        // always stored as present values once their field appears.
                        obj.Available = new DateTime?(BclHelpers.ReadDateTime(source));
                        break;

                    case 7:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new TournamentTicketDto(), source);
                        }
                        obj.Expiration = new DateTime?(BclHelpers.ReadDateTime(source));
                        break;

                    default:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new TournamentTicketDto(), source);
                        }
                        source.SkipField();
                        break;
                }
            }
            if (obj == null)
            {
                ProtoReader.NoteObject(obj = new TournamentTicketDto(), source);
            }
            return obj;
        }

        /// <summary>
        /// Writes a TournamentType alone under field 1. The out-of-order numbers for
        /// SinglePlayerBestOfTen (4) and SinglePlayerCentral (3) match those used for the ticket's
        /// field 4.
        /// </summary>
        private static void Write(TournamentType libProp0, ProtoWriter dest)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
            switch (libProp0)
            {
                case TournamentType.MultiplayerStd:
                    ProtoWriter.WriteInt32(0, dest);
                    break;

                case TournamentType.MultiplayerCentral:
                    ProtoWriter.WriteInt32(1, dest);
                    break;

                case TournamentType.SinglePlayerStd:
                    ProtoWriter.WriteInt32(2, dest);
                    break;

                case TournamentType.SinglePlayerBestOfTen:
                    ProtoWriter.WriteInt32(4, dest);
                    break;

                case TournamentType.SinglePlayerCentral:
                    ProtoWriter.WriteInt32(3, dest);
                    break;

                case TournamentType.SinglePlayerLimited:
                    ProtoWriter.WriteInt32(5, dest);
                    break;

                default:
                    ProtoWriter.ThrowEnumException(dest, libProp0);
                    break;
            }
        }

        /// <summary>
        /// Reverses the writer above: 3 yields SinglePlayerCentral and 4 yields
        /// SinglePlayerBestOfTen. Values outside 0 to 5 throw, and multiplayerStd, the enum's zero
        /// default, serves only as the formal return after the throw helper.
        /// </summary>
        private static TournamentType Read(TournamentType obj, ProtoReader source)
        {
            TournamentType multiplayerStd = new TournamentType();
            int num = source.ReadInt32();
            switch (num)
            {
                case 0:
                    return TournamentType.MultiplayerStd;

                case 1:
                    return TournamentType.MultiplayerCentral;

                case 2:
                    return TournamentType.SinglePlayerStd;

                case 4:
                    return TournamentType.SinglePlayerBestOfTen;

                case 3:
                    return TournamentType.SinglePlayerCentral;

                case 5:
                    return TournamentType.SinglePlayerLimited;
            }
            source.ThrowEnumException(typeof(TournamentType), num);
            return multiplayerStd;
        }

        /// <summary>
        /// Writes a user behavior record: optional strings at fields 1 to 5 and 7, and Weight at
        /// field 6.
        /// </summary>
        private static void Write(UserBehaviorDto obj, ProtoWriter dest)
        {
            if (obj.GetType() != typeof(UserBehaviorDto))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(UserBehaviorDto), obj.GetType());
            }
            string behavior = obj.Behavior;
            if (behavior != null)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
                ProtoWriter.WriteString(behavior, dest);
            }
            string displayName = obj.DisplayName;
            if (displayName != null)
            {
                ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
                ProtoWriter.WriteString(displayName, dest);
            }
            string description = obj.Description;
            if (description != null)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
                ProtoWriter.WriteString(description, dest);
            }
            string newGameImage = obj.NewGameImage;
            if (newGameImage != null)
            {
                ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
                ProtoWriter.WriteString(newGameImage, dest);
            }
            string mainMenuImage = obj.MainMenuImage;
            if (mainMenuImage != null)
            {
                ProtoWriter.WriteFieldHeader(5, WireType.String, dest);
                ProtoWriter.WriteString(mainMenuImage, dest);
            }
            // Weight is written unconditionally, so a zero weight still takes a field on the wire.
            // A negative weight encodes as a ten-byte varint, because int32 values are
            // sign-extended in this encoding.
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, dest);
            ProtoWriter.WriteInt32(obj.Weight, dest);
            string trackingMetric = obj.TrackingMetric;
            if (trackingMetric != null)
            {
                ProtoWriter.WriteFieldHeader(7, WireType.String, dest);
                ProtoWriter.WriteString(trackingMetric, dest);
            }
        }

        /// <summary>
        /// Reads a user behavior record. Each string field overwrites its property only when the
        /// string read is non-null, and Weight is set from field 6 whenever that field appears.
        /// </summary>
        private static UserBehaviorDto Read(UserBehaviorDto obj, ProtoReader source)
        {
            string text;
            int fieldNumber;
            while ((fieldNumber = source.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new UserBehaviorDto(), source);
                        }
                        text = source.ReadString();
                        if (text != null)
                        {
                            obj.Behavior = text;
                        }
                        break;

                    case 2:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new UserBehaviorDto(), source);
                        }
                        text = source.ReadString();
                        if (text != null)
                        {
                            obj.DisplayName = text;
                        }
                        break;

                    case 3:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new UserBehaviorDto(), source);
                        }
                        text = source.ReadString();
                        if (text != null)
                        {
                            obj.Description = text;
                        }
                        break;

                    case 4:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new UserBehaviorDto(), source);
                        }
                        text = source.ReadString();
                        if (text != null)
                        {
                            obj.NewGameImage = text;
                        }
                        break;

                    case 5:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new UserBehaviorDto(), source);
                        }
                        text = source.ReadString();
                        if (text != null)
                        {
                            obj.MainMenuImage = text;
                        }
                        break;

                    case 6:
                    {
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new UserBehaviorDto(), source);
                        }
                        int num = source.ReadInt32();
                        obj.Weight = num;
                        break;
                    }
                    case 7:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new UserBehaviorDto(), source);
                        }
                        text = source.ReadString();
                        if (text != null)
                        {
                            obj.TrackingMetric = text;
                        }
                        break;

                    default:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new UserBehaviorDto(), source);
                        }
                        source.SkipField();
                        break;
                }
            }
            if (obj == null)
            {
                ProtoReader.NoteObject(obj = new UserBehaviorDto(), source);
            }
            return obj;
        }

        /// <summary>
        /// Writes a biggest blowout statistic: CreationDate at field 1 when it has a value, then
        /// TotalPlayed, Month, Score and OpponentScore every time, at field numbers 2, 101, 102 and
        /// 103.
        /// </summary>
        private static void Write(BiggestBlowoutStatDto obj, ProtoWriter dest)
        {
            if (obj.GetType() != typeof(BiggestBlowoutStatDto))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(BiggestBlowoutStatDto), obj.GetType());
            }
            DateTime? creationDate = obj.CreationDate;
            if (creationDate.HasValue)
            {
                DateTime? nullable2 = creationDate;
                DateTime time = nullable2.GetValueOrDefault();
                if (nullable2.HasValue)
                {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
                    BclHelpers.WriteDateTime(time, dest);
                }
            }
            // TotalPlayed is a 64-bit count written as an int64 varint even when it is zero.
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
            ProtoWriter.WriteInt64(obj.TotalPlayed, dest);
            // 0x65, 0x66 and 0x67 are field numbers 101, 102 and 103. The reader below uses the
            // same hex constants, so the two sides must stay in step.
            ProtoWriter.WriteFieldHeader(0x65, WireType.Variant, dest);
            ProtoWriter.WriteInt32(obj.Month, dest);
            ProtoWriter.WriteFieldHeader(0x66, WireType.Variant, dest);
            ProtoWriter.WriteInt32(obj.Score, dest);
            ProtoWriter.WriteFieldHeader(0x67, WireType.Variant, dest);
            ProtoWriter.WriteInt32(obj.OpponentScore, dest);
        }

        /// <summary>
        /// Reads a blowout statistic. Fields missing from the message leave their properties
        /// untouched, and a CreationDate present on the wire is stored as a non-null value.
        /// </summary>
        private static BiggestBlowoutStatDto Read(BiggestBlowoutStatDto obj, ProtoReader source)
        {
            int fieldNumber;
            while ((fieldNumber = source.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new BiggestBlowoutStatDto(), source);
                        }
                        obj.CreationDate = new DateTime?(BclHelpers.ReadDateTime(source));
                        break;

                    case 2:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new BiggestBlowoutStatDto(), source);
                        }
                        obj.TotalPlayed = source.ReadInt64();
                        break;

                    case 0x65:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new BiggestBlowoutStatDto(), source);
                        }
                        obj.Month = source.ReadInt32();
                        break;

                    case 0x66:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new BiggestBlowoutStatDto(), source);
                        }
                        obj.Score = source.ReadInt32();
                        break;

                    case 0x67:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new BiggestBlowoutStatDto(), source);
                        }
                        obj.OpponentScore = source.ReadInt32();
                        break;

                    default:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new BiggestBlowoutStatDto(), source);
                        }
                        source.SkipField();
                        break;
                }
            }
            if (obj == null)
            {
                ProtoReader.NoteObject(obj = new BiggestBlowoutStatDto(), source);
            }
            return obj;
        }

        /// <summary>
        /// Writes a close games statistic using the same field 1 and 2 layout as the blowout
        /// statistic, with Count as an int64 at field 101.
        /// </summary>
        private static void Write(CloseGamesStatDto obj, ProtoWriter dest)
        {
            if (obj.GetType() != typeof(CloseGamesStatDto))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(CloseGamesStatDto), obj.GetType());
            }
            DateTime? creationDate = obj.CreationDate;
            if (creationDate.HasValue)
            {
                DateTime? nullable2 = creationDate;
                DateTime time = nullable2.GetValueOrDefault();
                if (nullable2.HasValue)
                {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
                    BclHelpers.WriteDateTime(time, dest);
                }
            }
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
            ProtoWriter.WriteInt64(obj.TotalPlayed, dest);
            ProtoWriter.WriteFieldHeader(0x65, WireType.Variant, dest);
            ProtoWriter.WriteInt64(obj.Count, dest);
        }

        /// <summary>
        /// Reads a close games statistic. Count and TotalPlayed are read as 64-bit values to match
        /// the writer, and any other field number, including the blowout's 102 and 103, is skipped.
        /// </summary>
        private static CloseGamesStatDto Read(CloseGamesStatDto obj, ProtoReader source)
        {
            int fieldNumber;
            while ((fieldNumber = source.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new CloseGamesStatDto(), source);
                        }
                        obj.CreationDate = new DateTime?(BclHelpers.ReadDateTime(source));
                        break;

                    case 2:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new CloseGamesStatDto(), source);
                        }
                        obj.TotalPlayed = source.ReadInt64();
                        break;

                    case 0x65:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new CloseGamesStatDto(), source);
                        }
                        obj.Count = source.ReadInt64();
                        break;

                    default:
                        if (obj == null)
                        {
                            ProtoReader.NoteObject(obj = new CloseGamesStatDto(), source);
                        }
                        source.SkipField();
                        break;
                }
            }
            if (obj == null)
            {
                ProtoReader.NoteObject(obj = new CloseGamesStatDto(), source);
            }
            return obj;
        }
    }
}
