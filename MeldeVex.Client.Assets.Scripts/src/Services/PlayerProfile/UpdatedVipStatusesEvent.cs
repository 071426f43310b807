/*
 * Domain event with no data, signalling that VIP statuses were updated.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.PlayerProfile
{
    public class UpdatedVipStatusesEvent : IDomainEvent
    {
        public UpdatedVipStatusesEvent()
        {
        }
    }
}
