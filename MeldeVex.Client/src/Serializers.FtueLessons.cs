/*
 * Serializes the lesson-list response and its nested messages to and from the protobuf wire
 * format, as overloads on one partial type model. The outer Response envelope holds an optional
 * Error in field 1, a success flag in field 2, a trace string in field 3 and the payload in field
 * 101. The payload holds repeated lessons in field 1, and each lesson holds repeated slides in
 * field 9. Every Read overload loops over field headers, creates its target lazily on the first
 * field it meets, and skips unknown fields. Each Write overload rejects subclasses, and most of
 * them omit null references.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using TorneVik.Common;
using TorneVik.Client.Services;
namespace MeldeVex.Client
{
    public sealed partial class Serializers : ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Builds or fills a lesson from the current message and returns it. Field numbers map as 1
        /// Id, 2 Name, 3 ScreenTrigger, 4 Priority, 5 MinPlayerLevel, 6 MaxDaysSinceInstall, 7
        /// IntroImageUrl, 8 MinClientVersion and 9 Slides. When a caller passes an existing
        /// instance, fields present on the wire overwrite its values and absent fields keep theirs.
        /// </summary>
        private static FtueLessonModel Read(FtueLessonModel obj, ProtoReader reader)
        {
            // Declared once outside the loop and reused by each field-3 entry. If a ScreenTrigger
            // entry repeats, the last valid value wins.
            ScreenTrigger val = default(ScreenTrigger);
            int num;
            // ReadFieldHeader returns zero at the end of the message or of the current sub-item,
            // and that zero ends the loop.
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                string text;
                switch (num)
                {
                    case 1:
                        // Each case repeats this lazy creation, so an object exists only once a
                        // field is actually seen. NoteObject registers the new instance with the
                        // reader before any of its fields are filled.
                        if ((object)obj == null)
                        {
                            FtueLessonModel obj2 = new FtueLessonModel();
                            ProtoReader.NoteObject(obj2, reader);
                            obj = obj2;
                        }
                        text = reader.ReadString();
                        // A null result leaves the property unchanged rather than clearing it.
                        if (text != null)
                        {
                            obj.Id = text;
                        }
                        break;
                    case 2:
                        if ((object)obj == null)
                        {
                            FtueLessonModel obj3 = new FtueLessonModel();
                            ProtoReader.NoteObject(obj3, reader);
                            obj = obj3;
                        }
                        text = reader.ReadString();
                        if (text != null)
                        {
                            obj.Name = text;
                        }
                        break;
                    case 3:
                        {
                            if ((object)obj == null)
                            {
                                FtueLessonModel obj4 = new FtueLessonModel();
                                ProtoReader.NoteObject(obj4, reader);
                                obj = obj4;
                            }
                            int num2 = reader.ReadInt32();
                            // Only wire values 0 through 27 are accepted. For example, a value of
                            // 28 reaches ThrowEnumException, and the property is never assigned.
                            if (num2 >= 0 && num2 <= 27)
                            {
                                val = (ScreenTrigger)num2;
                            }
                            else
                            {
                                reader.ThrowEnumException(typeof(ScreenTrigger), num2);
                            }
                            obj.ScreenTrigger = val;
                        }
                        break;
                    case 4:
                        {
                            if ((object)obj == null)
                            {
                                FtueLessonModel obj5 = new FtueLessonModel();
                                ProtoReader.NoteObject(obj5, reader);
                                obj = obj5;
                            }
                            int num2 = reader.ReadInt32();
                            // Integers are stored as read, so zero and negative values overwrite
                            // earlier values just like any other number.
                            obj.Priority = num2;
                            break;
                        }
                    case 5:
                        {
                            if ((object)obj == null)
                            {
                                FtueLessonModel obj6 = new FtueLessonModel();
                                ProtoReader.NoteObject(obj6, reader);
                                obj = obj6;
                            }
                            int num2 = reader.ReadInt32();
                            obj.MinPlayerLevel = num2;
                            break;
                        }
                    case 6:
                        {
                            if ((object)obj == null)
                            {
                                FtueLessonModel obj7 = new FtueLessonModel();
                                ProtoReader.NoteObject(obj7, reader);
                                obj = obj7;
                            }
                            int num2 = reader.ReadInt32();
                            obj.MaxDaysSinceInstall = num2;
                            break;
                        }
                    case 7:
                        if ((object)obj == null)
                        {
                            FtueLessonModel obj8 = new FtueLessonModel();
                            ProtoReader.NoteObject(obj8, reader);
                            obj = obj8;
                        }
                        text = reader.ReadString();
                        if (text != null)
                        {
                            obj.IntroImageUrl = text;
                        }
                        break;
                    case 8:
                        if ((object)obj == null)
                        {
                            FtueLessonModel obj9 = new FtueLessonModel();
                            ProtoReader.NoteObject(obj9, reader);
                            obj = obj9;
                        }
                        text = reader.ReadString();
                        if (text != null)
                        {
                            obj.MinClientVersion = text;
                        }
                        break;
                    case 9:
                        {
                            if ((object)obj == null)
                            {
                                FtueLessonModel obj10 = new FtueLessonModel();
                                ProtoReader.NoteObject(obj10, reader);
                                obj = obj10;
                            }
                            // The lesson's current Slides list is reused when present, so reading
                            // into an existing lesson appends slides instead of replacing them.
                            // val2 remembers the original reference for the check after the loop.
                            List<FtueLessonSlideModel> list = obj.Slides;
                            List<FtueLessonSlideModel> val2 = list;
                            if (list == null)
                            {
                                list = new List<FtueLessonSlideModel>();
                            }
                            // The field number is captured so that TryReadFieldHeader keeps
                            // consuming back-to-back field-9 entries in one pass. Slides separated
                            // by other fields re-enter this case and append to the same list,
                            // because Slides has already been set by then.
                            int fieldNumber = reader.FieldNumber;
                            do
                            {
                                List<FtueLessonSlideModel> obj11 = list;
                                SubItemToken val3 = ProtoReader.StartSubItem(reader);
                                // Each slide is read into a fresh instance, because null is
                                // passed. StartSubItem and EndSubItem bound the read to that
                                // slide's length-prefixed bytes.
                                FtueLessonSlideModel val4 = Read((FtueLessonSlideModel)null, reader);
                                ProtoReader.EndSubItem(val3, reader);
                                obj11.Add(val4);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber));
                            // Slides started as null, a new list was made, and val2 (null) differs
                            // from it, so the list is assigned. If Slides already existed, val2
                            // equals the list, becomes null, and the assignment is skipped because
                            // the items were already appended in place.
                            val2 = ((val2 != list) ? list : null);
                            if (val2 != null)
                            {
                                obj.Slides = val2;
                            }
                            break;
                        }
                    // Unknown field numbers create the object if needed and are then skipped, so
                    // messages with extra fields still decode.
                    default:
                        if ((object)obj == null)
                        {
                            FtueLessonModel obj12 = new FtueLessonModel();
                            ProtoReader.NoteObject(obj12, reader);
                            obj = obj12;
                        }
                        reader.SkipField();
                        break;
                }
            }
            // An empty message still yields a new instance, so this method never returns null.
            if ((object)obj == null)
            {
                FtueLessonModel obj13 = new FtueLessonModel();
                ProtoReader.NoteObject(obj13, reader);
                obj = obj13;
            }
            return obj;
        }

        /// <summary>
        /// Writes a slide's fields in number order. The exact type is checked first, so a subclass
        /// throws instead of being written with only the base fields.
        /// </summary>
        private static void Write(FtueLessonSlideModel obj, ProtoWriter writer)
        {
            Type type = obj.GetType();
            if (type != typeof(FtueLessonSlideModel))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(FtueLessonSlideModel), type);
            }
            // Null strings are omitted entirely, and the reader then leaves the matching property
            // at its existing value.
            string text = obj.Id;
            if (text != null)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                ProtoWriter.WriteString(text, writer);
            }
            // Sequence has no null state, so it is always written as a varint, even when it is
            // zero.
            int num = obj.Sequence;
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(num, writer);
            text = obj.Title;
            if (text != null)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                ProtoWriter.WriteString(text, writer);
            }
            text = obj.Body;
            if (text != null)
            {
                ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                ProtoWriter.WriteString(text, writer);
            }
            text = obj.ImageUrl;
            if (text != null)
            {
                ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                ProtoWriter.WriteString(text, writer);
            }
            text = obj.ActionUrl;
            if (text != null)
            {
                ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                ProtoWriter.WriteString(text, writer);
            }
        }
        /// <summary>
        /// Mirrors the slide writer's numbering: 1 Id, 2 Sequence, 3 Title, 4 Body, 5 ImageUrl and
        /// 6 ActionUrl. It follows the same lazy-create and skip-unknown pattern as the lesson
        /// reader.
        /// </summary>
        private static FtueLessonSlideModel Read(FtueLessonSlideModel obj, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                string text;
                switch (num)
                {
                    case 1:
                        if ((object)obj == null)
                        {
                            FtueLessonSlideModel obj2 = new FtueLessonSlideModel();
                            ProtoReader.NoteObject(obj2, reader);
                            obj = obj2;
                        }
                        text = reader.ReadString();
                        if (text != null)
                        {
                            obj.Id = text;
                        }
                        break;
                    case 2:
                        {
                            if ((object)obj == null)
                            {
                                FtueLessonSlideModel obj3 = new FtueLessonSlideModel();
                                ProtoReader.NoteObject(obj3, reader);
                                obj = obj3;
                            }
                            // Sequence is taken as read, with no range check.
                            int num2 = reader.ReadInt32();
                            obj.Sequence = num2;
                            break;
                        }
                    case 3:
                        if ((object)obj == null)
                        {
                            FtueLessonSlideModel obj4 = new FtueLessonSlideModel();
                            ProtoReader.NoteObject(obj4, reader);
                            obj = obj4;
                        }
                        text = reader.ReadString();
                        if (text != null)
                        {
                            obj.Title = text;
                        }
                        break;
                    case 4:
                        if ((object)obj == null)
                        {
                            FtueLessonSlideModel obj5 = new FtueLessonSlideModel();
                            ProtoReader.NoteObject(obj5, reader);
                            obj = obj5;
                        }
                        text = reader.ReadString();
                        if (text != null)
                        {
                            obj.Body = text;
                        }
                        break;
                    case 5:
                        if ((object)obj == null)
                        {
                            FtueLessonSlideModel obj6 = new FtueLessonSlideModel();
                            ProtoReader.NoteObject(obj6, reader);
                            obj = obj6;
                        }
                        text = reader.ReadString();
                        if (text != null)
                        {
                            obj.ImageUrl = text;
                        }
                        break;
                    case 6:
                        if ((object)obj == null)
                        {
                            FtueLessonSlideModel obj7 = new FtueLessonSlideModel();
                            ProtoReader.NoteObject(obj7, reader);
                            obj = obj7;
                        }
                        text = reader.ReadString();
                        if (text != null)
                        {
                            obj.ActionUrl = text;
                        }
                        break;
                    default:
                        if ((object)obj == null)
                        {
                            FtueLessonSlideModel obj8 = new FtueLessonSlideModel();
                            ProtoReader.NoteObject(obj8, reader);
                            obj = obj8;
                        }
                        reader.SkipField();
                        break;
                }
            }
            // Ensures an empty slide message still produces an object, so the slide list never
            // receives null from this method.
            if ((object)obj == null)
            {
                FtueLessonSlideModel obj9 = new FtueLessonSlideModel();
                ProtoReader.NoteObject(obj9, reader);
                obj = obj9;
            }
            return obj;
        }

        /// <summary>
        /// Writes the payload as one field-1 entry per lesson. A null Lessons list writes nothing,
        /// and an empty list also writes nothing.
        /// </summary>
        private static void Write(FtueLessonsResponse obj, ProtoWriter writer)
        {
            Type type = obj.GetType();
            if (type != typeof(FtueLessonsResponse))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(FtueLessonsResponse), type);
            }
            List<FtueLessonModel> list = obj.Lessons;
            if (list != null)
            {
                List<FtueLessonModel> list2 = list;
                foreach (FtueLessonModel item in list2)
                {
                    // WireType.String marks a length-delimited entry. StartSubItem and EndSubItem
                    // reserve the length prefix and then fill it in after the lesson overload has
                    // written the body.
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    SubItemToken val = ProtoWriter.StartSubItem(item, writer);
                    Write(item, writer);
                    ProtoWriter.EndSubItem(val, writer);
                }
            }
        }
        /// <summary>
        /// Reads lessons from field 1 into the payload, reusing any existing list in the same way
        /// the lesson reader reuses Slides.
        /// </summary>
        private static FtueLessonsResponse Read(FtueLessonsResponse obj, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                switch (num)
                {
                    case 1:
                        {
                            if ((object)obj == null)
                            {
                                FtueLessonsResponse obj2 = new FtueLessonsResponse();
                                ProtoReader.NoteObject(obj2, reader);
                                obj = obj2;
                            }
                            List<FtueLessonModel> list = obj.Lessons;
                            List<FtueLessonModel> val = list;
                            if (list == null)
                            {
                                list = new List<FtueLessonModel>();
                            }
                            int fieldNumber = reader.FieldNumber;
                            do
                            {
                                List<FtueLessonModel> obj3 = list;
                                SubItemToken val2 = ProtoReader.StartSubItem(reader);
                                // Each lesson is read into a new instance, so it never merges with
                                // an earlier lesson in the list.
                                FtueLessonModel val3 = Read((FtueLessonModel)null, reader);
                                ProtoReader.EndSubItem(val2, reader);
                                obj3.Add(val3);
                            }
                            while (reader.TryReadFieldHeader(fieldNumber));
                            // The list is assigned only when it was newly created. Otherwise the
                            // items were already added to the list the object holds.
                            val = ((val != list) ? list : null);
                            if (val != null)
                            {
                                obj.Lessons = val;
                            }
                            break;
                        }
                    default:
                        if ((object)obj == null)
                        {
                            FtueLessonsResponse obj4 = new FtueLessonsResponse();
                            ProtoReader.NoteObject(obj4, reader);
                            obj = obj4;
                        }
                        reader.SkipField();
                        break;
                }
            }
            // A payload with no fields decodes to an object whose Lessons is left as the
            // constructor set it.
            if ((object)obj == null)
            {
                FtueLessonsResponse obj5 = new FtueLessonsResponse();
                ProtoReader.NoteObject(obj5, reader);
                obj = obj5;
            }
            return obj;
        }

        /// <summary>
        /// Writes the envelope in field order: Error if present, IsSuccess always, Trace if
        /// present, and Data if present. Data uses field 101, and the reader expects it there.
        /// </summary>
        private static void Write(Response<FtueLessonsResponse> obj, ProtoWriter writer)
        {
            Type type = obj.GetType();
            if (type != typeof(Response<FtueLessonsResponse>))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(Response<FtueLessonsResponse>), type);
            }
            Error error = obj.Error;
            SubItemToken val;
            if (error != null)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                val = ProtoWriter.StartSubItem(error, writer);
                Write(error, writer);
                ProtoWriter.EndSubItem(val, writer);
            }
            // The flag is written even when false, so a reader always sees an explicit success
            // value.
            bool isSuccess = obj.IsSuccess;
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(isSuccess, writer);
            string trace = obj.Trace;
            if (trace != null)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                ProtoWriter.WriteString(trace, writer);
            }
            FtueLessonsResponse data = obj.Data;
            if (data != null)
            {
                ProtoWriter.WriteFieldHeader(101, WireType.String, writer);
                val = ProtoWriter.StartSubItem(data, writer);
                Write(data, writer);
                ProtoWriter.EndSubItem(val, writer);
            }
        }
        /// <summary>
        /// Reads the envelope. The existing Error and Data objects are passed to their readers, so
        /// a repeated field 1 or field 101 merges into the same instance instead of replacing it.
        /// </summary>
        private static Response<FtueLessonsResponse> Read(Response<FtueLessonsResponse> obj, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                SubItemToken val;
                switch (num)
                {
                    case 1:
                        {
                            if ((object)obj == null)
                            {
                                Response<FtueLessonsResponse> obj2 = new Response<FtueLessonsResponse>();
                                ProtoReader.NoteObject(obj2, reader);
                                obj = obj2;
                            }
                            Error error = obj.Error;
                            val = ProtoReader.StartSubItem(reader);
                            // The Error reader receives the current Error, which may be null, and
                            // returns the instance to keep.
                            Error val2 = Read(error, reader);
                            ProtoReader.EndSubItem(val, reader);
                            Error val3 = val2;
                            // The result is assigned only when it is non-null, so an earlier Error
                            // is not cleared.
                            if (val3 != null)
                            {
                                obj.Error = val3;
                            }
                            break;
                        }
                    case 2:
                        {
                            if ((object)obj == null)
                            {
                                Response<FtueLessonsResponse> obj3 = new Response<FtueLessonsResponse>();
                                ProtoReader.NoteObject(obj3, reader);
                                obj = obj3;
                            }
                            // A repeated field 2 overwrites the flag, so the last value wins.
                            bool isSuccess = reader.ReadBoolean();
                            obj.IsSuccess = isSuccess;
                            break;
                        }
                    case 3:
                        {
                            if ((object)obj == null)
                            {
                                Response<FtueLessonsResponse> obj4 = new Response<FtueLessonsResponse>();
                                ProtoReader.NoteObject(obj4, reader);
                                obj = obj4;
                            }
                            string text = reader.ReadString();
                            if (text != null)
                            {
                                obj.Trace = text;
                            }
                            break;
                        }
                    case 101:
                        {
                            if ((object)obj == null)
                            {
                                Response<FtueLessonsResponse> obj5 = new Response<FtueLessonsResponse>();
                                ProtoReader.NoteObject(obj5, reader);
                                obj = obj5;
                            }
                            FtueLessonsResponse data = obj.Data;
                            val = ProtoReader.StartSubItem(reader);
                            // Works like field 1: the payload reader fills the existing Data, or a
                            // new one when Data is null. Lessons therefore accumulate across
                            // repeated field-101 entries.
                            FtueLessonsResponse val4 = Read(data, reader);
                            ProtoReader.EndSubItem(val, reader);
                            FtueLessonsResponse val5 = val4;
                            if (val5 != null)
                            {
                                obj.Data = val5;
                            }
                            break;
                        }
                    default:
                        if ((object)obj == null)
                        {
                            Response<FtueLessonsResponse> obj6 = new Response<FtueLessonsResponse>();
                            ProtoReader.NoteObject(obj6, reader);
                            obj = obj6;
                        }
                        reader.SkipField();
                        break;
                }
            }
            // An empty envelope still returns a new Response whose properties are left at their
            // constructor values.
            if ((object)obj == null)
            {
                Response<FtueLessonsResponse> obj7 = new Response<FtueLessonsResponse>();
                ProtoReader.NoteObject(obj7, reader);
                obj = obj7;
            }
            return obj;
        }

        /// <summary>
        /// Writes the enum as a standalone message with the value in field 1. The header is written
        /// before the range check, so an out-of-range value throws after the header is already
        /// emitted.
        /// </summary>
        private static void Write(ScreenTrigger obj, ProtoWriter writer)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            int value = (int)obj;
            // The accepted range is 0 to 27, matching the range the readers check.
            if (value >= 0 && value <= 27)
            {
                ProtoWriter.WriteInt32(value, writer);
            }
            else
            {
                ProtoWriter.ThrowEnumException(writer, obj);
            }
        }
        /// <summary>
        /// Reads a bare varint with no field-header loop, and the obj argument is ignored. Values
        /// outside 0 to 27 go to ThrowEnumException, and otherwise the cast value is returned.
        /// </summary>
        private static ScreenTrigger Read(ScreenTrigger obj, ProtoReader reader)
        {
            ScreenTrigger val = default(ScreenTrigger);
            int num = reader.ReadInt32();
            if (num >= 0 && num <= 27)
            {
                val = (ScreenTrigger)num;
            }
            else
            {
                reader.ThrowEnumException(typeof(ScreenTrigger), num);
            }
            return val;
        }
    }
}
