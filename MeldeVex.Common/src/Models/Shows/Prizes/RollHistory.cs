/*
 * Serializable count of rolls since the last rare drop. Clone gives a shallow copy of it.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Models.Shows.Prizes
{
    [ProtoContract]
    public class RollHistory : ICloneable
    {
        [ProtoMember(1)]
        public int RollsSinceLastRare { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
