using System;
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Dictionary<string, UserInventoryLineItemDto>))]
    public class UserInventoryLineItemDto : ICloneable
    {
        double _count = ObfuscatorUtility.MaskedZero;

        [ProtoMember(1)]
        public int Count 
        { 
            get  { return ObfuscatorUtility.UnobfuscateValue(_count); }
            set { _count = ObfuscatorUtility.ObfuscateValue(value); }
        }

        [ProtoMember(2)]
        public DateTime Modified { get; set; }

        [ProtoMember(3)]
        public DateTime? RechargeDate { get; set; }

        /// <summary>
        /// Every field is a value type, so the memberwise copy shares no state with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
