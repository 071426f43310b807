/*
 * Domain event wrapping the list of line-item adjustments granted for a Facebook connect; the list
 * passed in is stored by reference, not copied.
 */
using System.Collections.Generic;

using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class UserReceivedFacebookConnectAwardsEvent : IDomainEvent
    {
        public List<LineItemAdjustmentDto> Adjustments { get; }

        public UserReceivedFacebookConnectAwardsEvent(List<LineItemAdjustmentDto> adjustments)
        {
            Adjustments = adjustments;
        }
    }
}
