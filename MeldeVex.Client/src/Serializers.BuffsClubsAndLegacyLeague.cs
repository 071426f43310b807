    /*
     * Converts buff responses, club enums, subscription flag enums and legacy league models to and
     * from the protobuf wire format using protobuf-net's ProtoReader and ProtoWriter. Every type
     * gets a static Write and Read overload, and nested members reach the matching overload
     * through C# overload resolution on their declared type. Each object Read loops over field
     * headers until the reader reports none left, creates the instance only when needed, and skips
     * unknown fields. Nested messages are wrapped in StartSubItem/EndSubItem pairs that must stay
     * balanced. Named enums map each member to a fixed wire number and throw on anything else,
     * while the flag enums pass through as raw integers.
     */
    using System;
    using System.Collections.Generic;
    using ProtoBuf;
    using ProtoBuf.Meta;
    
    namespace MeldeVex.Client {
        
        public sealed partial class Serializers : ProtoBuf.Meta.TypeModel {
            
            /// <summary>
            /// Reads a Response&lt;UserBuffDto&gt; by merging fields into the given instance, or
            /// into a new one when instance is null. Error is field 1, IsSuccess field 2, Trace
            /// field 3 and Data field 101, the same numbers the Response&lt;UserBuffResponse&gt;
            /// Write below uses. A field absent from the input leaves that property as it was on a
            /// passed-in instance.
            /// </summary>
            private static TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffDto> Read(TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffDto> instance, ProtoBuf.ProtoReader reader) {
                int num;
                // ReadFieldHeader returns 0 once the current message or sub-message is exhausted,
                // so the loop ends at the boundary EndSubItem expects instead of reading into the
                // parent's data.
                for (
; ((num = reader.ReadFieldHeader())>0); 
) {
                    switch (num) {
                        case 1:
                            {
                                // Each branch creates the instance on demand, so a caller-supplied
                                // object is filled in place rather than replaced, and NoteObject
                                // registers a newly made object with the reader before any nested
                                // reads run.
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffDto>();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // The current Error is handed to the Error overload of Read so an
                                // existing object can be merged into, and only a non-null result
                                // replaces the property.
                                TorneVik.Common.Error x_Error = instance.Error;
                                // StartSubItem limits the reader to the length-delimited nested
                                // message. The token it returns must go to EndSubItem after the
                                // nested Read, or the reader's position and limits go out of step.
                                ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoReader.StartSubItem(reader);
                                TorneVik.Common.Error next_x_Error = Read(x_Error, reader);
                                ProtoBuf.ProtoReader.EndSubItem(cfg, reader);
                                if ((next_x_Error != null)) {
                                    instance.Error = next_x_Error;
                                }
                                break;
                            }
                        case 2:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffDto>();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // Field 2 is a varint boolean and is assigned unconditionally, so
                                // a later duplicate of the field overwrites an earlier one.
                                bool x_IsSuccess = reader.ReadBoolean();
                                instance.IsSuccess = x_IsSuccess;
                                break;
                            }
                        case 3:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffDto>();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // A Trace result of null leaves any existing Trace untouched
                                // rather than clearing it.
                                string x_Trace = reader.ReadString();
                                if ((x_Trace != null)) {
                                    instance.Trace = x_Trace;
                                }
                                break;
                            }
                        // The payload uses field 101, well apart from the envelope's fields 1 to
                        // 3. Its header is the varint of (101 << 3) | 2 = 810, which takes two
                        // bytes on the wire.
                        case 101:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffDto>();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // The existing Data is passed in so the nested UserBuffDto Read
                                // merges into it. The property is set only when that Read returns
                                // a non-null object.
                                TorneVik.Common.Modules.Buffs.UserBuffDto x_Data = instance.Data;
                                ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoReader.StartSubItem(reader);
                                TorneVik.Common.Modules.Buffs.UserBuffDto next_x_Data = Read(x_Data, reader);
                                ProtoBuf.ProtoReader.EndSubItem(cfg, reader);
                                if ((next_x_Data != null)) {
                                    instance.Data = next_x_Data;
                                }
                                break;
                            }
                        // Unrecognised field numbers are skipped using their wire type, so input
                        // carrying newer fields still reads, and those values are dropped.
                        default:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffDto>();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                reader.SkipField();
                                break;
                            }
                    }
                }
                // With no fields at all, for example a zero-length sub-message, the loop never
                // runs, and this still returns a new default instance instead of null.
                if ((instance == null)) {
                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffDto>();
                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                }
                return instance;
            }
            
            /// <summary>
            /// Writes a UserBuffResponse as field 1 (UserBuff, nested) and field 2
            /// (CurrentServerTime). The exact-type check rejects any subclass, because its extra
            /// members would otherwise be lost silently.
            /// </summary>
            private static void Write(TorneVik.Common.Modules.Buffs.UserBuffResponse obj, ProtoBuf.ProtoWriter writer) {
                if ((obj.GetType() != typeof(TorneVik.Common.Modules.Buffs.UserBuffResponse))) {
                    ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(TorneVik.Common.Modules.Buffs.UserBuffResponse), obj.GetType());
                }
                // UserBuff is written only when non-null. When it is omitted, the Read below
                // leaves UserBuff at whatever the target instance already held.
                TorneVik.Common.Modules.Buffs.UserBuffDto Dto_UserBuff = obj.UserBuff;
                if ((Dto_UserBuff != null)) {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoWriter.StartSubItem(Dto_UserBuff, writer);
                    Write(Dto_UserBuff, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(cfg, writer);
                }
                // CurrentServerTime is a non-nullable DateTime and is always written. The header
                // declares WireType.String because BclHelpers.WriteDateTime emits the value as a
                // nested length-delimited message.
                System.DateTime Dto_CurrentServerTime = obj.CurrentServerTime;
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                ProtoBuf.BclHelpers.WriteDateTime(Dto_CurrentServerTime, writer);
            }
            
            /// <summary>
            /// Reads a UserBuffResponse with the same field numbers its Write uses, merging into
            /// the given instance or a new one, and skipping unknown fields.
            /// </summary>
            private static TorneVik.Common.Modules.Buffs.UserBuffResponse Read(TorneVik.Common.Modules.Buffs.UserBuffResponse instance, ProtoBuf.ProtoReader reader) {
                int num;
                for (
; ((num = reader.ReadFieldHeader())>0); 
) {
                    switch (num) {
                        case 1:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Modules.Buffs.UserBuffResponse();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // The existing UserBuff is passed to the nested Read so it is
                                // updated in place where possible, and a null result leaves the
                                // property unchanged.
                                TorneVik.Common.Modules.Buffs.UserBuffDto Dto_UserBuff = instance.UserBuff;
                                ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoReader.StartSubItem(reader);
                                TorneVik.Common.Modules.Buffs.UserBuffDto next_Dto_UserBuff = Read(Dto_UserBuff, reader);
                                ProtoBuf.ProtoReader.EndSubItem(cfg, reader);
                                if ((next_Dto_UserBuff != null)) {
                                    instance.UserBuff = next_Dto_UserBuff;
                                }
                                break;
                            }
                        case 2:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Modules.Buffs.UserBuffResponse();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // ReadDateTime consumes the nested message written by
                                // WriteDateTime. The result is always assigned, so the last field
                                // 2 seen wins.
                                System.DateTime Dto_CurrentServerTime = ProtoBuf.BclHelpers.ReadDateTime(reader);
                                instance.CurrentServerTime = Dto_CurrentServerTime;
                                break;
                            }
                        default:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Modules.Buffs.UserBuffResponse();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                reader.SkipField();
                                break;
                            }
                    }
                }
                // Guarantees a non-null result even when the message carried no fields.
                if ((instance == null)) {
                    instance = new TorneVik.Common.Modules.Buffs.UserBuffResponse();
                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                }
                return instance;
            }
            
            /// <summary>
            /// Writes the response envelope in field order Error (1), IsSuccess (2), Trace (3),
            /// Data (101). Error, Trace and Data are omitted when null, while IsSuccess is always
            /// present.
            /// </summary>
            private static void Write(TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffResponse> obj, ProtoBuf.ProtoWriter writer) {
                if ((obj.GetType() != typeof(TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffResponse>))) {
                    ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffResponse>), obj.GetType());
                }
                TorneVik.Common.Error Error = obj.Error;
                if ((Error != null)) {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoWriter.StartSubItem(Error, writer);
                    Write(Error, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(cfg, writer);
                }
                // IsSuccess is written even when false, so the reader always sets it. For false
                // the bytes are the header (2 << 3) | 0 = 0x10 followed by the varint 0x00.
                bool IsSuccess = obj.IsSuccess;
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteBoolean(IsSuccess, writer);
                // A null Trace writes nothing, whereas an empty string writes header (3 << 3) | 2
                // = 0x1A with length 0. The reader then sets Trace to an empty string.
                string Trace = obj.Trace;
                if ((Trace != null)) {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
                    ProtoBuf.ProtoWriter.WriteString(Trace, writer);
                }
                // Data is nested through the UserBuffResponse Write above under field 101,
                // matching what the Read for this envelope expects.
                TorneVik.Common.Modules.Buffs.UserBuffResponse Data = obj.Data;
                if ((Data != null)) {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(101, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoWriter.StartSubItem(Data, writer);
                    Write(Data, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(cfg, writer);
                }
            }
            
            /// <summary>
            /// Reads the Response&lt;UserBuffResponse&gt; envelope, mirroring the Write above field
            /// for field, and passes field 101 to the UserBuffResponse Read.
            /// </summary>
            private static TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffResponse> Read(TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffResponse> instance, ProtoBuf.ProtoReader reader) {
                int num;
                for (
; ((num = reader.ReadFieldHeader())>0); 
) {
                    switch (num) {
                        case 1:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffResponse>();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // The Error read merges into the current Error and replaces it
                                // only with a non-null result.
                                TorneVik.Common.Error x_Error = instance.Error;
                                ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoReader.StartSubItem(reader);
                                TorneVik.Common.Error next_x_Error = Read(x_Error, reader);
                                ProtoBuf.ProtoReader.EndSubItem(cfg, reader);
                                if ((next_x_Error != null)) {
                                    instance.Error = next_x_Error;
                                }
                                break;
                            }
                        case 2:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffResponse>();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // The last IsSuccess on the wire wins, since the value is assigned
                                // without a check.
                                bool x_IsSuccess = reader.ReadBoolean();
                                instance.IsSuccess = x_IsSuccess;
                                break;
                            }
                        case 3:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffResponse>();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // A null string result leaves the existing Trace in place.
                                string x_Trace = reader.ReadString();
                                if ((x_Trace != null)) {
                                    instance.Trace = x_Trace;
                                }
                                break;
                            }
                        case 101:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffResponse>();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // The existing Data is handed to the UserBuffResponse Read, which
                                // merges fields 1 and 2 into it.
                                TorneVik.Common.Modules.Buffs.UserBuffResponse x_Data = instance.Data;
                                ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoReader.StartSubItem(reader);
                                TorneVik.Common.Modules.Buffs.UserBuffResponse next_x_Data = Read(x_Data, reader);
                                ProtoBuf.ProtoReader.EndSubItem(cfg, reader);
                                if ((next_x_Data != null)) {
                                    instance.Data = next_x_Data;
                                }
                                break;
                            }
                        default:
                            {
                                if ((instance == null)) {
                                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffResponse>();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // Unknown fields are consumed according to their wire type and
                                // discarded.
                                reader.SkipField();
                                break;
                            }
                    }
                }
                // An envelope with no fields still yields a new instance with default property
                // values.
                if ((instance == null)) {
                    instance = new TorneVik.Common.Response<TorneVik.Common.Modules.Buffs.UserBuffResponse>();
                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                }
                return instance;
            }
            
            /// <summary>
            /// Writes a ClubMembershipRoles value as field 1 varint using fixed wire numbers,
            /// Pending 0, Regular 1 and Moderator 2, which are chosen by comparison rather than by
            /// casting the underlying value. For example Moderator is sent as 2 whatever number the
            /// enum itself assigns to it.
            /// </summary>
            private static void Write(TorneVik.Common.Enums.ClubMembershipRoles obj, ProtoBuf.ProtoWriter writer) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                if ((obj == TorneVik.Common.Enums.ClubMembershipRoles.Pending)) {
                    ProtoBuf.ProtoWriter.WriteInt32(0, writer);
                }
                else {
                    if ((obj == TorneVik.Common.Enums.ClubMembershipRoles.Regular)) {
                        ProtoBuf.ProtoWriter.WriteInt32(1, writer);
                    }
                    else {
                        if ((obj == TorneVik.Common.Enums.ClubMembershipRoles.Moderator)) {
                            ProtoBuf.ProtoWriter.WriteInt32(2, writer);
                        }
                        else {
                            // Any value other than the three listed members throws here, after the
                            // field header has already been written.
                            ProtoBuf.ProtoWriter.ThrowEnumException(writer, obj);
                        }
                    }
                }
            }
            
            /// <summary>
            /// Maps a wire integer back to a ClubMembershipRoles member with the inverse of the
            /// Write table. The incoming enm argument takes no part in the result. For example 1
            /// becomes Regular, and 3 throws.
            /// </summary>
            private static TorneVik.Common.Enums.ClubMembershipRoles Read(TorneVik.Common.Enums.ClubMembershipRoles enm, ProtoBuf.ProtoReader reader) {
                TorneVik.Common.Enums.ClubMembershipRoles result = default(TorneVik.Common.Enums.ClubMembershipRoles);
                int num = reader.ReadInt32();
                if ((num == 0)) {
                    result = TorneVik.Common.Enums.ClubMembershipRoles.Pending;
                }
                else {
                    if ((num == 1)) {
                        result = TorneVik.Common.Enums.ClubMembershipRoles.Regular;
                    }
                    else {
                        if ((num == 2)) {
                            result = TorneVik.Common.Enums.ClubMembershipRoles.Moderator;
                        }
                        else {
                            // Numbers outside 0 to 2 go to ThrowEnumException, so an unknown role
                            // number fails the read instead of producing an undefined enum value.
                            reader.ThrowEnumException(typeof(TorneVik.Common.Enums.ClubMembershipRoles), num);
                        }
                    }
                }
                return result;
            }
            
            /// <summary>
            /// Writes ClubMembershipUpdates as field 1 with the fixed table ApproveRequest 0,
            /// CancelRequest 1, PromoteToRegular 2 and PromoteToModerator 3. Values outside the
            /// table throw.
            /// </summary>
            private static void Write(TorneVik.Common.Enums.ClubMembershipUpdates obj, ProtoBuf.ProtoWriter writer) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                if ((obj == TorneVik.Common.Enums.ClubMembershipUpdates.ApproveRequest)) {
                    ProtoBuf.ProtoWriter.WriteInt32(0, writer);
                }
                else {
                    if ((obj == TorneVik.Common.Enums.ClubMembershipUpdates.CancelRequest)) {
                        ProtoBuf.ProtoWriter.WriteInt32(1, writer);
                    }
                    else {
                        if ((obj == TorneVik.Common.Enums.ClubMembershipUpdates.PromoteToRegular)) {
                            ProtoBuf.ProtoWriter.WriteInt32(2, writer);
                        }
                        else {
                            if ((obj == TorneVik.Common.Enums.ClubMembershipUpdates.PromoteToModerator)) {
                                ProtoBuf.ProtoWriter.WriteInt32(3, writer);
                            }
                            else {
                                ProtoBuf.ProtoWriter.ThrowEnumException(writer, obj);
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Inverse of the ClubMembershipUpdates table. For example 3 reads as
            /// PromoteToModerator, and any number outside 0 to 3 throws.
            /// </summary>
            private static TorneVik.Common.Enums.ClubMembershipUpdates Read(TorneVik.Common.Enums.ClubMembershipUpdates enm, ProtoBuf.ProtoReader reader) {
                TorneVik.Common.Enums.ClubMembershipUpdates result = default(TorneVik.Common.Enums.ClubMembershipUpdates);
                int num = reader.ReadInt32();
                if ((num == 0)) {
                    result = TorneVik.Common.Enums.ClubMembershipUpdates.ApproveRequest;
                }
                else {
                    if ((num == 1)) {
                        result = TorneVik.Common.Enums.ClubMembershipUpdates.CancelRequest;
                    }
                    else {
                        if ((num == 2)) {
                            result = TorneVik.Common.Enums.ClubMembershipUpdates.PromoteToRegular;
                        }
                        else {
                            if ((num == 3)) {
                                result = TorneVik.Common.Enums.ClubMembershipUpdates.PromoteToModerator;
                            }
                            else {
                                reader.ThrowEnumException(typeof(TorneVik.Common.Enums.ClubMembershipUpdates), num);
                            }
                        }
                    }
                }
                return result;
            }
            
            /// <summary>
            /// Writes ClubRequestStatuses with Pending 0, Approved 1 and Rejected 2 as a field 1
            /// varint. Adding a member means extending both this method and the matching Read, or
            /// that member throws.
            /// </summary>
            private static void Write(TorneVik.Common.Enums.ClubRequestStatuses obj, ProtoBuf.ProtoWriter writer) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                if ((obj == TorneVik.Common.Enums.ClubRequestStatuses.Pending)) {
                    ProtoBuf.ProtoWriter.WriteInt32(0, writer);
                }
                else {
                    if ((obj == TorneVik.Common.Enums.ClubRequestStatuses.Approved)) {
                        ProtoBuf.ProtoWriter.WriteInt32(1, writer);
                    }
                    else {
                        if ((obj == TorneVik.Common.Enums.ClubRequestStatuses.Rejected)) {
                            ProtoBuf.ProtoWriter.WriteInt32(2, writer);
                        }
                        else {
                            ProtoBuf.ProtoWriter.ThrowEnumException(writer, obj);
                        }
                    }
                }
            }
            
            /// <summary>
            /// Reads ClubRequestStatuses with the same table. For example 2 reads as Rejected, and
            /// 4 throws.
            /// </summary>
            private static TorneVik.Common.Enums.ClubRequestStatuses Read(TorneVik.Common.Enums.ClubRequestStatuses enm, ProtoBuf.ProtoReader reader) {
                TorneVik.Common.Enums.ClubRequestStatuses result = default(TorneVik.Common.Enums.ClubRequestStatuses);
                int num = reader.ReadInt32();
                if ((num == 0)) {
                    result = TorneVik.Common.Enums.ClubRequestStatuses.Pending;
                }
                else {
                    if ((num == 1)) {
                        result = TorneVik.Common.Enums.ClubRequestStatuses.Approved;
                    }
                    else {
                        if ((num == 2)) {
                            result = TorneVik.Common.Enums.ClubRequestStatuses.Rejected;
                        }
                        else {
                            reader.ThrowEnumException(typeof(TorneVik.Common.Enums.ClubRequestStatuses), num);
                        }
                    }
                }
                return result;
            }
            
            /// <summary>
            /// Writes ClubTypes with InviteOnly 0 and Open 1, and any other value throws.
            /// </summary>
            private static void Write(TorneVik.Common.Enums.ClubTypes obj, ProtoBuf.ProtoWriter writer) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                if ((obj == TorneVik.Common.Enums.ClubTypes.InviteOnly)) {
                    ProtoBuf.ProtoWriter.WriteInt32(0, writer);
                }
                else {
                    if ((obj == TorneVik.Common.Enums.ClubTypes.Open)) {
                        ProtoBuf.ProtoWriter.WriteInt32(1, writer);
                    }
                    else {
                        ProtoBuf.ProtoWriter.ThrowEnumException(writer, obj);
                    }
                }
            }
            
            /// <summary>
            /// Reads ClubTypes, mapping 0 to InviteOnly and 1 to Open, and throws on anything else.
            /// </summary>
            private static TorneVik.Common.Enums.ClubTypes Read(TorneVik.Common.Enums.ClubTypes enm, ProtoBuf.ProtoReader reader) {
                TorneVik.Common.Enums.ClubTypes result = default(TorneVik.Common.Enums.ClubTypes);
                int num = reader.ReadInt32();
                if ((num == 0)) {
                    result = TorneVik.Common.Enums.ClubTypes.InviteOnly;
                }
                else {
                    if ((num == 1)) {
                        result = TorneVik.Common.Enums.ClubTypes.Open;
                    }
                    else {
                        reader.ThrowEnumException(typeof(TorneVik.Common.Enums.ClubTypes), num);
                    }
                }
                return result;
            }
            
            /// <summary>
            /// SubscriptionFlags is written as its raw underlying integer with no table and no
            /// validation. Any combination of members round-trips unchanged, for example an
            /// underlying value of 5 is sent as varint 5.
            /// </summary>
            private static void Write(TorneVik.Common.Enums.SubscriptionFlags obj, ProtoBuf.ProtoWriter writer) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteInt32(((int)(obj)), writer);
            }
            
            /// <summary>
            /// Casts the wire integer straight back without checking it, so unknown bits or
            /// combined values are kept rather than rejected. This is the opposite of the
            /// table-based enums above.
            /// </summary>
            private static TorneVik.Common.Enums.SubscriptionFlags Read(TorneVik.Common.Enums.SubscriptionFlags enm, ProtoBuf.ProtoReader reader) {
                return ((TorneVik.Common.Enums.SubscriptionFlags)(reader.ReadInt32()));
            }
            
            /// <summary>
            /// Same raw-integer encoding as SubscriptionFlags, written as field 1 varint.
            /// </summary>
            private static void Write(TorneVik.Common.Enums.SubscriptionGrantFlags obj, ProtoBuf.ProtoWriter writer) {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteInt32(((int)(obj)), writer);
            }
            
            /// <summary>
            /// Casts any integer back to SubscriptionGrantFlags without validation.
            /// </summary>
            private static TorneVik.Common.Enums.SubscriptionGrantFlags Read(TorneVik.Common.Enums.SubscriptionGrantFlags enm, ProtoBuf.ProtoReader reader) {
                return ((TorneVik.Common.Enums.SubscriptionGrantFlags)(reader.ReadInt32()));
            }
            
            /// <summary>
            /// Writes a LegacyWorldTourLeague as LeagueId (1), RankPrizes (2, repeated nested),
            /// MinLevel (3), MaxLevel (4, optional), Badge (5, nested) and MaxShardSize (6).
            /// MinLevel and MaxShardSize are always written, the others only when non-null.
            /// </summary>
            private static void Write(MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague obj, ProtoBuf.ProtoWriter writer) {
                if ((obj.GetType() != typeof(MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague))) {
                    ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague), obj.GetType());
                }
                string LeagueId = obj.LeagueId;
                if ((LeagueId != null)) {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
                    ProtoBuf.ProtoWriter.WriteString(LeagueId, writer);
                }
                List<MeldeVex.Common.Models.Tournaments.TournamentRankPrize> RankPrizes = obj.RankPrizes;
                List<MeldeVex.Common.Models.Tournaments.TournamentRankPrize>.Enumerator en;
                // A null list and an empty list both write nothing for field 2, so a reader cannot
                // tell them apart.
                if ((RankPrizes != null)) {
                    en = RankPrizes.GetEnumerator();
                    for (
; en.MoveNext(); 
) {
                        // Each prize gets its own field 2 header and its own length-delimited
                        // sub-message. The repeated field is not packed, which is what the
                        // do-while in Read relies on.
                        ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                        ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoWriter.StartSubItem(en.Current, writer);
                        Write(en.Current, writer);
                        ProtoBuf.ProtoWriter.EndSubItem(cfg, writer);
                    }
                }
                int MinLevel = obj.MinLevel;
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteInt32(MinLevel, writer);
                // MaxLevel is written only when it has a value, so null is carried by the field
                // being absent. For example MaxLevel 10 writes header (4 << 3) | 0 = 0x20 and then
                // 0x0A.
                int? MaxLevel = obj.MaxLevel;
                if ((MaxLevel != null)) {
                    // GetValueOrDefault is reached only after the null check, so it always returns
                    // the real value here.
                    int MaxLevel1 = MaxLevel.GetValueOrDefault();
                    ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteInt32(MaxLevel1, writer);
                }
                MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueBadge Badge = obj.Badge;
                if ((Badge != null)) {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoWriter.StartSubItem(Badge, writer);
                    Write(Badge, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(cfg, writer);
                }
                // MaxShardSize is written even when zero, so the reader always receives an
                // explicit value.
                int MaxShardSize = obj.MaxShardSize;
                ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteInt32(MaxShardSize, writer);
            }
            
            /// <summary>
            /// Reads a LegacyWorldTourLeague with the field numbers of its Write, merging into the
            /// given instance or a new one. Repeated prizes are appended to the existing list
            /// rather than replacing it.
            /// </summary>
            private static MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague Read(MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague instance, ProtoBuf.ProtoReader reader) {
                int num;
                for (
; ((num = reader.ReadFieldHeader())>0); 
) {
                    switch (num) {
                        case 1:
                            {
                                if ((instance == null)) {
                                    instance = new MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                string x_LeagueId = reader.ReadString();
                                if ((x_LeagueId != null)) {
                                    instance.LeagueId = x_LeagueId;
                                }
                                break;
                            }
                        case 2:
                            {
                                if ((instance == null)) {
                                    instance = new MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // An existing RankPrizes list is reused, so prizes already on a
                                // passed-in instance are kept and new ones are appended after
                                // them. A new list is made only when the property is null.
                                List<MeldeVex.Common.Models.Tournaments.TournamentRankPrize> x_RankPrizes = instance.RankPrizes;
                                List<MeldeVex.Common.Models.Tournaments.TournamentRankPrize> next_x_RankPrizes = x_RankPrizes;
                                if ((x_RankPrizes == null)) {
                                    next_x_RankPrizes = new List<MeldeVex.Common.Models.Tournaments.TournamentRankPrize>();
                                }
                                // The field number is captured so that TryReadFieldHeader consumes
                                // only further consecutive field 2 headers. Three adjacent prizes
                                // are read in one pass of three iterations, and a field 2 that
                                // turns up later in the stream re-enters this case and appends to
                                // the same list.
                                int fieldNumber = reader.FieldNumber;
                                do {
                                    List<MeldeVex.Common.Models.Tournaments.TournamentRankPrize> next_x_RankPrizes1 = next_x_RankPrizes;
                                    ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoReader.StartSubItem(reader);
                                    // Each element is read into a fresh object, passing null, so
                                    // prizes never share or merge state with one another.
                                    MeldeVex.Common.Models.Tournaments.TournamentRankPrize next_x_RankPrizes2 = Read(((MeldeVex.Common.Models.Tournaments.TournamentRankPrize)(null)), reader);
                                    ProtoBuf.ProtoReader.EndSubItem(cfg, reader);
                                    next_x_RankPrizes1.Add(next_x_RankPrizes2);
                                }
                                while (reader.TryReadFieldHeader(fieldNumber));
                                // The property is assigned only when a new list was created,
                                // because an existing list has already been extended in place.
                                if ((x_RankPrizes != next_x_RankPrizes)) {
                                    instance.RankPrizes = next_x_RankPrizes;
                                }
                                break;
                            }
                        case 3:
                            {
                                if ((instance == null)) {
                                    instance = new MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                int x_MinLevel = reader.ReadInt32();
                                instance.MinLevel = x_MinLevel;
                                break;
                            }
                        case 4:
                            {
                                if ((instance == null)) {
                                    instance = new MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // Any field 4 on the wire produces a HasValue MaxLevel, including
                                // an explicit 0. Absence of the field leaves MaxLevel untouched.
                                int? x_MaxLevel = new int?(reader.ReadInt32());
                                instance.MaxLevel = x_MaxLevel;
                                break;
                            }
                        case 5:
                            {
                                if ((instance == null)) {
                                    instance = new MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // The current Badge is passed to its nested Read for merging, and
                                // a null result does not clear the property.
                                MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueBadge x_Badge = instance.Badge;
                                ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoReader.StartSubItem(reader);
                                MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueBadge next_x_Badge = Read(x_Badge, reader);
                                ProtoBuf.ProtoReader.EndSubItem(cfg, reader);
                                if ((next_x_Badge != null)) {
                                    instance.Badge = next_x_Badge;
                                }
                                break;
                            }
                        case 6:
                            {
                                if ((instance == null)) {
                                    instance = new MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // Like MinLevel, this assigns whatever value was read, and the
                                // last field 6 wins.
                                int x_MaxShardSize = reader.ReadInt32();
                                instance.MaxShardSize = x_MaxShardSize;
                                break;
                            }
                        default:
                            {
                                if ((instance == null)) {
                                    instance = new MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague();
                                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                                }
                                // Skipping unknown fields lets input with extra league fields
                                // still read.
                                reader.SkipField();
                                break;
                            }
                    }
                }
                // An empty league message still produces a new instance, with MaxLevel left null
                // and the numbers at zero.
                if ((instance == null)) {
                    instance = new MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeague();
                    ProtoBuf.ProtoReader.NoteObject(instance, reader);
                }
                return instance;
            }
            
            /// <summary>
            /// Writes a LegacyWorldTourLeagueActiveSeasonResponse as ActiveSeason (1, nested),
            /// PlayerStatus (2, nested) and PendingResults (3, repeated nested). Each of these is
            /// skipped when null, and the exact-type check rejects subclasses.
            /// </summary>
            private static void Write(MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueActiveSeasonResponse obj, ProtoBuf.ProtoWriter writer) {
                if ((obj.GetType() != typeof(MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueActiveSeasonResponse))) {
                    ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueActiveSeasonResponse), obj.GetType());
                }
                MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueSeason ActiveSeason = obj.ActiveSeason;
                if ((ActiveSeason != null)) {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoWriter.StartSubItem(ActiveSeason, writer);
                    Write(ActiveSeason, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(cfg, writer);
                }
                // PlayerStatus is written through the overload for
                // LegacyWorldTourLeaguePlayerStatusResponse, inside its own balanced
                // StartSubItem/EndSubItem pair.
                MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeaguePlayerStatusResponse PlayerStatus = obj.PlayerStatus;
                if ((PlayerStatus != null)) {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoWriter.StartSubItem(PlayerStatus, writer);
                    Write(PlayerStatus, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(cfg, writer);
                }
                // Each pending result is written as a separate field 3 sub-message in list order.
                // A null or empty list writes nothing for field 3.
                List<MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueSeasonResults> PendingResults = obj.PendingResults;
                List<MeldeVex.Common.Models.WorldTourLeague.LegacyWorldTourLeagueSeasonResults>.Enumerator en;
                if ((PendingResults != null)) {
                    en = PendingResults.GetEnumerator();
                    for (
; en.MoveNext(); 
) {
                        ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
                        ProtoBuf.SubItemToken cfg = ProtoBuf.ProtoWriter.StartSubItem(en.Current, writer);
                        Write(en.Current, writer);
                        ProtoBuf.ProtoWriter.EndSubItem(cfg, writer);
                    }
                }
            }
        }
    }
