/*
 * Models a commodity record serialized by protobuf field number, with helpers that read only its
 * own fields. They match it to an enum value, check whether it has a cap and whether that cap can
 * grow, and decide whether it recharges.
 */
using System;
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common {
    [ProtoContract]
    public class Commodity {
        [ProtoMember(1)]
        public virtual int Id { get; set; }

        [ProtoMember(2)]
        public virtual string Name { get; set; }

        [ProtoMember(3)]
        public virtual string PluralName { get; set; }

        [ProtoMember(4)]
        public virtual int CategoryId { get; set; }

        [ProtoMember(5)]
        public virtual bool IsExternal { get; set; }

        [ProtoMember(6)]
        public virtual string MappedType { get; set; }

        [ProtoMember(7)]
        public virtual int? MappedValue { get; set; }

        [ProtoMember(8)]
        public virtual string Key { get; set; }

        [ProtoMember(9)]
        public virtual int? Cap { get; set; }

        [ProtoMember(10)]
        public virtual int? RechargeAmount { get; set; }

        [ProtoMember(11)]
        public virtual TimeSpan? RechargeTime { get; set; }

        [ProtoMember(12)]
        public virtual string Metadata { get; set; }

        [ProtoMember(13)]
        public virtual bool System { get; set; }

        [ProtoMember(14)]
        public virtual bool Active { get; set; }

        [ProtoMember(15)]
        public virtual bool Consumable { get; set; }

        [ProtoMember(16)]
        public virtual int? CapIncreaseCommodityId { get; set; }

        /// <summary>
        /// Matches only when MappedType equals the enum's full type name from GetType().ToString()
        /// and MappedValue equals the enum's integer value. A null MappedValue never matches,
        /// because an empty nullable compared to an int is false.
        /// </summary>
        public bool IsMappedTo(Enum e) {
            return
                MappedType == e.GetType().ToString() &&
                MappedValue == Convert.ToInt32(e);
        }

        public virtual bool IsCapped() {
            return Cap != null;
        }

        public bool CapCanIncrease() {
            return CapIncreaseCommodityId != null;
        }

        /// <summary>
        /// Null counts as zero here, so amount, time and cap must all be set and nonzero. For
        /// example, amount 5 and time ten minutes with no cap gives false.
        /// </summary>
        public virtual bool IsRechargeable() {
            return RechargeAmount.GetValueOrDefault() != 0 && RechargeTime.GetValueOrDefault() != TimeSpan.Zero && Cap.GetValueOrDefault() != 0;
        }

        [Obsolete("Don't use this")]
        public bool IsConsumable {
            get {
                // True when Key is one of the listed keys or when the Consumable flag is set; a
                // null Key falls back to Consumable alone.
                return (Key != null && Key.In(
                    // V1
                    "Coins",
                    "BonusRoll",
                    "Energy",
                    "Stars",
                    "TournamentToken"
                    )) || Consumable;
            }
        }
    }
}
