/*
 * Protobuf description of a location: id, name, energy cost, level range, LocationKey and
 * metadata. Locations sort by the level where their range starts.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace MeldeVex.Common.Models.Locations
{
    [ProtoContract]
    public partial class Location : IComparable<Location>
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int EnergyCost { get; set; }
        
        [ProtoMember(4)]
        public int LevelRangeStart { get; set; }

        [ProtoMember(5)]
        public int LevelRangeEnd { get; set; }

        [ProtoMember(6)]
        public LocationKey Key { get; set; }

        [ProtoMember(7)]
        public Dictionary<string, string> Metadata { get; set; }

        /// <summary>
        /// Orders only by LevelRangeStart, so two locations that start at the same level compare as
        /// 0 even if their ids or range ends differ. List.Sort keeps no stable order among such
        /// ties.
        /// </summary>
        public int CompareTo(Location other)
        {
            if (this.LevelRangeStart < other.LevelRangeStart) return -1;
            if (this.LevelRangeStart > other.LevelRangeStart) return 1;
            return 0;
        }
    }
}
