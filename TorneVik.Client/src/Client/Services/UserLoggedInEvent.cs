/*
 * Domain event for a login, carrying the user, whether the account is new, and any Facebook
 * connect incentives.
 */
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class UserLoggedInEvent : IDomainEvent
    {
        public DeviceUserDto User { get; private set; }

        public bool IsNewUser { get; private set; }

        /// <summary>
        /// Unlike User and IsNewUser, this property has a public setter, so it can be replaced
        /// after the event is constructed.
        /// </summary>
        public InventoryAdjustmentDto FacebookConnectIncentives { get; set; }

        public UserLoggedInEvent(DeviceUserDto user, bool isNewUser, InventoryAdjustmentDto facebookConnectIncentives)
        {
            User = user;
            IsNewUser = isNewUser;
            FacebookConnectIncentives = facebookConnectIncentives;
        }
    }
}
