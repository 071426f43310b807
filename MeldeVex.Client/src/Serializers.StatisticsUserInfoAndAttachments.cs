/*
 * Converts several statistic, score, user, sign-in request and attachment types and a few enums to
 * and from the protocol buffer wire format, as overloads on a partial TypeModel. Each Write method
 * emits a field header and value for each member, and wraps any child message between StartSubItem
 * and EndSubItem. Each Read method loops over field headers until ReadFieldHeader returns zero at
 * the end of the current message, and branches on the field number. Read methods take an existing
 * instance to merge into. When that instance is null, they create one on the first field, or after
 * the loop for an empty message, and register it with NoteObject. UserInfo nests other message
 * types and passes each to its own Read or Write overload, so the nested layouts must match on
 * both sides.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace MeldeVex.Client {
    public sealed partial class Serializers : ProtoBuf.Meta.TypeModel {
        /// <summary>
        /// Reads a CustomStatistic message into value, or into a new instance when value is null.
        /// Field 1 is Name, 2 is Value as an int32, 3 is AggregationMethod and 4 is Condition; any
        /// other field number is skipped. When a field repeats, the later occurrence wins: fields
        /// 2, 1, 2 carrying 5 and then 9 for Value leave Value at 9. Fields may arrive in any
        /// order, since each header is dispatched on its own.
        /// </summary>
        private static TorneVik.Common.CustomStatistic Read(TorneVik.Common.CustomStatistic value, ProtoBuf.ProtoReader reader) {
            // Hold the decoded enum between the range check and the property assignment. They live
            // outside the loop, but every branch that uses one assigns it first or throws.
            TorneVik.Common.AggregationMethod aggregationMethod = default(TorneVik.Common.AggregationMethod);
            TorneVik.Common.Condition condition = default(TorneVik.Common.Condition);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                string text;
                int number;
                if (field != 1) {
                    if (field != 2) {
                        if (field != 3) {
                            if (field != 4) {
                                // Even an unknown field forces the target into existence, so a
                                // message holding only unrecognised fields yields an empty
                                // CustomStatistic rather than null.
                                if (value == null) {
                                    TorneVik.Common.CustomStatistic customStatistic = new TorneVik.Common.CustomStatistic();
                                    // NoteObject registers the new instance with the reader before
                                    // any of its fields are read, which is what protobuf-net's
                                    // reference tracking relies on when the object is referred to
                                    // again.
                                    ProtoReader.NoteObject(customStatistic, reader);
                                    value = customStatistic;
                                }
                                // SkipField consumes the whole unknown field, whatever its wire
                                // type, so the next ReadFieldHeader starts at the following
                                // header.
                                reader.SkipField();
                            }
                            else {
                                if (value == null) {
                                    TorneVik.Common.CustomStatistic customStatistic2 = new TorneVik.Common.CustomStatistic();
                                    ProtoReader.NoteObject(customStatistic2, reader);
                                    value = customStatistic2;
                                }
                                // Condition travels as a varint, and only 0 to 3 are accepted. A
                                // wire value of 3 maps to Condition 3, while 7 reaches
                                // ThrowEnumException, which throws, so the property keeps its
                                // previous value.
                                number = reader.ReadInt32();
                                if (number != 0) {
                                    if (number != 1) {
                                        if (number != 2) {
                                            if (number != 3) {
                                                reader.ThrowEnumException(typeof(TorneVik.Common.Condition), number);
                                            }
                                            else {
                                                condition = (TorneVik.Common.Condition)3;
                                            }
                                        }
                                        else {
                                            condition = (TorneVik.Common.Condition)2;
                                        }
                                    }
                                    else {
                                        condition = (TorneVik.Common.Condition)1;
                                    }
                                }
                                else {
                                    condition = (TorneVik.Common.Condition)0;
                                }
                                // Runs once per occurrence of field 4, after the mapping has
                                // succeeded.
                                value.Condition = condition;
                            }
                        }
                        else {
                            if (value == null) {
                                TorneVik.Common.CustomStatistic customStatistic3 = new TorneVik.Common.CustomStatistic();
                                ProtoReader.NoteObject(customStatistic3, reader);
                                value = customStatistic3;
                            }
                            // AggregationMethod goes through the same 0 to 3 check as Condition.
                            // For example, wire value 1 becomes AggregationMethod 1, and -1 or 4
                            // throws.
                            number = reader.ReadInt32();
                            if (number != 0) {
                                if (number != 1) {
                                    if (number != 2) {
                                        if (number != 3) {
                                            reader.ThrowEnumException(typeof(TorneVik.Common.AggregationMethod), number);
                                        }
                                        else {
                                            aggregationMethod = (TorneVik.Common.AggregationMethod)3;
                                        }
                                    }
                                    else {
                                        aggregationMethod = (TorneVik.Common.AggregationMethod)2;
                                    }
                                }
                                else {
                                    aggregationMethod = (TorneVik.Common.AggregationMethod)1;
                                }
                            }
                            else {
                                aggregationMethod = (TorneVik.Common.AggregationMethod)0;
                            }
                            value.AggregationMethod = aggregationMethod;
                        }
                    }
                    else {
                        if (value == null) {
                            TorneVik.Common.CustomStatistic customStatistic4 = new TorneVik.Common.CustomStatistic();
                            ProtoReader.NoteObject(customStatistic4, reader);
                            value = customStatistic4;
                        }
                        number = reader.ReadInt32();
                        // Value is stored exactly as read, with no range check. Any int32 is
                        // accepted, including negatives, which arrive as ten-byte varints.
                        value.Value = number;
                    }
                }
                else {
                    if (value == null) {
                        TorneVik.Common.CustomStatistic customStatistic5 = new TorneVik.Common.CustomStatistic();
                        ProtoReader.NoteObject(customStatistic5, reader);
                        value = customStatistic5;
                    }
                    // Only a non-null result overwrites Name, so when merging into an existing
                    // instance, a Name the target already had is kept unless the stream supplies
                    // one.
                    text = reader.ReadString();
                    if (text != null) {
                        value.Name = text;
                    }
                }
            }
            // Handles an empty message. With no fields the loop body never runs, so the instance
            // is created here and the method never returns null.
            if (value == null) {
                TorneVik.Common.CustomStatistic customStatistic6 = new TorneVik.Common.CustomStatistic();
                ProtoReader.NoteObject(customStatistic6, reader);
                value = customStatistic6;
            }
            return value;
        }
        /// <summary>
        /// Writes a Condition as a varint under field 1, mapping each accepted member 0 to 3 to the
        /// same number on the wire. Any other underlying value, such as one cast from 9, goes to
        /// ThrowEnumException instead of being written.
        /// </summary>
        private static void Write(TorneVik.Common.Condition value, ProtoBuf.ProtoWriter writer) {
            // Field number 1 is fixed here, whatever context the enum value is being written in.
            ProtoWriter.WriteFieldHeader(1, WireType.Varint, writer);
            if (value != (TorneVik.Common.Condition)0) {
                if (value != (TorneVik.Common.Condition)1) {
                    if (value != (TorneVik.Common.Condition)2) {
                        if (value != (TorneVik.Common.Condition)3) {
                            // ThrowEnumException throws, so a value outside the member set never
                            // gets a number written after this header.
                            ProtoWriter.ThrowEnumException(writer, value);
                        }
                        else {
                            ProtoWriter.WriteInt32(3, writer);
                        }
                    }
                    else {
                        ProtoWriter.WriteInt32(2, writer);
                    }
                }
                else {
                    ProtoWriter.WriteInt32(1, writer);
                }
            }
            else {
                ProtoWriter.WriteInt32(0, writer);
            }
        }
        /// <summary>
        /// Decodes a bare Condition varint with the same 0 to 3 check used for field 4 of
        /// CustomStatistic. A wire value of 2 returns Condition 2, and 5 throws.
        /// </summary>
        private static TorneVik.Common.Condition Read(TorneVik.Common.Condition value, ProtoBuf.ProtoReader reader) {
            int number = reader.ReadInt32();
            // default is Condition 0. Every path that does not throw replaces it with the matched
            // member.
            TorneVik.Common.Condition result = default(TorneVik.Common.Condition);
            if (number != 0) {
                if (number != 1) {
                    if (number != 2) {
                        if (number != 3) {
                            reader.ThrowEnumException(typeof(TorneVik.Common.Condition), number);
                        }
                        else {
                            result = (TorneVik.Common.Condition)3;
                        }
                    }
                    else {
                        result = (TorneVik.Common.Condition)2;
                    }
                }
                else {
                    result = (TorneVik.Common.Condition)1;
                }
            }
            else {
                result = (TorneVik.Common.Condition)0;
            }
            return result;
        }
        /// <summary>
        /// Same shape as the Condition writer: field 1, varint wire type, members 0 to 3 passed
        /// through as their own numbers, and anything else rejected by ThrowEnumException.
        /// </summary>
        private static void Write(TorneVik.Common.AggregationMethod value, ProtoBuf.ProtoWriter writer) {
            ProtoWriter.WriteFieldHeader(1, WireType.Varint, writer);
            if (value != (TorneVik.Common.AggregationMethod)0) {
                if (value != (TorneVik.Common.AggregationMethod)1) {
                    if (value != (TorneVik.Common.AggregationMethod)2) {
                        if (value != (TorneVik.Common.AggregationMethod)3) {
                            ProtoWriter.ThrowEnumException(writer, value);
                        }
                        else {
                            ProtoWriter.WriteInt32(3, writer);
                        }
                    }
                    else {
                        ProtoWriter.WriteInt32(2, writer);
                    }
                }
                else {
                    ProtoWriter.WriteInt32(1, writer);
                }
            }
            else {
                ProtoWriter.WriteInt32(0, writer);
            }
        }
        /// <summary>
        /// Mirrors the AggregationMethod writer. Wire value 2, for example, becomes
        /// AggregationMethod 2, while 4 or any negative number throws instead of producing an
        /// unnamed member.
        /// </summary>
        private static TorneVik.Common.AggregationMethod Read(TorneVik.Common.AggregationMethod value, ProtoBuf.ProtoReader reader) {
            int number = reader.ReadInt32();
            TorneVik.Common.AggregationMethod result = default(TorneVik.Common.AggregationMethod);
            if (number != 0) {
                if (number != 1) {
                    if (number != 2) {
                        if (number != 3) {
                            reader.ThrowEnumException(typeof(TorneVik.Common.AggregationMethod), number);
                        }
                        else {
                            result = (TorneVik.Common.AggregationMethod)3;
                        }
                    }
                    else {
                        result = (TorneVik.Common.AggregationMethod)2;
                    }
                }
                else {
                    result = (TorneVik.Common.AggregationMethod)1;
                }
            }
            else {
                result = (TorneVik.Common.AggregationMethod)0;
            }
            return result;
        }
        /// <summary>
        /// Writes a ScoreRange with Min as field 1 and Max as field 2, both always emitted even
        /// when zero. A default range therefore costs four bytes: two one-byte headers and two
        /// one-byte zero varints.
        /// </summary>
        private static void Write(TorneVik.Common.ScoreRange value, ProtoBuf.ProtoWriter writer) {
            // Only the exact ScoreRange type is accepted. A subclass instance fails through
            // ThrowUnexpectedSubtype, because nothing written here records a subtype, so it could
            // not be read back as one.
            if (value.GetType() != typeof(TorneVik.Common.ScoreRange)) {
                TypeModel.ThrowUnexpectedSubtype(typeof(TorneVik.Common.ScoreRange), value.GetType());
            }
            int min = value.Min;
            ProtoWriter.WriteFieldHeader(1, WireType.Varint, writer);
            // Negative numbers use the ten-byte int32 varint form, so a Min of -1 takes eleven
            // bytes including its header.
            ProtoWriter.WriteInt32(min, writer);
            int max = value.Max;
            ProtoWriter.WriteFieldHeader(2, WireType.Varint, writer);
            ProtoWriter.WriteInt32(max, writer);
        }
        /// <summary>
        /// Fills Min from field 1 and Max from field 2 exactly as read, without comparing them, and
        /// skips other fields. A merge target keeps whichever of the two the stream leaves out.
        /// </summary>
        private static TorneVik.Common.ScoreRange Read(TorneVik.Common.ScoreRange value, ProtoBuf.ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                if (field != 1) {
                    if (field != 2) {
                        if (value == null) {
                            TorneVik.Common.ScoreRange scoreRange = new TorneVik.Common.ScoreRange();
                            ProtoReader.NoteObject(scoreRange, reader);
                            value = scoreRange;
                        }
                        reader.SkipField();
                    }
                    else {
                        if (value == null) {
                            TorneVik.Common.ScoreRange scoreRange2 = new TorneVik.Common.ScoreRange();
                            ProtoReader.NoteObject(scoreRange2, reader);
                            value = scoreRange2;
                        }
                        int max = reader.ReadInt32();
                        value.Max = max;
                    }
                }
                else {
                    if (value == null) {
                        TorneVik.Common.ScoreRange scoreRange3 = new TorneVik.Common.ScoreRange();
                        ProtoReader.NoteObject(scoreRange3, reader);
                        value = scoreRange3;
                    }
                    int min = reader.ReadInt32();
                    value.Min = min;
                }
            }
            // An empty message returns a new range with both bounds at zero, not null.
            if (value == null) {
                TorneVik.Common.ScoreRange scoreRange4 = new TorneVik.Common.ScoreRange();
                ProtoReader.NoteObject(scoreRange4, reader);
                value = scoreRange4;
            }
            return value;
        }
        /// <summary>
        /// Unlike the other enum writers here, StartContext is cast straight to int with no member
        /// check. Any underlying value, named or not, goes onto the wire as field 1.
        /// </summary>
        private static void Write(TorneVik.Common.StartContext value, ProtoBuf.ProtoWriter writer) {
            ProtoWriter.WriteFieldHeader(1, WireType.Varint, writer);
            ProtoWriter.WriteInt32((int)value, writer);
        }
        /// <summary>
        /// Reads any int32 and casts it to StartContext without a range check. A wire value of 42
        /// comes back as StartContext 42 even when no member has that number.
        /// </summary>
        private static TorneVik.Common.StartContext Read(TorneVik.Common.StartContext value, ProtoBuf.ProtoReader reader) {
            return (TorneVik.Common.StartContext)reader.ReadInt32();
        }
        /// <summary>
        /// Accepts the five TutorialType members 0 to 4 and writes each as its own number under
        /// field 1. Any other value reaches ThrowEnumException.
        /// </summary>
        private static void Write(TorneVik.Common.TutorialType value, ProtoBuf.ProtoWriter writer) {
            ProtoWriter.WriteFieldHeader(1, WireType.Varint, writer);
            if (value != (TorneVik.Common.TutorialType)0) {
                if (value != (TorneVik.Common.TutorialType)1) {
                    if (value != (TorneVik.Common.TutorialType)2) {
                        if (value != (TorneVik.Common.TutorialType)3) {
                            if (value != (TorneVik.Common.TutorialType)4) {
                                ProtoWriter.ThrowEnumException(writer, value);
                            }
                            else {
                                ProtoWriter.WriteInt32(4, writer);
                            }
                        }
                        else {
                            ProtoWriter.WriteInt32(3, writer);
                        }
                    }
                    else {
                        ProtoWriter.WriteInt32(2, writer);
                    }
                }
                else {
                    ProtoWriter.WriteInt32(1, writer);
                }
            }
            else {
                ProtoWriter.WriteInt32(0, writer);
            }
        }
        /// <summary>
        /// Decodes TutorialType with the same 0 to 4 range. It returns TutorialType 4 for a wire
        /// value of 4 and throws for 5.
        /// </summary>
        private static TorneVik.Common.TutorialType Read(TorneVik.Common.TutorialType value, ProtoBuf.ProtoReader reader) {
            int number = reader.ReadInt32();
            TorneVik.Common.TutorialType result = default(TorneVik.Common.TutorialType);
            if (number != 0) {
                if (number != 1) {
                    if (number != 2) {
                        if (number != 3) {
                            if (number != 4) {
                                reader.ThrowEnumException(typeof(TorneVik.Common.TutorialType), number);
                            }
                            else {
                                result = (TorneVik.Common.TutorialType)4;
                            }
                        }
                        else {
                            result = (TorneVik.Common.TutorialType)3;
                        }
                    }
                    else {
                        result = (TorneVik.Common.TutorialType)2;
                    }
                }
                else {
                    result = (TorneVik.Common.TutorialType)1;
                }
            }
            else {
                result = (TorneVik.Common.TutorialType)0;
            }
            return result;
        }
        /// <summary>
        /// Writes UserInfo in field order 1 to 11. The int-backed fields UserId, TotalStarsEarned,
        /// Level, PlayerType and StarLevel are always written. Name, DisplayName, the picture, the
        /// vanity items, the behaviors list and the presence are written only when non-null. The
        /// reader dispatches on each header, so it does not depend on this order, but the field
        /// numbers must stay in step with it for data to round-trip.
        /// </summary>
        private static void Write(TorneVik.Common.UserInfo value, ProtoBuf.ProtoWriter writer) {
            if (value.GetType() != typeof(TorneVik.Common.UserInfo)) {
                TypeModel.ThrowUnexpectedSubtype(typeof(TorneVik.Common.UserInfo), value.GetType());
            }
            int userId = value.UserId;
            ProtoWriter.WriteFieldHeader(1, WireType.Varint, writer);
            ProtoWriter.WriteInt32(userId, writer);
            string name = value.Name;
            // A null Name is left out entirely. The reader treats an absent field as nothing to
            // set, so the target keeps what it already had.
            if (name != null) {
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                ProtoWriter.WriteString(name, writer);
            }
            string displayName = value.DisplayName;
            if (displayName != null) {
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                ProtoWriter.WriteString(displayName, writer);
            }
            TorneVik.Common.UserPicture userPicture = value.UserPicture;
            if (userPicture != null) {
                ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                // StartSubItem and EndSubItem bracket the nested message so the writer can give
                // the length-delimited field its length prefix. The token from StartSubItem must
                // go to the matching EndSubItem.
                SubItemToken token = ProtoWriter.StartSubItem(userPicture, writer);
                // Resolves to the UserPicture overload of Write, which writes the picture's own
                // fields inside this sub-item.
                Write(userPicture, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
            int totalStarsEarned = value.TotalStarsEarned;
            ProtoWriter.WriteFieldHeader(5, WireType.Varint, writer);
            ProtoWriter.WriteInt32(totalStarsEarned, writer);
            int level = value.Level;
            ProtoWriter.WriteFieldHeader(6, WireType.Varint, writer);
            ProtoWriter.WriteInt32(level, writer);
            TorneVik.Common.PlayerType playerType = value.PlayerType;
            // PlayerType accepts only members 0 to 2. Any other value throws here, after UserId,
            // the strings, the picture, TotalStarsEarned and Level have already gone to the
            // writer.
            ProtoWriter.WriteFieldHeader(7, WireType.Varint, writer);
            TorneVik.Common.PlayerType playerType2 = playerType;
            if (playerType2 != (TorneVik.Common.PlayerType)0) {
                if (playerType2 != (TorneVik.Common.PlayerType)1) {
                    if (playerType2 != (TorneVik.Common.PlayerType)2) {
                        ProtoWriter.ThrowEnumException(writer, playerType);
                    }
                    else {
                        ProtoWriter.WriteInt32(2, writer);
                    }
                }
                else {
                    ProtoWriter.WriteInt32(1, writer);
                }
            }
            else {
                ProtoWriter.WriteInt32(0, writer);
            }
            int starLevel = value.StarLevel;
            ProtoWriter.WriteFieldHeader(8, WireType.Varint, writer);
            ProtoWriter.WriteInt32(starLevel, writer);
            TorneVik.Common.EquippedVanityItems equippedVanityItems = value.EquippedVanityItems;
            if (equippedVanityItems != null) {
                ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
                SubItemToken token2 = ProtoWriter.StartSubItem(equippedVanityItems, writer);
                Write(equippedVanityItems, writer);
                ProtoWriter.EndSubItem(token2, writer);
            }
            // Each list element becomes its own field-10 entry with its own length prefix, so
            // three behaviors produce three field-10 headers in a row. An empty list writes
            // nothing, and the reader then sees no field 10 at all.
            List<TorneVik.Common.UserBehaviorDto> behaviors = value.Behaviors;
            if (behaviors != null) {
                foreach (TorneVik.Common.UserBehaviorDto current in behaviors) {
                    ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
                    SubItemToken token3 = ProtoWriter.StartSubItem(current, writer);
                    Write(current, writer);
                    ProtoWriter.EndSubItem(token3, writer);
                }
            }
            // Presence is written last, as field 11, through the PresenceDto overload.
            TorneVik.Common.Presence.PresenceDto presence = value.Presence;
            if (presence != null) {
                ProtoWriter.WriteFieldHeader(11, WireType.String, writer);
                SubItemToken token4 = ProtoWriter.StartSubItem(presence, writer);
                Write(presence, writer);
                ProtoWriter.EndSubItem(token4, writer);
            }
        }
        /// <summary>
        /// Reads UserInfo fields 1 to 11 into value, or into a new instance created on the first
        /// field when value is null, and skips unknown field numbers. For nested messages, the
        /// child the target already holds is passed to its Read overload as the merge target. Where
        /// that overload follows the pattern of the ones above, fields missing from the sub-message
        /// keep their old values. Scalar fields that repeat take the last value read.
        /// </summary>
        private static TorneVik.Common.UserInfo Read(TorneVik.Common.UserInfo value, ProtoBuf.ProtoReader reader) {
            // Holds the decoded PlayerType between the range check and the assignment to the
            // property.
            TorneVik.Common.PlayerType playerType = default(TorneVik.Common.PlayerType);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                if (field != 1) {
                    if (field != 2) {
                        if (field != 3) {
                            if (field != 4) {
                                if (field != 5) {
                                    if (field != 6) {
                                        if (field != 7) {
                                            if (field != 8) {
                                                if (field != 9) {
                                                    if (field != 10) {
                                                        if (field != 11) {
                                                            if (value == null) {
                                                                TorneVik.Common.UserInfo userInfo = new TorneVik.Common.UserInfo();
                                                                ProtoReader.NoteObject(userInfo, reader);
                                                                value = userInfo;
                                                            }
                                                            // Any field number outside 1 to 11 is skipped, so a
                                                            // message carrying extra fields still reads.
                                                            reader.SkipField();
                                                        }
                                                        else {
                                                            if (value == null) {
                                                                TorneVik.Common.UserInfo userInfo2 = new TorneVik.Common.UserInfo();
                                                                ProtoReader.NoteObject(userInfo2, reader);
                                                                value = userInfo2;
                                                            }
                                                            TorneVik.Common.Presence.PresenceDto presence = value.Presence;
                                                            // StartSubItem reads the length prefix and confines
                                                            // the reader to the presence bytes until EndSubItem.
                                                            // The inner ReadFieldHeader loop therefore ends at
                                                            // the child's boundary, not the parent's.
                                                            ProtoBuf.SubItemToken token = ProtoReader.StartSubItem(reader);
                                                            TorneVik.Common.Presence.PresenceDto presenceDto = Read(presence, reader);
                                                            ProtoReader.EndSubItem(token, reader);
                                                            TorneVik.Common.Presence.PresenceDto presenceDto2 = presenceDto;
                                                            // Only a non-null result replaces Presence. When the
                                                            // nested Read returns the same instance it was
                                                            // given, the assignment just stores that instance
                                                            // again.
                                                            if (presenceDto2 != null) {
                                                                value.Presence = presenceDto2;
                                                            }
                                                        }
                                                    }
                                                    else {
                                                        if (value == null) {
                                                            TorneVik.Common.UserInfo userInfo3 = new TorneVik.Common.UserInfo();
                                                            ProtoReader.NoteObject(userInfo3, reader);
                                                            value = userInfo3;
                                                        }
                                                        // list2 remembers the list the target already had.
                                                        // When that list was null, a new one is made here
                                                        // and assigned back later. Items added to an
                                                        // existing list are already visible through the
                                                        // property, so no assignment is needed in that case.
                                                        List<TorneVik.Common.UserBehaviorDto> list = value.Behaviors;
                                                        List<TorneVik.Common.UserBehaviorDto> list2 = list;
                                                        if (list == null) {
                                                            list = new List<TorneVik.Common.UserBehaviorDto>();
                                                        }
                                                        // The field number is captured so that
                                                        // TryReadFieldHeader below consumes further headers
                                                        // only while they repeat this same field.
                                                        int fieldNumber = reader.FieldNumber;
                                                        // Reads a run of adjacent field-10 entries in one
                                                        // pass. For headers 10, 10, 10, 7 the loop adds
                                                        // three behaviors and stops with the field-7 header
                                                        // unconsumed, leaving it for the outer loop. A
                                                        // later, non-adjacent field 10 enters this branch
                                                        // again and appends to the same list.
                                                        do {
                                                            List<TorneVik.Common.UserBehaviorDto> items = list;
                                                            ProtoBuf.SubItemToken token2 = ProtoReader.StartSubItem(reader);
                                                            // Passing null means each behavior is read into a
                                                            // fresh instance. Entries are always appended, never
                                                            // merged into existing list items.
                                                            TorneVik.Common.UserBehaviorDto item = Read((TorneVik.Common.UserBehaviorDto)null, reader);
                                                            ProtoReader.EndSubItem(token2, reader);
                                                            items.Add(item);
                                                        } while (reader.TryReadFieldHeader(fieldNumber));
                                                        // Non-null only when a new list was created. A
                                                        // target with Behaviors null and two incoming
                                                        // entries gets a new two-item list. A target that
                                                        // already had one entry ends with three entries in
                                                        // that same list.
                                                        list2 = ((list != list2) ? list : null);
                                                        if (list2 != null) {
                                                            value.Behaviors = list2;
                                                        }
                                                    }
                                                }
                                                else {
                                                    if (value == null) {
                                                        TorneVik.Common.UserInfo userInfo4 = new TorneVik.Common.UserInfo();
                                                        ProtoReader.NoteObject(userInfo4, reader);
                                                        value = userInfo4;
                                                    }
                                                    // Vanity items merge the same way as presence: the
                                                    // current object, possibly null, becomes the target
                                                    // of the nested Read.
                                                    TorneVik.Common.EquippedVanityItems equippedVanityItems = value.EquippedVanityItems;
                                                    ProtoBuf.SubItemToken token3 = ProtoReader.StartSubItem(reader);
                                                    // The nested Read runs inside the sub-item window,
                                                    // so its field numbers are its own and do not clash
                                                    // with those of UserInfo.
                                                    TorneVik.Common.EquippedVanityItems equippedVanityItems2 = Read(equippedVanityItems, reader);
                                                    ProtoReader.EndSubItem(token3, reader);
                                                    TorneVik.Common.EquippedVanityItems equippedVanityItems3 = equippedVanityItems2;
                                                    if (equippedVanityItems3 != null) {
                                                        value.EquippedVanityItems = equippedVanityItems3;
                                                    }
                                                }
                                            }
                                            else {
                                                if (value == null) {
                                                    TorneVik.Common.UserInfo userInfo5 = new TorneVik.Common.UserInfo();
                                                    ProtoReader.NoteObject(userInfo5, reader);
                                                    value = userInfo5;
                                                }
                                                int starLevel = reader.ReadInt32();
                                                value.StarLevel = starLevel;
                                            }
                                        }
                                        else {
                                            if (value == null) {
                                                TorneVik.Common.UserInfo userInfo6 = new TorneVik.Common.UserInfo();
                                                ProtoReader.NoteObject(userInfo6, reader);
                                                value = userInfo6;
                                            }
                                            // PlayerType uses varint values 0 to 2. A wire value
                                            // of 3 throws before the property is assigned.
                                            int number = reader.ReadInt32();
                                            if (number != 0) {
                                                if (number != 1) {
                                                    if (number != 2) {
                                                        reader.ThrowEnumException(typeof(TorneVik.Common.PlayerType), number);
                                                    }
                                                    else {
                                                        playerType = (TorneVik.Common.PlayerType)2;
                                                    }
                                                }
                                                else {
                                                    playerType = (TorneVik.Common.PlayerType)1;
                                                }
                                            }
                                            else {
                                                playerType = (TorneVik.Common.PlayerType)0;
                                            }
                                            value.PlayerType = playerType;
                                        }
                                    }
                                    else {
                                        if (value == null) {
                                            TorneVik.Common.UserInfo userInfo7 = new TorneVik.Common.UserInfo();
                                            ProtoReader.NoteObject(userInfo7, reader);
                                            value = userInfo7;
                                        }
                                        int level = reader.ReadInt32();
                                        value.Level = level;
                                    }
                                }
                                else {
                                    if (value == null) {
                                        TorneVik.Common.UserInfo userInfo8 = new TorneVik.Common.UserInfo();
                                        ProtoReader.NoteObject(userInfo8, reader);
                                        value = userInfo8;
                                    }
                                    int totalStarsEarned = reader.ReadInt32();
                                    value.TotalStarsEarned = totalStarsEarned;
                                }
                            }
                            else {
                                if (value == null) {
                                    TorneVik.Common.UserInfo userInfo9 = new TorneVik.Common.UserInfo();
                                    ProtoReader.NoteObject(userInfo9, reader);
                                    value = userInfo9;
                                }
                                // The picture follows the same path: the current picture is merged
                                // by the nested Read, and the result is assigned only when
                                // non-null.
                                TorneVik.Common.UserPicture userPicture = value.UserPicture;
                                ProtoBuf.SubItemToken token4 = ProtoReader.StartSubItem(reader);
                                TorneVik.Common.UserPicture userPicture2 = Read(userPicture, reader);
                                ProtoReader.EndSubItem(token4, reader);
                                TorneVik.Common.UserPicture userPicture3 = userPicture2;
                                if (userPicture3 != null) {
                                    value.UserPicture = userPicture3;
                                }
                            }
                        }
                        else {
                            if (value == null) {
                                TorneVik.Common.UserInfo userInfo10 = new TorneVik.Common.UserInfo();
                                ProtoReader.NoteObject(userInfo10, reader);
                                value = userInfo10;
                            }
                            // DisplayName, like Name, is overwritten only by a non-null string.
                            string displayName = reader.ReadString();
                            if (displayName != null) {
                                value.DisplayName = displayName;
                            }
                        }
                    }
                    else {
                        if (value == null) {
                            TorneVik.Common.UserInfo userInfo11 = new TorneVik.Common.UserInfo();
                            ProtoReader.NoteObject(userInfo11, reader);
                            value = userInfo11;
                        }
                        string name = reader.ReadString();
                        if (name != null) {
                            value.Name = name;
                        }
                    }
                }
                else {
                    if (value == null) {
                        TorneVik.Common.UserInfo userInfo12 = new TorneVik.Common.UserInfo();
                        ProtoReader.NoteObject(userInfo12, reader);
                        value = userInfo12;
                    }
                    int userId = reader.ReadInt32();
                    value.UserId = userId;
                }
            }
            // An empty UserInfo message yields a new instance with every field at its default, and
            // the method never returns null.
            if (value == null) {
                TorneVik.Common.UserInfo userInfo13 = new TorneVik.Common.UserInfo();
                ProtoReader.NoteObject(userInfo13, reader);
                value = userInfo13;
            }
            return value;
        }
        /// <summary>
        /// Writes the request's AuthCode as field 1 when it is non-null. A null code produces an
        /// empty message, which reads back as a new instance with AuthCode at its default.
        /// </summary>
        private static void Write(TorneVik.Common.GooglePlayGamesRequest value, ProtoBuf.ProtoWriter writer) {
            if (value.GetType() != typeof(TorneVik.Common.GooglePlayGamesRequest)) {
                TypeModel.ThrowUnexpectedSubtype(typeof(TorneVik.Common.GooglePlayGamesRequest), value.GetType());
            }
            string authCode = value.AuthCode;
            if (authCode != null) {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                ProtoWriter.WriteString(authCode, writer);
            }
        }
        /// <summary>
        /// Reads AuthCode from field 1 and skips every other field. The target is created on the
        /// first field, or after the loop when the message is empty.
        /// </summary>
        private static TorneVik.Common.GooglePlayGamesRequest Read(TorneVik.Common.GooglePlayGamesRequest value, ProtoBuf.ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                if (field != 1) {
                    if (value == null) {
                        TorneVik.Common.GooglePlayGamesRequest googlePlayGamesRequest = new TorneVik.Common.GooglePlayGamesRequest();
                        ProtoReader.NoteObject(googlePlayGamesRequest, reader);
                        value = googlePlayGamesRequest;
                    }
                    reader.SkipField();
                }
                else {
                    if (value == null) {
                        TorneVik.Common.GooglePlayGamesRequest googlePlayGamesRequest2 = new TorneVik.Common.GooglePlayGamesRequest();
                        ProtoReader.NoteObject(googlePlayGamesRequest2, reader);
                        value = googlePlayGamesRequest2;
                    }
                    string authCode = reader.ReadString();
                    if (authCode != null) {
                        value.AuthCode = authCode;
                    }
                }
            }
            if (value == null) {
                TorneVik.Common.GooglePlayGamesRequest googlePlayGamesRequest3 = new TorneVik.Common.GooglePlayGamesRequest();
                ProtoReader.NoteObject(googlePlayGamesRequest3, reader);
                value = googlePlayGamesRequest3;
            }
            return value;
        }
        /// <summary>
        /// Writes Url as field 1 and MimeType as field 2, each only when non-null, after the same
        /// exact-type check as the other message writers.
        /// </summary>
        private static void Write(TorneVik.Common.Attachment value, ProtoBuf.ProtoWriter writer) {
            if (value.GetType() != typeof(TorneVik.Common.Attachment)) {
                TypeModel.ThrowUnexpectedSubtype(typeof(TorneVik.Common.Attachment), value.GetType());
            }
            string url = value.Url;
            if (url != null) {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                ProtoWriter.WriteString(url, writer);
            }
            string mimeType = value.MimeType;
            if (mimeType != null) {
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                ProtoWriter.WriteString(mimeType, writer);
            }
        }
        /// <summary>
        /// Reads Url from field 1 and MimeType from field 2 in whatever order they arrive. With
        /// only field 2 present, Url keeps the value the target already had, or its default for a
        /// new instance.
        /// </summary>
        private static TorneVik.Common.Attachment Read(TorneVik.Common.Attachment value, ProtoBuf.ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                if (field != 1) {
                    if (field != 2) {
                        if (value == null) {
                            TorneVik.Common.Attachment attachment = new TorneVik.Common.Attachment();
                            ProtoReader.NoteObject(attachment, reader);
                            value = attachment;
                        }
                        reader.SkipField();
                    }
                    else {
                        if (value == null) {
                            TorneVik.Common.Attachment attachment2 = new TorneVik.Common.Attachment();
                            ProtoReader.NoteObject(attachment2, reader);
                            value = attachment2;
                        }
                        string mimeType = reader.ReadString();
                        if (mimeType != null) {
                            value.MimeType = mimeType;
                        }
                    }
                }
                else {
                    if (value == null) {
                        TorneVik.Common.Attachment attachment3 = new TorneVik.Common.Attachment();
                        ProtoReader.NoteObject(attachment3, reader);
                        value = attachment3;
                    }
                    string url = reader.ReadString();
                    if (url != null) {
                        value.Url = url;
                    }
                }
            }
            if (value == null) {
                TorneVik.Common.Attachment attachment4 = new TorneVik.Common.Attachment();
                ProtoReader.NoteObject(attachment4, reader);
                value = attachment4;
            }
            return value;
        }
        /// <summary>
        /// Writes Base64Payload as field 1 and MimeType as field 2 when non-null. The payload goes
        /// out as an ordinary length-delimited UTF-8 string, so no base64 encoding or decoding
        /// happens here.
        /// </summary>
        private static void Write(TorneVik.Common.AttachmentCreateRequest value, ProtoBuf.ProtoWriter writer) {
            if (value.GetType() != typeof(TorneVik.Common.AttachmentCreateRequest)) {
                TypeModel.ThrowUnexpectedSubtype(typeof(TorneVik.Common.AttachmentCreateRequest), value.GetType());
            }
            string base64Payload = value.Base64Payload;
            if (base64Payload != null) {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                ProtoWriter.WriteString(base64Payload, writer);
            }
            string mimeType = value.MimeType;
            if (mimeType != null) {
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                ProtoWriter.WriteString(mimeType, writer);
            }
        }
        /// <summary>
        /// Reads Base64Payload from field 1 and MimeType from field 2, keeping the payload as text
        /// exactly as received. Other fields are skipped, and repeated fields take the last value.
        /// </summary>
        private static TorneVik.Common.AttachmentCreateRequest Read(TorneVik.Common.AttachmentCreateRequest value, ProtoBuf.ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                if (field != 1) {
                    if (field != 2) {
                        if (value == null) {
                            TorneVik.Common.AttachmentCreateRequest attachmentCreateRequest = new TorneVik.Common.AttachmentCreateRequest();
                            ProtoReader.NoteObject(attachmentCreateRequest, reader);
                            value = attachmentCreateRequest;
                        }
                        reader.SkipField();
                    }
                    else {
                        if (value == null) {
                            TorneVik.Common.AttachmentCreateRequest attachmentCreateRequest2 = new TorneVik.Common.AttachmentCreateRequest();
                            ProtoReader.NoteObject(attachmentCreateRequest2, reader);
                            value = attachmentCreateRequest2;
                        }
                        string mimeType = reader.ReadString();
                        if (mimeType != null) {
                            value.MimeType = mimeType;
                        }
                    }
                }
                else {
                    if (value == null) {
                        TorneVik.Common.AttachmentCreateRequest attachmentCreateRequest3 = new TorneVik.Common.AttachmentCreateRequest();
                        ProtoReader.NoteObject(attachmentCreateRequest3, reader);
                        value = attachmentCreateRequest3;
                    }
                    string base64Payload = reader.ReadString();
                    if (base64Payload != null) {
                        value.Base64Payload = base64Payload;
                    }
                }
            }
            // Ensures a non-null request even when the message has no fields.
            if (value == null) {
                TorneVik.Common.AttachmentCreateRequest attachmentCreateRequest4 = new TorneVik.Common.AttachmentCreateRequest();
                ProtoReader.NoteObject(attachmentCreateRequest4, reader);
                value = attachmentCreateRequest4;
            }
            return value;
        }
    }
}
