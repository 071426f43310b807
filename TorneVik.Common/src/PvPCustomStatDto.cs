/*
 * Forms the base for PvP stats that can be seen from either side. GetInverted asks the subclass
 * for its swapped form, then copies over the shared fields.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public abstract class PvPCustomStatDto
    {
        [ProtoMember(1)]
        public DateTime? CreationDate { get; set; }
        [ProtoMember(2)]
        public long TotalPlayed { get; set; }

        protected abstract PvPCustomStatDto Invert();

        /// <summary>
        /// Copies CreationDate and TotalPlayed after Invert returns, so subclasses need only swap
        /// their own fields.
        /// </summary>
        public PvPCustomStatDto GetInverted()
        {
            var dto = Invert();
            dto.CreationDate = CreationDate;
            dto.TotalPlayed = TotalPlayed;
            return dto;
        }
    }
}
