/*
 * Protobuf-net messages for fetching lessons: a request that carries an install date, and a
 * response listing lessons that each nest their own slides. The numbers in the ProtoMember
 * attributes are wire tags. Renaming a property is harmless, but changing or reusing a tag breaks
 * decoding between peers built at different times.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class FtueLessonsRequest
    {
        /// <summary>
        /// The install date is sent as a string, not a DateTime, so its format is whatever the
        /// sender writes.
        /// </summary>
        [ProtoMember(1)]
        public string InstallDt { get; set; }
    }

    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class FtueLessonsResponse
    {
        [ProtoMember(1)]
        public List<FtueLessonModel> Lessons { get; set; }
    }

    [ProtoContract]
    public class FtueLessonModel
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public ScreenTrigger ScreenTrigger { get; set; }

        /// <summary>
        /// Priority and the other int fields read as 0 when the sender leaves them unset, because
        /// protobuf cannot tell an omitted int from an explicit 0.
        /// </summary>
        [ProtoMember(4)]
        public int Priority { get; set; }

        [ProtoMember(5)]
        public int MinPlayerLevel { get; set; }

        [ProtoMember(6)]
        public int MaxDaysSinceInstall { get; set; }

        [ProtoMember(7)]
        public string IntroImageUrl { get; set; }

        [ProtoMember(8)]
        public string MinClientVersion { get; set; }

        [ProtoMember(9)]
        public List<FtueLessonSlideModel> Slides { get; set; }
    }

    [ProtoContract]
    public class FtueLessonSlideModel
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        /// <summary>
        /// Sequence is carried apart from the slide's position in the list, so a reader can order
        /// slides by it instead of by arrival order.
        /// </summary>
        [ProtoMember(2)]
        public int Sequence { get; set; }

        [ProtoMember(3)]
        public string Title { get; set; }

        [ProtoMember(4)]
        public string Body { get; set; }

        [ProtoMember(5)]
        public string ImageUrl { get; set; }

        [ProtoMember(6)]
        public string ActionUrl { get; set; }
    }
}
