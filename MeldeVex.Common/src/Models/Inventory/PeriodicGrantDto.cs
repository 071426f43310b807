/*
 * One grant as a protobuf message: a list of line-item adjustments plus a ReferenceId string.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Inventory
{
    [ProtoContract]
    public partial class PeriodicGrantDto
    {
        [ProtoMember(1)]
        public List<LineItemAdjustmentDto> Adjustments { get; set; }

        [ProtoMember(2)]
        public string ReferenceId { get; set; }
    }
}
